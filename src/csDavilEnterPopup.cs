using System;
using System.Collections.Generic;
using UnityEngine;

public class csDavilEnterPopup : csEventReceiver
{
	public csEnemyCreateController mEnemyCreateController;

	public UILabel mTimeLabel;

	public GameObject mNextMapLockObj;

	public GameObject mFirstCheck;

	public GameObject mSecondCheck;

	public int mEndTime = 5400;

	private bool mEnterState;

	private string mStage = "1";

	public string mClearKey = string.Empty;

	public string mServerKey = string.Empty;

	public string mIngTimeKey = string.Empty;

	public int mMapNumber = 7;

	public string mGemPrice = "30";

	private void OnEnable()
	{
		SettingTimeLabel();
		MapSelectSetting();
	}

	/// <summary>
	/// The second map stays locked unless the clear key holds exactly "Y".
	/// </summary>
	private void MapSelectSetting()
	{
		string @string = csPlayerSecure.GetInstance().GetString(mClearKey);
		if (@string == "Y")
		{
			mNextMapLockObj.SetActive(false);
		}
	}

	public void ButtonActionFirstStage()
	{
		mFirstCheck.SetActive(true);
		mSecondCheck.SetActive(false);
		mStage = "1";
	}

	public void ButtonActionSecondStage()
	{
		mFirstCheck.SetActive(false);
		mSecondCheck.SetActive(true);
		// The second button starts the run at stage "26" instead of "1".
		mStage = "26";
	}

	/// <summary>
	/// Values are stored as "Time_" plus seconds. The server key holds the start time and the
	/// ongoing key holds the elapsed seconds. Remaining time is mEndTime minus elapsed, never below
	/// zero. For example, mEndTime 5400 with 5000 elapsed shows 00:06:40.
	/// </summary>
	private void SettingTimeLabel()
	{
		string text = csPlayerSecure.GetInstance().GetString(mServerKey);
		string text2 = csPlayerSecure.GetInstance().GetString(mIngTimeKey);
		text2 = text2.Replace("Time_", string.Empty);
		if (text2 == string.Empty)
		{
			text2 = mEndTime.ToString();
			csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_" + mEndTime);
		}
		text = text.Replace("Time_", string.Empty);
		if (text == string.Empty)
		{
			text = "0";
		}
		// int.Parse throws if a stored value, once the prefix is stripped, is not an integer.
		int num = int.Parse(text);
		if (num < 0)
		{
			text = "0";
			num = 0;
			csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
		}
		int num2 = int.Parse(text2);
		if (num2 < 0)
		{
			num2 = 0;
			csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_0");
		}
		int time = csTimerCheckedUtill.GetInstance().GetTime();
		int num3 = 0;
		if (time > 0)
		{
			// A start time later than the current time is treated as unset and reset to zero.
			if (num > time)
			{
				text = "0";
				num = 0;
				csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
			}
			if (text != "0")
			{
				num2 = time - num;
				csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_" + num2.ToString());
				num3 = mEndTime - num2;
				if (num3 < 0)
				{
					num3 = 0;
				}
				TimeLabelSetting(num3);
			}
			else
			{
				// With no start time, one is back-dated by the elapsed seconds, so a later check
				// still yields the same elapsed value.
				num = time;
				if (num2 > 0)
				{
					num -= num2;
				}
				csPlayerSecure.GetInstance().SetString(mServerKey, "Time_" + num.ToString());
				num3 = mEndTime - num2;
				if (num3 < 0)
				{
					num3 = 0;
				}
				TimeLabelSetting(num3);
			}
		}
		else
		{
			num2 = int.Parse(text2);
			num3 = mEndTime - num2;
			if (num3 < 0)
			{
				num3 = 0;
			}
			TimeLabelSetting(num3);
		}
		// Entry is allowed only when the countdown has reached zero. Otherwise a single one-second
		// tick is scheduled, and the IsInvoking check prevents stacking on re-enable.
		if (num3 == 0)
		{
			mEnterState = true;
		}
		else if (!IsInvoking("RefreshTime"))
		{
			Invoke("RefreshTime", 1f);
		}
	}

	/// <summary>
	/// Each tick adds one second to the stored elapsed count, so counting continues across
	/// reopenings while the popup is active.
	/// </summary>
	private void RefreshTime()
	{
		string text = csPlayerSecure.GetInstance().GetString(mIngTimeKey);
		text = text.Replace("Time_", string.Empty);
		if (text == string.Empty)
		{
			text = "0";
		}
		int num = int.Parse(text);
		num++;
		csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_" + num);
		int num2 = mEndTime - num;
		if (num2 < 0)
		{
			num2 = 0;
		}
		TimeLabelSetting(num2);
		if (num2 == 0)
		{
			mEnterState = true;
		}
		else if (!IsInvoking("RefreshTime"))
		{
			Invoke("RefreshTime", 1f);
		}
	}

	private void TimeLabelSetting(int _time)
	{
		// Only a single hour digit is prefixed with "0", so ten hours or more would print three
		// digits. Minutes and seconds are padded to two characters.
		if (_time >= 3600)
		{
			int num = _time / 3600;
			_time -= 3600 * num;
			int num2 = _time / 60;
			int num3 = _time % 60;
			string text = string.Format("{0:D2}", num2.ToString());
			string text2 = string.Format("{0:D2}", num3.ToString());
			if (text.Length == 1)
			{
				text = "0" + text;
			}
			if (text2.Length == 1)
			{
				text2 = "0" + text2;
			}
			mTimeLabel.text = "0" + num + ":" + text + ":" + text2;
		}
		else
		{
			int num4 = _time / 60;
			int num5 = _time % 60;
			string text3 = string.Format("{0:D2}", num4.ToString());
			string text4 = string.Format("{0:D2}", num5.ToString());
			if (text3.Length == 1)
			{
				text3 = "0" + text3;
			}
			if (text4.Length == 1)
			{
				text4 = "0" + text4;
			}
			mTimeLabel.text = "00:" + text3 + ":" + text4;
		}
	}

