/*
 * The chest part shared by the chest slots of the item bar (csHeroItemButton, list "Box") and of
 * the add-box popup (csAddBoxList, list "AddBox"). A chest waits "Ready" until it is tapped, then
 * opens over its class time ("Ing"); the elapsed time is rebuilt from the server clock
 * (StartServerTime) and counted on by one-second Invoke ticks. A rewarded ad can finish the time.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class csBoxSlotButton : csEventReceiver
{
	public csMainGameController mMainController;

	public int mIndex;
	public int mListIndex;

	public GameObject mBoxObj;
	public UISprite mBoxTopSprite;
	public UISprite mBoxBottomSprite;
	public UILabel mTimeLabel;

	public GameObject mEmptyObj;
	public GameObject mOpenSlotObj;
	public UILabel mPriceLabel;

	// "Box", "Item", "Empty" or "Open".
	protected string mType = string.Empty;
	// Seconds the chest has been opening.
	protected int mIngTime;

	public abstract void RefreshInfo(string _type);

	// The chest's row and the list it is saved in.
	protected abstract Dictionary<string, string> BoxInfo();
	protected abstract string BoxList();

	//-----------------------------------------------------------------------
	// 상자 시간
	//-----------------------------------------------------------------------

	/// <summary>
	/// A started chest takes its elapsed time from the server clock when both times are known,
	/// otherwise from the saved OpenIngTime, and then stores the start back so the next launch can
	/// use the clock again.
	/// </summary>
	protected void BoxTimeSetting()
	{
		Dictionary<string, string> _info = BoxInfo();
		int _endTime = int.Parse(_info["EndTime"]);
		mIngTime = 0;

		if (_info["OpenState"] == "Ing")
		{
			int _startTime = int.Parse(_info["StartServerTime"]);
			int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
			mIngTime = int.Parse(_info["OpenIngTime"]);

			if (_startTime > 0 && _serverTime > 0)
			{
				mIngTime = _serverTime - _startTime;
				if (mIngTime < 0)
					mIngTime *= -1;
			}
			else if (_serverTime > 0)
			{
				_info["StartServerTime"] = (_serverTime - mIngTime).ToString();
			}

			if (mIngTime < _endTime)
				Invoke("RefreshBoxTime", 1f);
		}

		BoxTimeLabel();
	}

	private void RefreshBoxTime()
	{
		mIngTime++;
		BoxInfo()["OpenIngTime"] = mIngTime.ToString();

		if (BoxOpenEnd())
		{
			csGameInfoController.GetInstance().SetItemInfo(BoxList(), mIndex, BoxInfo(), false);
		}
		else
		{
			Invoke("RefreshBoxTime", 1f);
		}

		BoxTimeLabel();
	}

	/// <summary>
	/// True when the chest may be opened for free: no open time at all, or its time has run out.
	/// Riddle chests (J_E, J_D) have no time but are paid for (csBoxInfoController.RiddleBoxNoTime).
	/// </summary>
	protected bool BoxOpenEnd()
	{
		int _endTime = int.Parse(BoxInfo()["EndTime"]);
		if (_endTime == 0)
			return BoxInfo()["Class"] != "J_E" && BoxInfo()["Class"] != "J_D";
		return BoxInfo()["OpenState"] == "Ing" && mIngTime >= _endTime;
	}

	protected virtual void BoxTimeLabel()
	{
		int _remain = int.Parse(BoxInfo()["EndTime"]) - mIngTime;
		if (_remain < 0)
			_remain = 0;

		// 3725 seconds give "01:02:05".
		int _hour = _remain / 3600;
		int _minute = (_remain % 3600) / 60;
		int _sec = _remain % 60;
		mTimeLabel.text = _hour.ToString("00") + ":" + _minute.ToString("00") + ":" + _sec.ToString("00");
	}

	/// <summary>
	/// A ready chest starts opening now.
	/// </summary>
	protected void BoxOpenStart()
	{
		Dictionary<string, string> _info = BoxInfo();
		int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
		_info["OpenState"] = "Ing";
		_info["StartServerTime"] = _serverTime > 0 ? _serverTime.ToString() : "0";
		_info["OpenIngTime"] = "0";
		csGameInfoController.GetInstance().SetItemInfo(BoxList(), mIndex, _info, true);

		RefreshInfo("Box");
	}

	/// <summary>
	/// The confirm popup of a slot purchase, stacked on the popups already open.
	/// </summary>
	protected csSlotBuyPopup SlotBuyPopup()
	{
		GameObject _popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
		_popup.transform.parent = mMainController.mAnchor_Center;
		_popup.transform.position = Vector3.zero;
		_popup.transform.localScale = new Vector3(1, 1, 1);
		csSlotBuyPopup _buy = _popup.GetComponent<csSlotBuyPopup>();

		if (mMainController.mPopupController.mPopupBase_1 == null)
			mMainController.mPopupController.mPopupBase_1 = _buy;
		else if (mMainController.mPopupController.mPopupBase_2 == null)
			mMainController.mPopupController.mPopupBase_2 = _buy;
		else if (mMainController.mPopupController.mPopupBase_3 == null)
			mMainController.mPopupController.mPopupBase_3 = _buy;
		return _buy;
	}

	//-----------------------------------------------------------------------
	// 광고
	//-----------------------------------------------------------------------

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
			csPlayerSecure.GetInstance().SetString("UnityAddBoxType", BoxList());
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
		Dictionary<string, string> _info = BoxInfo();
		int _endTime = int.Parse(_info["EndTime"]);
		int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();
		_info["OpenState"] = "Ing";
		_info["OpenIngTime"] = _endTime.ToString();
		_info["StartServerTime"] = _serverTime > 0 ? (_serverTime - _endTime).ToString() : "0";
		csGameInfoController.GetInstance().SetItemInfo(BoxList(), mIndex, _info, true);

		RefreshInfo("Box");
	}
}
