/*
 * Hero event popup, the last stop of the event-popup chain, showing the random hero packages. Its
 * button opens the shop on the package tab; closing it ends the chain.
 */
using UnityEngine;

public class csHeroEventPopupController : csPopupBase
{
	public void ButtonActionShop()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupController.mEventPopupController = null;
		mMainController.mPopupController.ShopPopupCreate();
		mMainController.mPopupController.mShopController.ShowShop("Pakage");

		Destroy(gameObject);
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupController.mEventPopupController = null;
		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();

		Destroy(gameObject);
	}
}
