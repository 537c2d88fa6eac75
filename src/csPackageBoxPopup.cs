/*
 * Fills a package pop-up's labels and box sprites from four strings, and destroys the pop-up when
 * it is closed.
 */
using UnityEngine;

public class csPackageBoxPopup : MonoBehaviour {
	public UILabel mHonorLabel;
	public UILabel mGemLabel;
	public UISprite mTopBoxSprite;
	public UISprite mBottomBoxSprite;
	public UILabel mBoxCountLabel;

	public void ShowPopup(string _honor, string _gem, string _class, string _count)
	{
		mHonorLabel.text = _honor;
		mGemLabel.text = _gem;
		// Class "S" gives sprite "box_S_2" on top and "box_S_1" below.
		mTopBoxSprite.spriteName = "box_" + _class + "_2";
		mBottomBoxSprite.spriteName = "box_" + _class + "_1";
		mBoxCountLabel.text = _count;
	}

	
	public void ButtonActionClose()
	{
		Destroy(gameObject);
	}
}
