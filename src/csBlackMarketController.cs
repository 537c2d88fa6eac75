using UnityEngine;

/// <summary>
/// The black market popup (the black dove's deal). It shows the gems and honor the player holds;
/// a chest opened from it refreshes them through RefreshCharge.
/// </summary>
public class csBlackMarketController : csPopupBase
{
	public UILabel mGemLabel;
	public UILabel mHonorLabel;

	public void RefreshCharge()
	{
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();

		Destroy(gameObject);
	}
}
