/*
 * Shows short-lived info pop-ups. The physical and magic buttons show one object, hide the other
 * and cancel its pending hide, then schedule their own hide after one second. The speed-up and
 * auto-box buttons show a label with the remaining time as hours:minutes, which hides after one
 * second. Remaining time is a stored total minus a stored elapsed count, both saved with a "Time_"
 * prefix.
 */
using System;
using UnityEngine;
using System.Text;

public class csResistLabel : MonoBehaviour {

	public GameObject mPhysicalObj;
	public GameObject mMagicObj;

	public UILabel mSpeedUpLabel;
	public UILabel mAutoBoxOpenLabel;

	public void ButtonActionPhysical(){
		mPhysicalObj.SetActive(true);
		mMagicObj.SetActive(false);

		if(IsInvoking("MagicDisable")){
			CancelInvoke("MagicDisable");
		}

		// Because of the IsInvoking check, repeated taps do not restart the timer. The object
		// hides one second after the first tap of a run.
		if(!IsInvoking("PhysicalDisable")){
			Invoke("PhysicalDisable", 1.0f);
		}
	}

	public void ButtonActionMagic(){
		mPhysicalObj.SetActive(false);
		mMagicObj.SetActive(true);

		if(IsInvoking("PhysicalDisable")){
			CancelInvoke("PhysicalDisable");
		}

		if(!IsInvoking("MagicDisable")){
			Invoke("MagicDisable", 1.0f);
		}
	}


	void PhysicalDisable(){
		mPhysicalObj.SetActive(false);
	}

	void MagicDisable(){
		mMagicObj.SetActive(false);
	}

	public void ButtonActionSpeedUpTime(){
		mSpeedUpLabel.gameObject.SetActive(true);

		string tempStateAlways = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");
		// When the always-on state is "Y", no countdown applies and 00:00 is shown.
		if(tempStateAlways != "Y"){
			string tempTimeIng = csPlayerSecure.GetInstance().GetString("HeroSpeedUpIngTime");
			tempTimeIng = tempTimeIng.Replace("Time_",string.Empty);
			if(tempTimeIng == string.Empty){
				tempTimeIng = "0";
			}
			int tempTimeIngValue = int.Parse(tempTimeIng);
			
			string tempTime = csPlayerSecure.GetInstance ().GetString ("HeroSpeedUpTime");
			tempTime = tempTime.Replace ("Time_", string.Empty);
			int tempTimeValue = int.Parse (tempTime);
			
			int tempLeftTime = tempTimeValue - tempTimeIngValue;
			
			if(tempLeftTime > 0){
				// Over an hour, hours and minutes are shown. For example, 5430 seconds gives 1
				// hour with 1830 left, which is 30 minutes, so the label reads "01:30".
				if(tempLeftTime > 3600){
					int tempHour = (int)(tempLeftTime / 3600);
					
					tempLeftTime = tempLeftTime - (3600 * tempHour);
					int tempMin = (int)(tempLeftTime / 60);
					
					string tempHourText = tempHour.ToString();
					string tempMinText = string.Format("{0:D2}", tempMin.ToString());
					// The Length checks add the leading zero for single digits.
					if(tempMinText.Length == 1){
						tempMinText = "0" + tempMinText;
					}
					if(tempHourText.Length == 1){
						tempHourText = "0" + tempHourText;
					}
					
					mSpeedUpLabel.text = tempHourText + ":" + tempMinText;
				}else if(tempLeftTime <= 3600){
					int tempMin = (int)(tempLeftTime / 60);
					
					string tempMinText = string.Format("{0:D2}", tempMin.ToString());
					if(tempMinText.Length == 1){
						// Under an hour, a zero minute count becomes 01, so any time under 60
						// seconds reads 00:01.
						if(tempMinText == "0"){
							tempMinText = "1";
						}
						
						tempMinText = "0" + tempMinText;
					}
					mSpeedUpLabel.text = "00:" + tempMinText;
				}
			}else{
				mSpeedUpLabel.text = "00:00";
			}
		}else{
			mSpeedUpLabel.text = "00:00";
		}

		if(!IsInvoking("SpeedUpTimeDisable")){
			Invoke ("SpeedUpTimeDisable", 1.0f);
		}
	}

	void SpeedUpTimeDisable(){
		mSpeedUpLabel.gameObject.SetActive(false);
	}



	public void ButtonActionAutoBoxTime(){
		mAutoBoxOpenLabel.gameObject.SetActive(true);

		string tempTimeIng = csPlayerSecure.GetInstance().GetString("AutoBoxOpenIngTime");
		tempTimeIng = tempTimeIng.Replace("Time_",string.Empty);
		if(tempTimeIng == string.Empty){
			tempTimeIng = "0";
		}
		int tempTimeIngValue = int.Parse(tempTimeIng);

		// The auto box uses a fixed 24-hour total of 86400 seconds. For example, 3000 elapsed
		// leaves 83400, which is 23 hours with 600 left, so the label reads "23:10".
		int tempTime = (3600*24);

		int tempLeftTime = tempTime - tempTimeIngValue;

		if(tempLeftTime > 0){
			if(tempLeftTime > 3600){
				int tempHour = (int)(tempLeftTime / 3600);
				
				tempLeftTime = tempLeftTime - (3600 * tempHour);
				int tempMin = (int)(tempLeftTime / 60);
				
				string tempHourText = tempHour.ToString();
				string tempMinText = string.Format("{0:D2}", tempMin.ToString());
				if(tempMinText.Length == 1){
					tempMinText = "0" + tempMinText;
				}
				if(tempHourText.Length == 1){
					tempHourText = "0" + tempHourText;
				}
				
				mAutoBoxOpenLabel.text = tempHourText + ":" + tempMinText;
			}else if(tempLeftTime <= 3600){
				int tempMin = (int)(tempLeftTime / 60);
				
				string tempMinText = string.Format("{0:D2}", tempMin.ToString());
				if(tempMinText.Length == 1){
					if(tempMinText == "0"){
						tempMinText = "1";
					}
					
					tempMinText = "0" + tempMinText;
				}
				mAutoBoxOpenLabel.text = "00:" + tempMinText;
			}
		}else{
			mAutoBoxOpenLabel.text = "00:00";
		}
		
		
		if(!IsInvoking("AutoBoxTimeDisable")){
			Invoke ("AutoBoxTimeDisable", 1.0f);
		}
	}

	void AutoBoxTimeDisable(){
		mAutoBoxOpenLabel.gameObject.SetActive(false);
	}

}
