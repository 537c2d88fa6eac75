using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Game time in seconds since 1970 (the device clock: the game names no time server), the
/// network check, and the black dove timer, which counts down once a second and sends the dove
/// to the battle screen when it runs out. Lives across scene loads.
/// </summary>
public class csTimerCheckedUtill : MonoBehaviour
{
	private static csTimerCheckedUtill _instance = null;

	// Wait from one black dove to the next, in seconds.
	private const int DOVE_WAIT_TIME = 3600;

	public csMainGameController mMainController;
	public bool mUpdate;
	// 1 while the dove timer runs, 0 while it is stopped.
	public int mDoveCreateTime;
	public int mDoveStartTime;

	// The battle screen that last got the server time.
	private csMainGameController mTimeSentController;

	public static csTimerCheckedUtill GetInstance()
	{
		if (_instance == null)
		{
			GameObject _go = new GameObject("TimerCheckedUtill");
			_go.AddComponent<csTimerCheckedUtill>();
			_instance = _go.GetComponent<csTimerCheckedUtill>();
		}
		return _instance;
	}

	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
		mDoveCreateTime = ReadTime("DoevCreateTime");
		mDoveStartTime = ReadTime("DoveStartServerTime");
		GetServerTime();
		InvokeRepeating("TimeCheck", 1.0f, 1.0f);
	}

	public int GetTime()
	{
		TimeSpan _span = DateTime.Now.ToLocalTime() - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		return (int)_span.TotalSeconds;
	}

	/// <summary>
	/// Takes the current time as the server time: stores today's date (yyyy-MM-dd) and lets the
	/// battle screen bring its heroes' death timers up to it.
	/// </summary>
	public void GetServerTime()
	{
		csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_SERVER_TIME", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		mUpdate = true;
		if (mMainController != null)
		{
			mTimeSentController = mMainController;
			mMainController.HeroDieTimeSetting();
		}
	}

	public bool CheckNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public int GetDoveStartTime()
	{
		return mDoveStartTime;
	}

	public int GetDoveEndTime()
	{
		return DOVE_WAIT_TIME;
	}

	/// <summary>
	/// Once a second: a battle screen that has not had the server time yet gets it (as a fetch
	/// started at its Awake would answer), then the dove timer runs.
	/// </summary>
	private void TimeCheck()
	{
		if (mMainController != null && mMainController != mTimeSentController)
		{
			GetServerTime();
		}
		DoveTimeCheck();
	}

	/// <summary>
	/// Shows the time left on the battle screen; at zero stops the timer and
	/// creates the black dove (on the main battle screen only; elsewhere the dove waits, as
	/// BlackDoveCreateState, for the next one). After the tutorial, with no dove waiting, a
	/// stopped timer starts again from now.
	/// </summary>
	private void DoveTimeCheck()
	{
		if (mDoveCreateTime == 0)
		{
			if (csPlayerSecure.GetInstance().GetString("TutorialSate") != "Y" || csPlayerSecure.GetInstance().GetString("BlackDoveCreateState") == "Y")
			{
				return;
			}
			mDoveCreateTime = 1;
			mDoveStartTime = GetTime();
			csPlayerSecure.GetInstance().SetString("DoevCreateTime", "Time_1");
			csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_" + mDoveStartTime);
		}
		int _left = GetDoveEndTime() - (GetTime() - GetDoveStartTime());
		if (mMainController != null)
		{
			mMainController.SettingDoveTime(_left);
		}
		if (_left <= 0 && mMainController != null && !mMainController.mPvpState && !mMainController.mIsDragon)
		{
			mDoveCreateTime = 0;
			mDoveStartTime = 0;
			csPlayerSecure.GetInstance().SetString("DoevCreateTime", "Time_0");
			csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_0");
			csPlayerSecure.GetInstance().SetString("BlackDoveCreateState", "Y");
			mMainController.BlackDoveCreate();
		}
	}

	private int ReadTime(string _key)
	{
		string _value = csPlayerSecure.GetInstance().GetString(_key).Replace("Time_", string.Empty);
		int _time;
		if (int.TryParse(_value, out _time))
		{
			return _time;
		}
		return 0;
	}
}