	public void ButtonActionEnter()
	{
		if (mEnterState)
		{
			// Both timer keys are reset only after the battle is confirmed entered. The start time
			// becomes the current server time, or zero when the server time is unavailable.
			bool flag = mEnemyCreateController.EnterDavilBattle(mStage, mMapNumber);
			if (flag)
			{
				int time = csTimerCheckedUtill.GetInstance().GetTime();
				if (time > 0)
				{
					csPlayerSecure.GetInstance().SetString(mServerKey, "Time_" + time.ToString());
				}
				else
				{
					csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
				}
				csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_0");
				ButtonActionClose();
			}
		}
		else
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_364"));
		}
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// Gem entry is confirmed here. Gems are subtracted only after the battle entry succeeds.
		if (_tag == "GemEnterYes" && csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			bool flag = mEnemyCreateController.EnterDavilBattle(mStage, mMapNumber);
			if (flag)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mGemPrice);
				mEnemyCreateController.mMainController.RefreshCharge();
				ButtonActionClose();
			}
		}
	}

	/// <summary>
	/// Gem entry is refused when offline and while the controller is on map 11 or 12. The confirm
	/// popup is opened only when the gem count covers mGemPrice.
	/// </summary>
	public void ButtonActionGemEnter()
	{
		if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			return;
		}
		if (mEnemyCreateController.mMapNumber == 12 || mEnemyCreateController.mMapNumber == 11)
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
			return;
		}
		int num = int.Parse(mGemPrice);
		int num2 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		if (num2 >= num)
		{
			GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
			gameObjectFromPrefabString.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
			gameObjectFromPrefabString.transform.position = Vector3.zero;
			gameObjectFromPrefabString.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObjectFromPrefabString.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemEnterYes", "GemEnterNo");
			// The confirm popup takes the first free popup slot. If all three slots are taken, it
			// is not registered in any of them.
			if (mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 == null)
			{
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = gameObjectFromPrefabString.GetComponent<csSlotBuyPopup>();
			}
			else if (mEnemyCreateController.mMainController.mPopupController.mPopupBase_2 == null)
			{
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_2 = gameObjectFromPrefabString.GetComponent<csSlotBuyPopup>();
			}
			else if (mEnemyCreateController.mMainController.mPopupController.mPopupBase_3 == null)
			{
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_3 = gameObjectFromPrefabString.GetComponent<csSlotBuyPopup>();
			}
		}
		else
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"));
		}
	}

	public void ButtonActionClose()
	{
		mEnemyCreateController.mMainController.mPopupState = false;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void ButtonActionRankPopup()
	{
		if (CheckNetwork())
		{
			string @string = csPlayerSecure.GetInstance().GetString("UserNickName");
			// With no nickname, a nickname panel opens if a cloud key exists; otherwise rankings
			// are shown directly. The placeholders "-" and "NoName" also prompt for a nickname.
			if (@string == string.Empty)
			{
				string uniqueKeyCloud = csStringUtill.GetUniqueKeyCloud();
				if (uniqueKeyCloud != string.Empty)
				{
					GameObject gameObjectFromPrefabString = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
					gameObjectFromPrefabString.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
					gameObjectFromPrefabString.transform.localScale = new Vector3(1f, 1f, 1f);
					gameObjectFromPrefabString.transform.localPosition = Vector3.zero;
					gameObjectFromPrefabString.GetComponent<csNickNameCreateController>().mMainController = mEnemyCreateController.mMainController;
					gameObjectFromPrefabString.GetComponent<csNickNameCreateController>().mPopupSate = true;
					return;
				}
				GameObject gameObjectFromPrefabString2 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
				gameObjectFromPrefabString2.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				gameObjectFromPrefabString2.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObjectFromPrefabString2.transform.localPosition = Vector3.zero;
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = gameObjectFromPrefabString2.GetComponent<csRankPopupController>();
				// Map 7 shows ranking "M"; any other map shows "C".
				if (mMapNumber == 7)
				{
					gameObjectFromPrefabString2.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
				else
				{
					gameObjectFromPrefabString2.GetComponent<csRankPopupController>().ShowRankPopup("C");
				}
			}
			else if (@string == "-" || @string == "NoName")
			{
				GameObject gameObjectFromPrefabString3 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
				gameObjectFromPrefabString3.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				gameObjectFromPrefabString3.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObjectFromPrefabString3.transform.localPosition = Vector3.zero;
				gameObjectFromPrefabString3.GetComponent<csNickNameCreateController>().mMainController = mEnemyCreateController.mMainController;
				gameObjectFromPrefabString3.GetComponent<csNickNameCreateController>().mPopupSate = true;
			}
			else
			{
				GameObject gameObjectFromPrefabString4 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
				gameObjectFromPrefabString4.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				gameObjectFromPrefabString4.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObjectFromPrefabString4.transform.localPosition = Vector3.zero;
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = gameObjectFromPrefabString4.GetComponent<csRankPopupController>();
				if (mMapNumber == 7)
				{
					gameObjectFromPrefabString4.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
				else
				{
					gameObjectFromPrefabString4.GetComponent<csRankPopupController>().ShowRankPopup("C");
				}
			}
		}
		else
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
		}
	}

	private bool CheckNetwork()
	{
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			return true;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			return true;
		default:
			return false;
		}
	}
}
