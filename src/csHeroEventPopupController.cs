/*
 * Hero event popup, the stop of the event-popup chain that shows the random hero packages. Its
 * button opens the shop on the package tab; closing it moves the chain on to the second event
 * popup.
 */
using UnityEngine;

public class csHeroEventPopupController : csPopupBase
{
	public void ButtonActionShop()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupController.mEventPopupController = null;
		mMainController.mPopupController.ShopPopupCreate();
		if (mMainController.mPopupController.mShopController != null)
		{
			mMainController.mPopupController.mShopController.ShowShop("Pakage");
		}

		Destroy(gameObject);
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupController.mEventPopupController = null;
		mMainController.mPopupController.SecondEventPopup();

		Destroy(gameObject);
	}
}
