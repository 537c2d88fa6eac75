/*
 * Confirms a paid heal (gold) or revive (gems) of one hero slot. csHeroButtonDragDrop opens it
 * with the slot, the currency and the price; paying brings the hero back to full health through
 * the slot's own AllRespawn. A gem revive can also be paid with a rewarded ad, which revives the
 * slot named in "UnityAddRespawnIndex" once the ad has finished.
 */
using UnityEngine;

public class csRespawnPopup : csPopupBase
{
	public UILabel mPriceLabel;
	public UISprite mPriceSprite;
	public GameObject mUnityAddObj;

	private csHeroButtonDragDrop mHeroButton;
	private string mListIndex = string.Empty;
	// "Gold" or "Gem", the suffix of the currency count "Current<type>".
	private string mType = string.Empty;
	private string mPrice = "0";

	public void ShowRespawnPopup(csHeroButtonDragDrop _button, string _listIndex, string _type, string _price)
	{
		mHeroButton = _button;
		mListIndex = _listIndex;
		mType = _type;
		mPrice = _price;

		if (mMainController == null)
			mMainController = _button.mMainController;
		mMainController.mPopupState = true;

		mPriceLabel.text = _price;
		if (_type == "Gold")
		{
			mPriceSprite.spriteName = "Ui_Icon_Gold";
			mUnityAddObj.SetActive(false);
		}
		else
		{
			mPriceSprite.spriteName = "Ui_Icon_Dia";
			mUnityAddObj.SetActive(true);
		}
	}

	public void ButtonActionYes()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			return;
		}

		int _have = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mType));
		int _price = int.Parse(mPrice);

		if (_have >= _price)
		{
			csCashItemInfoManager.GetInstance().SubItemCount("Current" + mType, mPrice, false);
			mHeroButton.AllRespawn();
			mMainController.RefreshCharge();

			ButtonActionClose();
		}
		else if (mType == "Gold")
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3f);
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
		}
	}

	/// <summary>
	/// Same order as the all-die popup: the ad is asked for first, then the reward is named so
	/// the ad result knows which slot to revive.
	/// </summary>
	public void ButtonActionUnityAdd()
	{
		if (mType != "Gem")
			return;

		csPlayerSecure.GetInstance().SetString("UnityAddRespawnIndex", "Index_" + mListIndex);
		csSolrofenInAppManager.GetInstance().ShowUnityAD();
		csPlayerSecure.GetInstance().SetString("UnityAddState", "Respawn");

		ButtonActionClose();
	}

	public override void ButtonActionClose()
	{
		if (mMainController != null)
		{
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState();
		}

		Destroy(gameObject);
	}
}
