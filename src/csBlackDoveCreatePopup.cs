/*
 * Popup for creating a black dove: OnEnable works out the remaining time from the timer utility's
 * start and end times and starts a once-per-second countdown, and RefreshPrice fills in gem and
 * honor prices and salary figures from stored item counts. The gem and honor buttons pay the
 * price, record the payment type and call SettingBlackDove, which resets the stored dove times,
 * marks creation, tells the main controller and closes the popup.
 */
using UnityEngine;

public class csBlackDoveCreatePopup : MonoBehaviour {
	
	public csMainGameController mMainController;
	
	public UILabel mTimeLabel;
	public UILabel mGemLabel;
	public UILabel mHonorLabel;
	public UILabel mYearLabel;
	public UILabel mOneDayLabel;
	public UIButton mHonorButton;
	public GameObject mUseHonorObj;
	public GameObject mUnuseHonorObj;
	
	private int mIngTime;
	private int mEndTime;
	
	void OnEnable()
	{
		int tNow = csTimerCheckedUtill.GetInstance().GetTime();
		int tStart = csTimerCheckedUtill.GetInstance().GetDoveStartTime();
		
		mEndTime = csTimerCheckedUtill.GetInstance().GetDoveEndTime();
		
		// mIngTime is elapsed seconds since the dove start; TimeInvoke raises it by one each
		// second instead of re-reading the clock.
		mIngTime = tNow - tStart;
		
		TimeSetting(mIngTime, mEndTime);
		
		RefreshPrice();
	}

	private void RefreshPrice()
	{
		string tYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
		int tYearSalaryInt = int.Parse(tYearSalary);

		int tCurrentGem = tYearSalaryInt / 5000000;
		// Gem price grows by 5 per full 5,000,000 of YearSalary: 12,000,000 gives 12,000,000 /
		// 5,000,000 = 2, so 5 + 2 * 5 = 15. ButtonActionGem repeats this formula.
		int tPrice = 5 + tCurrentGem * 5;

		mGemLabel.text = tPrice.ToString();

		int tHonorCount = int .Parse(csCashItemInfoManager.GetInstance().GetItemCount("BlackDoveCreateHonorCount"));
		// Honor price grows with each honor purchase: a BlackDoveCreateHonorCount of 3 gives 100 +
		// 3 * 50 = 250.
		tPrice = 100 + tHonorCount * 50;

		mHonorLabel.text = tPrice.ToString();

		// Hiding mUseHonorObj here disables ButtonActionHonor, which checks that object's
		// activeSelf.
		if(tYearSalaryInt >= 500000000)
		{
			mHonorButton.normalSprite = "Ui_Button_Popup_01";
			
			mUseHonorObj.SetActive(false);
			mUnuseHonorObj.SetActive(true);
		}

		float tYearSalaryFloat = tYearSalaryInt;
		// Salary is shown in units of 10,000, rounded up: 123,456 * 0.0001 = 12.3456, shown as 13.
		tYearSalaryFloat = Mathf.Ceil(tYearSalaryFloat * 0.0001f);
		tYearSalaryInt = (int)tYearSalaryFloat;
		int tOneDayBlackDove = int.Parse(tYearSalary) / 365;

		// The per-day figure is YearSalary / 365 capped at 1,500,000; 365,000,000 gives 1,000,000.
		if(tOneDayBlackDove > 1500000)
			tOneDayBlackDove = 1500000;

		mYearLabel.text = tYearSalaryInt.ToString() + " " + LO.UILabelString("Text_1_199") + " G";
		mOneDayLabel.text = tOneDayBlackDove.ToString();
	}

	private void TimeInvoke()
	{
		mIngTime++;
		
		TimeSetting(mIngTime, mEndTime);
	}
	
	private void TimeSetting(int _ing, int _end)
	{
		// Remaining seconds; 3725 splits into 1 hour and 125 s, then 2 min 5 s, showing
		// "01:02:05". Under an hour the hours show as "00".
		int tResult = _end - _ing;
		
		if(tResult > 0)
		{
			if(tResult >= 3600)
			{
				int Hour = tResult / 3600;
				
				tResult -= 3600 * Hour;
				
				int Minute = tResult / 60;
				int Second = tResult % 60;
				
				string tMinute = string.Format("{0:D2}", Minute.ToString());
				string tSecond = string.Format("{0:D2}", Second.ToString());
				
				// Single-digit parts get their leading zero from these length checks.
				if(tMinute.Length == 1)
					tMinute = "0" + tMinute;
				
				if(tSecond.Length == 1)
					tSecond = "0" + tSecond;
				
				string tHour = Hour.ToString();
				
				if(tHour.Length == 1)
					tHour = "0" + tHour;
				
				mTimeLabel.text = tHour +":"+ tMinute +":"+ tSecond;
			}
			else
			{
				int Minute = tResult / 60;
				int Second = tResult % 60;
				
				string tMinute = string.Format("{0:D2}", Minute.ToString());
				string tSecond = string.Format("{0:D2}", Second.ToString());
				
				if(tMinute.Length == 1)
					tMinute = "0" + tMinute;
				
				if(tSecond.Length == 1)
					tSecond = "0" + tSecond;
				
				mTimeLabel.text = "00:" + tMinute +":"+ tSecond;
			}

			// Each tick reschedules itself, so the countdown runs until the remaining time reaches
			// 0 and then stops on "00:00:00".
			base.Invoke("TimeInvoke", 1.0f);
		}
		else
		{
			mTimeLabel.text = "00:00:00";
		}
	}
	
	public void ButtonActionClose()
	{
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}
	
	public void ButtonActionGem()
	{
		if(csTimerCheckedUtill.GetInstance().CheckNetwork())
		{
			string tYearSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
			int tYearSalaryInt = int.Parse(tYearSalary);
			
			int tCurrentGem = tYearSalaryInt / 5000000;
			int tPrice = 5 + tCurrentGem * 5;
			
			
			int tCheck1 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			
			// With too few gems nothing happens and the popup stays open.
			if(tCheck1 >= tPrice)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", tPrice.ToString());
				csPlayerSecure.GetInstance().SetString("BlackDoveCreateType", "Gem");
				mMainController.RefreshCharge();
				
				SettingBlackDove();
			}
		}
	}
	
	public void ButtonActionHonor()
	{
		if(mUseHonorObj.activeSelf)
		{
			int tHonorCount = int .Parse(csCashItemInfoManager.GetInstance().GetItemCount("BlackDoveCreateHonorCount"));
			
			int tPrice = 100 + tHonorCount * 50;
			
			int tCheck1 = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor"));
			
			if(tCheck1 >= tPrice)
			{
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentHonor", tPrice.ToString());
				csCashItemInfoManager.GetInstance().AddItemCount("BlackDoveCreateHonorCount", "1");
				csPlayerSecure.GetInstance().SetString("BlackDoveCreateType", "Honor");
				mMainController.RefreshCharge();
				
				SettingBlackDove();
			}
		}
	}

	private void SettingBlackDove()
	{
		csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_0");
		csTimerCheckedUtill.GetInstance().mDoveCreateTime = 0;
		csTimerCheckedUtill.GetInstance().mDoveStartTime = 0;
		csPlayerSecure.GetInstance().SetString("BlackDoveCreateState", "Y");
		mMainController.BlackDoveCreate();
		
		// Destroy takes effect after the current frame, so RefreshPrice still runs on the labels
		// afterwards.
		ButtonActionClose();
		
		RefreshPrice();
	}
}
