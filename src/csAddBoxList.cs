/*
 * One slot of the add-box popup (extra chest storage, up to five slots). It works like a chest
 * slot of the item bar (csHeroItemButton) on the "AddBox" list: a ready chest starts opening when
 * tapped, a started one shows its info popup, and a rewarded ad can finish its time. Locked slots
 * are bought with gems, 100 for every slot already open.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAddBoxList : csBoxSlotButton
{
	public csItemButtonController mItemController;

	public Dictionary<string, string> mInfo;

	public override void RefreshInfo(string _type)
	{
		CancelInvoke("RefreshBoxTime");
		mType = _type;

		mBoxObj.SetActive(true);
		mEmptyObj.SetActive(false);
		mOpenSlotObj.SetActive(false);

		mBoxTopSprite.spriteName = mInfo["Top"];
		mBoxBottomSprite.spriteName = mInfo["Bottom"];
		BoxTimeSetting();
	}

	public void EmptySlot()
	{
		CancelInvoke("RefreshBoxTime");
		mType = "Empty";

		mBoxObj.SetActive(false);
		mEmptyObj.SetActive(true);
		mOpenSlotObj.SetActive(false);
	}

	public void OpenSlot()
	{
		CancelInvoke("RefreshBoxTime");
		mType = "Open";

		mBoxObj.SetActive(false);
		mEmptyObj.SetActive(false);
		mOpenSlotObj.SetActive(true);

		mPriceLabel.text = SlotPrice().ToString();
	}

	private int OpenCount()
	{
		string _openValue = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		_openValue = _openValue.Replace("Count_", string.Empty);
		if (_openValue == string.Empty)
			_openValue = "1";
		return int.Parse(_openValue);
	}

	private int SlotPrice()
	{
		return 100 * OpenCount();
	}

	protected override Dictionary<string, string> BoxInfo()
	{
		return mInfo;
	}

	protected override string BoxList()
	{
		return "AddBox";
	}

	//-----------------------------------------------------------------------
	// 버튼
	//-----------------------------------------------------------------------

	/// <summary>
	/// A started chest is shown in the box info popup, which reopens this popup when it closes, so
	/// this popup closes while keeping the popup state.
	/// </summary>
	public void ButtonActionShow()
	{
		if (mType != "Box")
			return;

		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (mInfo["OpenState"] != "Ing" && !BoxOpenEnd())
		{
			BoxOpenStart();
			return;
		}

		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BoxInfoPanel");
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.localScale = new Vector3(1f, 1f, 1f);
		_popup.transform.localPosition = Vector3.zero;

		csBoxInfoController _boxInfo = _popup.GetComponent<csBoxInfoController>();
		_boxInfo.mMainController = mMainController;
		_boxInfo.mAddBoxPopup = true;
		_boxInfo.ShowBoxInfo("AddBox", mIndex);
		_boxInfo.TimeSetting(mTimeLabel.text, BoxOpenEnd());

		if (mMainController.mPopupController.mAddBoxPopupController != null)
		{
			mMainController.mPopupController.mAddBoxPopupController.ButtonActionClose(true);
		}
	}

	/// <summary>
	/// Only the first locked slot can be bought; the answer of the confirm popup comes back as
	/// "AddBoxSlotOpenYes".
	/// </summary>
	public void ButtonActionSlotOpen()
	{
		if (mType != "Open" || mListIndex != OpenCount())
			return;

		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem")) >= SlotPrice())
		{
			SlotBuyPopup().SettingListener(this, string.Empty, "AddBoxSlotOpenYes", "AddBoxSlotOpenNo");
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
		}
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "AddBoxSlotOpenYes")
		{
			int _count = OpenCount();
			int _price = SlotPrice();
			if (_count < 5 && int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem")) >= _price)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", _price.ToString(), false);
				csPlayerSecure.GetInstance().SetString("OpenAddBoxSlotCount", "Count_" + (_count + 1).ToString());

				mMainController.RefreshCharge();
				if (mMainController.mPopupController.mAddBoxPopupController != null)
				{
					mMainController.mPopupController.mAddBoxPopupController.RefreshList();
				}
			}
		}
	}
}
