/*
 * Opens the book detail view for the hero key the list assigned to this button.
 */
using UnityEngine;

public class csHeroBookListButton : MonoBehaviour {

	public csHeroInfoBookController mBookController;
	public string mHeroKey = string.Empty;

	public void ButtonActionShow(){
		mBookController.ShowMaxHeroBookInfo(mHeroKey,string.Empty);
	}

}
