/*
 * One slot of the item bar (csItemButtonController): a stored chest, an item, an empty open slot,
 * or the button that buys one more slot. A chest waits "Ready" until it is tapped, then opens over
 * its class time ("Ing"); the elapsed time is rebuilt from the server clock (StartServerTime) and
 * counted on by one-second Invoke ticks, like the dispatch timers of the hero storage. Tapping a
 * started chest shows its info popup, where it can be opened with gems or, once the time is up,
 * for free. A rewarded ad can finish the time at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroItemButton : csEventReceiver
{
	public csMainGameController mMainController;

	public Dictionary<string, string> mItemInfo;
	public int mIndex;
	public int mListIndex;

	public GameObject mBoxObj;
	public UISprite mBoxTopSprite;
	public UISprite mBoxBottomSprite;
	public UILabel mTimeLabel;

	public GameObject mItemObj;
	public UISprite mItemBgSprite;
	public UISprite mItemSprite;
	public UILabel mItemClassLabel;
	public UILabel mItemLevelLabel;

	public GameObject mEmptyObj;
	public GameObject mOpenSlotObj;
	public UILabel mPriceLabel;

	// "Box", "Item", "Empty" or "Open".
	private string mType = string.Empty;
	// Seconds the chest has been opening.
	private int mIngTime;
	private csBoxInfoController mBoxInfoController;

	public void RefreshInfo(string _type)
	{
		CancelInvoke("RefreshBoxTime");
		mType = _type;

		mBoxObj.SetActive(_type == "Box");
		mItemObj.SetActive(_type == "Item");
		mEmptyObj.SetActive(false);
		mOpenSlotObj.SetActive(false);

		if (_type == "Box")
		{
			mBoxTopSprite.spriteName = mItemInfo["Top"];
			mBoxBottomSprite.spriteName = mItemInfo["Bottom"];
			BoxTimeSetting();
		}
		else if (_type == "Item")
		{
			Dictionary<string, string> _xml = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mItemInfo["Key"]);
			mItemSprite.spriteName = _xml["Icon"];
			mItemBgSprite.spriteName = "Item_Bg_" + _xml["Class"];
			mItemClassLabel.text = ConverterClass(_xml["Class"]);
			mItemLevelLabel.text = "Lv." + mItemInfo["Level"];
		}
	}

	public void EmptySlot()
	{
		CancelInvoke("RefreshBoxTime");
		mType = "Empty";

		mBoxObj.SetActive(false);
		mItemObj.SetActive(false);
		mEmptyObj.SetActive(true);
		mOpenSlotObj.SetActive(false);
	}

	/// <summary>
	/// Shows the buy-slot button with the price of the next slot (the hero-slot rule: 500 gold
	/// plus 2500 for every slot past four).
	/// </summary>
	public void OpenSlot()
	{
		CancelInvoke("RefreshBoxTime");
		mType = "Open";

		mBoxObj.SetActive(false);
		mItemObj.SetActive(false);
		mEmptyObj.SetActive(false);
		mOpenSlotObj.SetActive(true);

		mPriceLabel.text = SlotPrice().ToString() + " G";
	}

	private int SlotPrice()
	{
		string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_slotCount = _slotCount.Replace("Count_", string.Empty);
		int _count = int.Parse(_slotCount);
		return 500 + 2500 * (_count - 4);
	}

	//-----------------------------------------------------------------------
	// 상자 시간
	//-----------------------------------------------------------------------

	/// <summary>
	/// A started chest takes its elapsed time from the server clock when both times are known,
	/// otherwise from the saved OpenIngTime, and then stores the start back so the next launch can
	/// use the clock again.
	/// </summary>
	private void BoxTimeSetting()
	{
		int _endTime = int.Parse(mItemInfo["EndTime"]);
		mIngTime = 0;

		if (mItemInfo["OpenState"] == "Ing")
		{
			int _startTime = int.Parse(mItemInfo["StartServerTime"]);
			int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
			mIngTime = int.Parse(mItemInfo["OpenIngTime"]);

			if (_startTime > 0 && _serverTime > 0)
			{
				mIngTime = _serverTime - _startTime;
				if (mIngTime < 0)
					mIngTime *= -1;
			}
			else if (_serverTime > 0)
			{
				mItemInfo["StartServerTime"] = (_serverTime - mIngTime).ToString();
			}

			if (mIngTime < _endTime)
				Invoke("RefreshBoxTime", 1f);
		}

		BoxTimeLabel();
	}

	private void RefreshBoxTime()
	{
		mIngTime++;
		mItemInfo["OpenIngTime"] = mIngTime.ToString();

		if (BoxOpenEnd())
		{
			csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, mItemInfo, false);
		}
		else
		{
			Invoke("RefreshBoxTime", 1f);
		}

		BoxTimeLabel();
	}

	/// <summary>
	/// True when the chest may be opened for free: no open time at all, or its time has run out.
	/// </summary>
	private bool BoxOpenEnd()
	{
		int _endTime = int.Parse(mItemInfo["EndTime"]);
		if (_endTime == 0)
			return true;
		return mItemInfo["OpenState"] == "Ing" && mIngTime >= _endTime;
	}

	private void BoxTimeLabel()
	{
		int _remain = int.Parse(mItemInfo["EndTime"]) - mIngTime;
		if (_remain < 0)
			_remain = 0;

		mTimeLabel.text = TimeString(_remain);

		if (mBoxInfoController != null)
		{
			mBoxInfoController.TimeSetting(mTimeLabel.text, BoxOpenEnd());
		}
	}

	/// <summary>
	/// 3725 seconds give "01:02:05".
	/// </summary>
	private string TimeString(int _second)
	{
		int _hour = _second / 3600;
		int _minute = (_second % 3600) / 60;
		int _sec = _second % 60;
		return _hour.ToString("00") + ":" + _minute.ToString("00") + ":" + _sec.ToString("00");
	}

	//-----------------------------------------------------------------------
	// 버튼
	//-----------------------------------------------------------------------

	/// <summary>
	/// A ready chest starts opening; a started or finished chest shows its info popup; an item
	/// shows the item info popup.
	/// </summary>
	public void ButtonActionShow()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (mType == "Box")
		{
			if (mItemInfo["OpenState"] != "Ing" && !BoxOpenEnd())
			{
				int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
				mItemInfo["OpenState"] = "Ing";
				mItemInfo["StartServerTime"] = _serverTime > 0 ? _serverTime.ToString() : "0";
				mItemInfo["OpenIngTime"] = "0";
				csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, mItemInfo, true);

				RefreshInfo("Box");
			}
			else
			{
				GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/BoxInfoPanel");
				_popup.transform.parent = mMainController.mAnchor_Center;
				_popup.transform.localScale = new Vector3(1f, 1f, 1f);
				_popup.transform.localPosition = Vector3.zero;

				mBoxInfoController = _popup.GetComponent<csBoxInfoController>();
				mBoxInfoController.mMainController = mMainController;
				mBoxInfoController.mAddBoxPopup = false;
				mBoxInfoController.ShowBoxInfo("Box", mIndex);
				mMainController.mPopupState = true;

				BoxTimeLabel();
			}
		}
		else if (mType == "Item")
		{
			GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemInfo_Panel");
			_popup.transform.parent = mMainController.mAnchor_Center;
			_popup.transform.localScale = new Vector3(1f, 1f, 1f);
			_popup.transform.localPosition = Vector3.zero;

			csItemInfoController _info = _popup.GetComponent<csItemInfoController>();
			_info.mMainController = mMainController;
			_info.ShowItemInfo(mIndex, false, false);
			mMainController.mPopupController.mItemInfoController = _info;
			mMainController.mPopupState = true;
		}
	}

	/// <summary>
	/// Offers a rewarded ad that finishes a started chest's time; ten ads a day (the count that
	/// the ad reward in csMainGameController lowers).
	/// </summary>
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
			csPlayerSecure.GetInstance().SetString("UnityAddBoxType", "Box");
			csSolrofenInAppManager.GetInstance().ShowUnityAD();
			csPlayerSecure.GetInstance().SetString("UnityAddState", "BoxOpen");
		}
	}

	/// <summary>
	/// The ad has finished: the chest counts as fully opened and can be opened for free.
	/// </summary>
	public void UnityAddEnd()
	{
		if (mType != "Box")
			return;

		CancelInvoke("RefreshBoxTime");
		int _endTime = int.Parse(mItemInfo["EndTime"]);
		int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
		mItemInfo["OpenState"] = "Ing";
		mItemInfo["OpenIngTime"] = _endTime.ToString();
		mItemInfo["StartServerTime"] = _serverTime > 0 ? (_serverTime - _endTime).ToString() : "0";
		csGameInfoController.GetInstance().SetItemInfo("Box", mIndex, mItemInfo, true);

		RefreshInfo("Box");
	}

	/// <summary>
	/// Buys one more item slot through the confirm popup (answer "ButtonActionYes"), up to 15.
	/// </summary>
	public void ButtonActionSlotOpen()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		_slotCount = _slotCount.Replace("Count_", string.Empty);
		if (int.Parse(_slotCount) >= 15)
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"), 3f);
			return;
		}

		int _myGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
		if (_myGold >= SlotPrice())
		{
			GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
			_popup.transform.parent = mMainController.mAnchor_Center;
			_popup.transform.position = Vector3.zero;
			_popup.transform.localScale = new Vector3(1, 1, 1);
			_popup.GetComponent<csSlotBuyPopup>().SettingListener(this);
			mMainController.mPopupState = true;

			if (mMainController.mPopupController.mPopupBase_1 == null)
				mMainController.mPopupController.mPopupBase_1 = _popup.GetComponent<csSlotBuyPopup>();
			else if (mMainController.mPopupController.mPopupBase_2 == null)
				mMainController.mPopupController.mPopupBase_2 = _popup.GetComponent<csSlotBuyPopup>();
			else if (mMainController.mPopupController.mPopupBase_3 == null)
				mMainController.mPopupController.mPopupBase_3 = _popup.GetComponent<csSlotBuyPopup>();
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3f);
		}
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "ButtonActionNo")
		{
			mMainController.mPopupState = false;
		}
		else if (_tag == "ButtonActionYes")
		{
			// The price is taken from the count before it is raised, the one the popup offered.
			int _price = SlotPrice();
			if (int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold")) >= _price)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGold", _price.ToString(), false);

				string _slotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
				int _count = int.Parse(_slotCount.Replace("Count_", string.Empty)) + 1;
				csPlayerSecure.GetInstance().SetString("OpenHeroItemButtonSlotCount", "Count_" + _count.ToString());

				mMainController.RefreshCharge();
				mMainController.mItemButtonController.RefreshList();
			}
			mMainController.mPopupState = false;
		}
	}

	private string ConverterClass(string _class)
	{
		if (_class == "C")
			_class = "[E8CA97FF]C";
		else if (_class == "B")
			_class = "[21BFFAFF]B";
		else if (_class == "A")
			_class = "[FA4826FF]A";
		else if (_class == "S")
			_class = "[FDB349FF]S";
		else if (_class == "SS")
			_class = "[FE27E8FF]SS";
		return _class;
	}
}
