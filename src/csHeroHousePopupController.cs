/*
 * Hero storage popup. Its rows (csHeroHouseList) show the stored heroes first, then the empty open
 * slots ("HousePopupCount", 3 at the start), then one locked slot that can be bought. A stored hero
 * can be dispatched for 1, 4 or 8 hours; when the hero is collected the dispatch pays honor by the
 * hero's class, per hour: C 10, B 20, A 40, S 80, SS and above 160.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroHousePopupController : csPopupBase
{
	public List<csHeroHouseList> mList;

	public GameObject mDispatchObj;
	public GameObject mResultObj;
	public UILabel mResultLabel;

	// Storage index of the hero whose dispatch time is being chosen.
	private int mDispatchIndex = -1;

	void Start()
	{
		if (mMainController == null)
			mMainController = GameObject.Find("MainController").GetComponent<csMainGameController>();
		mMainController.mPopupState = true;

		mDispatchObj.SetActive(false);
		mResultObj.SetActive(false);
		RefreshList();
	}

	public void RefreshList()
	{
		string _openValue = csPlayerSecure.GetInstance().GetString("HousePopupCount");
		_openValue = _openValue.Replace("Count_", string.Empty);
		if (_openValue == string.Empty)
			_openValue = "3";
		int _openCount = int.Parse(_openValue);
		int _heroCount = csPlayerInfoManager.GetInstance().GetHousePopupCount();

		for (int i = 0; i < mList.Count; i++)
		{
			mList[i].mController = this;

			if (i < _heroCount)
			{
				mList[i].gameObject.SetActive(true);
				mList[i].RefreshSlot(csPlayerInfoManager.GetInstance().GetHousePopupInfo(i), i, "Hero");
			}
			else if (i < _openCount)
			{
				mList[i].gameObject.SetActive(true);
				mList[i].RefreshSlot(new Dictionary<string, string>(), i, "Open");
			}
			else if (i == _openCount)
			{
				mList[i].gameObject.SetActive(true);
				mList[i].RefreshSlot(new Dictionary<string, string>(), i, "Close");
			}
			else
			{
				mList[i].gameObject.SetActive(false);
			}
		}

		// A bought place and a hero moved to the team show in the top bar and the team list.
		mMainController.RefreshCharge();
		if (mMainController.mHeroButtonController != null)
		{
			mMainController.mHeroButtonController.RefreshList(false);
			mMainController.TapCountRefresh("Hero");
		}
	}

	/// <summary>
	/// Opens the choice of dispatch length for the stored hero at _index; the row has checked the
	/// dispatch cap already.
	/// </summary>
	public void ShowDispatchPopup(int _index)
	{
		mDispatchIndex = _index;
		mDispatchObj.SetActive(true);
	}

	public void ButtonActionDispatch_1()
	{
		Dispatch(1);
	}

	public void ButtonActionDispatch_4()
	{
		Dispatch(4);
	}

	public void ButtonActionDispatch_8()
	{
		Dispatch(8);
	}

	private void Dispatch(int _hour)
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		if (mDispatchIndex < 0)
			return;

		if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3f);
			return;
		}

		Dictionary<string, string> _info = csPlayerInfoManager.GetInstance().GetHousePopupInfo(mDispatchIndex);
		int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();

		_info["DispatchState"] = "Y";
		_info["DispatchStartTime"] = _serverTime > 0 ? _serverTime.ToString() : "0";
		_info["DispatchIngTime"] = "0";
		_info["DispatchEndTime"] = (_hour * 3600).ToString();
		_info["DispatchSelectTime"] = _hour.ToString();
		if (!_info.ContainsKey("Class"))
			_info["Class"] = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _info["Key"], "Class");
		csPlayerInfoManager.GetInstance().SetHousePopupInfo(mDispatchIndex, _info, true);

		string _dispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
		_dispatchCount = _dispatchCount.Replace("Count_", string.Empty);
		if (_dispatchCount == string.Empty)
			_dispatchCount = "0";
		int _count = int.Parse(_dispatchCount) + 1;
		csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_" + _count.ToString());

		mDispatchIndex = -1;
		mDispatchObj.SetActive(false);
		RefreshList();
	}

	public void ButtonActionDispatchClose()
	{
		mDispatchIndex = -1;
		mDispatchObj.SetActive(false);
	}

	/// <summary>
	/// Pays a collected dispatch; _class is "<hero class>_<hours>", e.g. "S_4" pays 320 honor.
	/// </summary>
	public void DispatchResultPopup(string _class)
	{
		string[] _split = _class.Split('_');
		int _hour = int.Parse(_split[_split.Length - 1]);
		string _heroClass = _class.Substring(0, _class.LastIndexOf('_'));

		int _base = 160;
		if (_heroClass == "C")
			_base = 10;
		else if (_heroClass == "B")
			_base = 20;
		else if (_heroClass == "A")
			_base = 40;
		else if (_heroClass == "S")
			_base = 80;

		int _honor = _base * _hour;
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", _honor.ToString(), false);
		mMainController.RefreshCharge();
		csDataReadWriteManager.GetInstance().SaveData(true);

		mResultObj.SetActive(true);
		mResultLabel.text = _honor.ToString();
	}

	public void ButtonActionResultClose()
	{
		mResultObj.SetActive(false);
	}

	public override void ButtonActionClose()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");

		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();

		Destroy(gameObject);
	}
}
