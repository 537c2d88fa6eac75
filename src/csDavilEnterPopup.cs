/*
 * Controls an entry popup with a cooldown. Two persisted values, a start time under mServerKey and
 * elapsed seconds under mIngTimeKey, are stored as "Time_<n>" and together give the seconds left
 * before free entry. OnEnable rebuilds the countdown from them, and RefreshTime then adds one
 * second per tick until the countdown reaches zero and sets mEnterState. A free entry restarts the
 * cooldown, while a gem entry goes through a confirmation popup that calls back into Listener and
 * leaves the timer keys untouched.
 */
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

	/// <summary>
	/// Cooldown length in seconds; 5400 is shown as 01:30:00.
	/// </summary>
	public int mEndTime = 5400;

	/// <summary>
	/// Becomes true once the remaining time reaches zero. Only then does ButtonActionEnter start a
	/// battle without gems.
	/// </summary>
	private bool mEnterState;

	/// <summary>
	/// Stage string passed to EnterDavilBattle. The two stage buttons set it to "1" or "26" and
	/// toggle the matching check marks.
	/// </summary>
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

	private void MapSelectSetting()
	{
		string clearState = csPlayerSecure.GetInstance().GetString(mClearKey);
		// Any value other than "Y" leaves the next map locked.
		if (clearState == "Y")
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
		mStage = "26";
	}

	private void SettingTimeLabel()
	{
		string startTimeText = csPlayerSecure.GetInstance().GetString(mServerKey);
		string elapsedText = csPlayerSecure.GetInstance().GetString(mIngTimeKey);
		elapsedText = elapsedText.Replace("Time_", string.Empty);
		// A missing elapsed value is seeded with the full cooldown, so a first visit computes zero
		// remaining and allows entry at once.
		if (elapsedText == string.Empty)
		{
			elapsedText = mEndTime.ToString();
			csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_" + mEndTime);
		}
		startTimeText = startTimeText.Replace("Time_", string.Empty);
		if (startTimeText == string.Empty)
		{
			startTimeText = "0";
		}
		int startTime = int.Parse(startTimeText);
		// A negative stored start time is reset to 0 in storage, which sends the calculation below
		// into the branch that rebuilds the start time.
		if (startTime < 0)
		{
			startTimeText = "0";
			startTime = 0;
			csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
		}
		int elapsedTime = int.Parse(elapsedText);
		if (elapsedTime < 0)
		{
			elapsedTime = 0;
			csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_0");
		}
		// A positive value is used as the current time in seconds. Zero or less means no clock is
		// available, and the stored elapsed count is used as it is.
		int time = csTimerCheckedUtill.GetInstance().GetTime();
		int remainingTime = 0;
		if (time > 0)
		{
			// A stored start time later than the current time is discarded and reset to 0.
			if (startTime > time)
			{
				startTimeText = "0";
				startTime = 0;
				csPlayerSecure.GetInstance().SetString(mServerKey, "Time_0");
			}
			// With a start time, elapsed is recomputed from the clock. For example, start 1000 and
			// now 2800 give elapsed 1800, and 5400 - 1800 leaves 3600 seconds, shown as 01:00:00.
			if (startTimeText != "0")
			{
				elapsedTime = time - startTime;
				csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_" + elapsedTime.ToString());
				remainingTime = mEndTime - elapsedTime;
				if (remainingTime < 0)
				{
					remainingTime = 0;
				}
				TimeLabelSetting(remainingTime);
			}
			else
			{
				// Without a start time, one is back-dated from the stored elapsed count. For
				// example, now 5000 and elapsed 600 store a start of 4400, so later opens can take
				// the clock path.
				startTime = time;
				if (elapsedTime > 0)
				{
					startTime -= elapsedTime;
				}
				csPlayerSecure.GetInstance().SetString(mServerKey, "Time_" + startTime.ToString());
				remainingTime = mEndTime - elapsedTime;
				if (remainingTime < 0)
				{
					remainingTime = 0;
				}
				TimeLabelSetting(remainingTime);
			}
		}
		else
		{
			// With no clock, the remaining time comes only from the persisted elapsed count, which
			// RefreshTime keeps advancing while the popup is open.
			elapsedTime = int.Parse(elapsedText);
			remainingTime = mEndTime - elapsedTime;
			if (remainingTime < 0)
			{
				remainingTime = 0;
			}
			TimeLabelSetting(remainingTime);
		}
		if (remainingTime == 0)
		{
			mEnterState = true;
		}
		else if (!IsInvoking("RefreshTime"))
		{
			Invoke("RefreshTime", 1f);
		}
	}

	private void RefreshTime()
	{
		// Each tick reads elapsed from storage, adds one and writes it back, so the stored count
		// advances even without a clock. An empty value counts as 0.
		string elapsedText = csPlayerSecure.GetInstance().GetString(mIngTimeKey);
		elapsedText = elapsedText.Replace("Time_", string.Empty);
		if (elapsedText == string.Empty)
		{
			elapsedText = "0";
		}
		int elapsedTime = int.Parse(elapsedText);
		elapsedTime++;
		csPlayerSecure.GetInstance().SetString(mIngTimeKey, "Time_" + elapsedTime);
		int remainingTime = mEndTime - elapsedTime;
		if (remainingTime < 0)
		{
			remainingTime = 0;
		}
		TimeLabelSetting(remainingTime);
		if (remainingTime == 0)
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
		// Hours are printed as "0" followed by the hour count. For example, 5400 gives 1 hour, 30
		// minutes and 0 seconds, shown as 01:30:00. The length checks pad single digits with a
		// leading zero.
		if (_time >= 3600)
		{
			int hours = _time / 3600;
			_time -= 3600 * hours;
			int minutes = _time / 60;
			int seconds = _time % 60;
			string minutesText = string.Format("{0:D2}", minutes.ToString());
			string secondsText = string.Format("{0:D2}", seconds.ToString());
			if (minutesText.Length == 1)
			{
				minutesText = "0" + minutesText;
			}
			if (secondsText.Length == 1)
			{
				secondsText = "0" + secondsText;
			}
			mTimeLabel.text = "0" + hours + ":" + minutesText + ":" + secondsText;
		}
		else
		{
			// Under an hour the hour field is fixed at 00; for example, 125 seconds shows as
			// 00:02:05.
			int minutes = _time / 60;
			int seconds = _time % 60;
			string minutesText = string.Format("{0:D2}", minutes.ToString());
			string secondsText = string.Format("{0:D2}", seconds.ToString());
			if (minutesText.Length == 1)
			{
				minutesText = "0" + minutesText;
			}
			if (secondsText.Length == 1)
			{
				secondsText = "0" + secondsText;
			}
			mTimeLabel.text = "00:" + minutesText + ":" + secondsText;
		}
	}

	public void ButtonActionEnter()
	{
		if (mEnterState)
		{
			// A successful free entry stores the current time, or 0 without a clock, as the new
			// start and resets elapsed to 0. This restarts the full cooldown before the popup
			// closes.
			bool entered = mEnemyCreateController.EnterDavilBattle(mStage, mMapNumber);
			if (entered)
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
		// Reached when the confirmation popup built in ButtonActionGemEnter reports "GemEnterYes".
		// Gems are taken only after EnterDavilBattle succeeds, and the cooldown keys are not
		// changed.
		if (_tag == "GemEnterYes" && csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			bool entered = mEnemyCreateController.EnterDavilBattle(mStage, mMapNumber);
			if (entered)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mGemPrice);
				mEnemyCreateController.mMainController.RefreshCharge();
				ButtonActionClose();
			}
		}
	}

	public void ButtonActionGemEnter()
	{
		if (!csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			return;
		}
		// Gem entry is refused while the enemy controller's map number is 11 or 12.
		if (mEnemyCreateController.mMapNumber == 12 || mEnemyCreateController.mMapNumber == 11)
		{
			mEnemyCreateController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_259"));
			return;
		}
		int gemPrice = int.Parse(mGemPrice);
		int gemCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
		// The confirmation popup goes into the first empty one of the popup controller's three
		// slots. If all three are taken, it is still shown but is not recorded in any slot.
		if (gemCount >= gemPrice)
		{
			GameObject confirmPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
			confirmPopup.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
			confirmPopup.transform.position = Vector3.zero;
			confirmPopup.transform.localScale = new Vector3(1f, 1f, 1f);
			confirmPopup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemEnterYes", "GemEnterNo");
			if (mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 == null)
			{
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = confirmPopup.GetComponent<csSlotBuyPopup>();
			}
			else if (mEnemyCreateController.mMainController.mPopupController.mPopupBase_2 == null)
			{
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_2 = confirmPopup.GetComponent<csSlotBuyPopup>();
			}
			else if (mEnemyCreateController.mMainController.mPopupController.mPopupBase_3 == null)
			{
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_3 = confirmPopup.GetComponent<csSlotBuyPopup>();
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
		// Uses the local reachability check below, not the timer utility's network check used for
		// gem entry.
		if (CheckNetwork())
		{
			string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
			// With no stored nickname, a non-empty cloud key opens the nickname panel instead of
			// the rank panel. An empty cloud key opens the rank panel directly.
			if (nickName == string.Empty)
			{
				string uniqueKeyCloud = csStringUtill.GetUniqueKeyCloud();
				if (uniqueKeyCloud != string.Empty)
				{
					GameObject nickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
					nickNamePanel.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
					nickNamePanel.transform.localScale = new Vector3(1f, 1f, 1f);
					nickNamePanel.transform.localPosition = Vector3.zero;
					nickNamePanel.GetComponent<csNickNameCreateController>().mMainController = mEnemyCreateController.mMainController;
					nickNamePanel.GetComponent<csNickNameCreateController>().mPopupSate = true;
					return;
				}
				GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
				rankPanel.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				rankPanel.transform.localScale = new Vector3(1f, 1f, 1f);
				rankPanel.transform.localPosition = Vector3.zero;
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = rankPanel.GetComponent<csRankPopupController>();
				// Map number 7 requests the "M" ranking, and any other map requests the "C"
				// ranking.
				if (mMapNumber == 7)
				{
					rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
				else
				{
					rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("C");
				}
			}
			else if (nickName == "-" || nickName == "NoName")
			{
				// The stored names "-" and "NoName" also send the player to nickname creation
				// before any rank is shown.
				GameObject nickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
				nickNamePanel.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				nickNamePanel.transform.localScale = new Vector3(1f, 1f, 1f);
				nickNamePanel.transform.localPosition = Vector3.zero;
				nickNamePanel.GetComponent<csNickNameCreateController>().mMainController = mEnemyCreateController.mMainController;
				nickNamePanel.GetComponent<csNickNameCreateController>().mPopupSate = true;
			}
			else
			{
				GameObject rankPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
				rankPanel.transform.parent = mEnemyCreateController.mMainController.mAnchor_Center;
				rankPanel.transform.localScale = new Vector3(1f, 1f, 1f);
				rankPanel.transform.localPosition = Vector3.zero;
				mEnemyCreateController.mMainController.mPopupController.mPopupBase_1 = rankPanel.GetComponent<csRankPopupController>();
				if (mMapNumber == 7)
				{
					rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("M");
				}
				else
				{
					rankPanel.GetComponent<csRankPopupController>().ShowRankPopup("C");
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
		// Carrier data and local network reachability both count as online; any other state
		// returns false.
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
