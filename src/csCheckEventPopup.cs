/*
 * Closing opens the third event popup via the popup controller, then destroys itself.
 */
using UnityEngine;

public class csCheckEventPopup : csPopupBase {

	public override void ButtonActionClose()
	{
		mMainController.mPopupController.ThirdEventPopup();
		
		Destroy(this.gameObject);
	}
}
