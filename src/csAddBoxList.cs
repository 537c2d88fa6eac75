/*
 * One slot of the add-box popup (extra chest storage, up to five slots). It works like a chest
 * slot of the item bar (csHeroItemButton) on the "AddBox" list: a ready chest starts opening when
 * tapped, a started one shows its info popup, and a rewarded ad can finish its time. Locked slots
 * are bought with gems, 100 for every slot already open.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAddBoxList : csEventReceiver
{
	public csMainGameController mMainController;
	public csItemButtonController mItemController;

	public Dictionary<string, string> mInfo;
	public int mIndex;
	public int mListIndex;

	public GameObject mBoxObj;
	public UISprite mBoxTopSprite;
	public UISprite mBoxBottomSprite;
	public UILabel mTimeLabel;

	public GameObject mEmptyObj;
	public GameObject mOpenSlotObj;
	public UILabel mPriceLabel;

	// "Box", "Empty" or "Open".
	private string mType = string.Empty;
	private int mIngTime;

	public void RefreshInfo(string _type)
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

	//-----------------------------------------------------------------------
	// 상자 시간
	//-----------------------------------------------------------------------

	private void BoxTimeSetting()
	{
		int _endTime = int.Parse(mInfo["EndTime"]);
		mIngTime = 0;

		if (mInfo["OpenState"] == "Ing")
		{
			int _startTime = int.Parse(mInfo["StartServerTime"]);
			int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
			mIngTime = int.Parse(mInfo["OpenIngTime"]);

			if (_startTime > 0 && _serverTime > 0)
			{
				mIngTime = _serverTime - _startTime;
				if (mIngTime < 0)
					mIngTime *= -1;
			}
			else if (_serverTime > 0)
			{
				mInfo["StartServerTime"] = (_serverTime - mIngTime).ToString();
			}

			if (mIngTime < _endTime)
				Invoke("RefreshBoxTime", 1f);
		}

		BoxTimeLabel();
	}

	private void RefreshBoxTime()
	{
		mIngTime++;
		mInfo["OpenIngTime"] = mIngTime.ToString();

		if (BoxOpenEnd())
			csGameInfoController.GetInstance().SetItemInfo("AddBox", mIndex, mInfo, false);
		else
			Invoke("RefreshBoxTime", 1f);

		BoxTimeLabel();
	}

	private bool BoxOpenEnd()
	{
		int _endTime = int.Parse(mInfo["EndTime"]);
		if (_endTime == 0)
			return true;
		return mInfo["OpenState"] == "Ing" && mIngTime >= _endTime;
	}

	private void BoxTimeLabel()
	{
		int _remain = int.Parse(mInfo["EndTime"]) - mIngTime;
		if (_remain < 0)
			_remain = 0;

		int _hour = _remain / 3600;
		int _minute = (_remain % 3600) / 60;
		int _sec = _remain % 60;
		mTimeLabel.text = _hour.ToString("00") + ":" + _minute.ToString("00") + ":" + _sec.ToString("00");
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
			int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
			mInfo["OpenState"] = "Ing";
			mInfo["StartServerTime"] = _serverTime > 0 ? _serverTime.ToString() : "0";
			mInfo["OpenIngTime"] = "0";
			csGameInfoController.GetInstance().SetItemInfo("AddBox", mIndex, mInfo, true);

			RefreshInfo("Box");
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

	public void ButtonActionUnityAdd()
	{
		if (mType != "Box" || BoxOpenEnd())
			return;

		string _countSave = csPlayerSecure.GetInstance().GetString("UnityAddBoxOpenCount");
		_countSave = _countSave.Replace("Count_", string.Empty);
		if (_countSave == string.Empty)
			_countSave = "10";

		if (int.Parse(_countSave) > 0)
		{
			csPlayerSecure.GetInstance().SetString("UnityAddBoxOpenListIndex", "Index_" + mListIndex.ToString());
			csPlayerSecure.GetInstance().SetString("UnityAddBoxType", "AddBox");
			csSolrofenInAppManager.GetInstance().ShowUnityAD();
			csPlayerSecure.GetInstance().SetString("UnityAddState", "BoxOpen");
		}
	}

	public void UnityAddEnd()
	{
		if (mType != "Box")
			return;

		CancelInvoke("RefreshBoxTime");
		int _endTime = int.Parse(mInfo["EndTime"]);
		int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
		mInfo["OpenState"] = "Ing";
		mInfo["OpenIngTime"] = _endTime.ToString();
		mInfo["StartServerTime"] = _serverTime > 0 ? (_serverTime - _endTime).ToString() : "0";
		csGameInfoController.GetInstance().SetItemInfo("AddBox", mIndex, mInfo, true);

		RefreshInfo("Box");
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
			GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
			_popup.transform.parent = mMainController.mAnchor_Center;
			_popup.transform.position = Vector3.zero;
			_popup.transform.localScale = new Vector3(1, 1, 1);
			_popup.GetComponent<csSlotBuyPopup>().SettingListener(this, string.Empty, "AddBoxSlotOpenYes", "AddBoxSlotOpenNo");

			if (mMainController.mPopupController.mPopupBase_1 == null)
				mMainController.mPopupController.mPopupBase_1 = _popup.GetComponent<csSlotBuyPopup>();
			else if (mMainController.mPopupController.mPopupBase_2 == null)
				mMainController.mPopupController.mPopupBase_2 = _popup.GetComponent<csSlotBuyPopup>();
			else if (mMainController.mPopupController.mPopupBase_3 == null)
				mMainController.mPopupController.mPopupBase_3 = _popup.GetComponent<csSlotBuyPopup>();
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
