/*
 * Shows a gem-spending event. Each time the panel is enabled, it posts the player's cloud key to
 * the event server and reads a status, a hero key and the total gems used from the JSON reply.
 * Refrehs then sets three milestone checks, a count label and a progress bar against a 6000 goal,
 * and shows the hero icon in three sprites. Closing picks the next popup from the stored
 * package-bought flag, then destroys this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class csGemUseEventController : MonoBehaviour {

	public csMainGameController mMainController;

	public UISlider mProgressBar;

	public UISprite mCheck_1;
	public UISprite mCheck_2;
	public UISprite mCheck_3;

	public UISprite mHero_1;
	public UISprite mHero_2;
	public UISprite mHero_3;

	public UILabel mCountLabel;

	private int mUseCount;
	private string mHeroKey = string.Empty;

	void OnEnable(){
		EventGemUse();
	}

	public void EventGemUse(){
		StartCoroutine(EventGemUseServer());
	}

	public IEnumerator EventGemUseServer(){
		WWWForm form = new WWWForm();
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		WWW www = new WWW("http://api.game.example:8888/event/gemResult", form);
		
		yield return www;
		
		// An empty reply skips parsing and the refresh, so the panel keeps whatever it showed
		// before.
		if(www.text != string.Empty){
			Valvivel.JSON.JSONObject JsonTemp = new Valvivel.JSON.JSONObject(www.text);
			
			// ToString on a JSON field keeps its quotes, so they are stripped before comparing.
			// "1" carries data, and "-1" resets to no hero and zero gems. Any other status leaves
			// both fields as they were but still refreshes.
			string Status = JsonTemp.GetField("status").ToString().Replace("\"",string.Empty);
			
			if(Status == "1"){
				mHeroKey = JsonTemp.GetField("result").GetField("RESULT_HERO").ToString().Replace("\"",string.Empty);

				string StrCount = JsonTemp.GetField("result").GetField("TOTAL_USE_GEM").ToString().Replace("\"",string.Empty);
				mUseCount = int.Parse(StrCount);

			}else if(Status == "-1"){
				mHeroKey = string.Empty;
				mUseCount = 0;

			}

			Refrehs();
		}
	}

	void Refrehs(){
		// The thresholds are 800, 3000 and 6000. These branches only switch checks on, so a check
		// set earlier stays on.
		if(mUseCount >= 800){
			mCheck_1.spriteName = "Ui_check_On";
		}
		if(mUseCount >= 3000){
			mCheck_2.spriteName = "Ui_check_On";
		}
		if(mUseCount >= 6000){
			mCheck_3.spriteName = "Ui_check_On";
		}
			
		mCountLabel.text = mUseCount.ToString() + "/6000";
		
		// The bar fill comes from float division. For example, 1500 gems gives 0.25, and totals
		// above 6000 give more than 1.
		mProgressBar.value = (float)mUseCount / (float)6000;
		
		if(mHeroKey != string.Empty){
			mHero_1.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroKey,"Icon");
			mHero_2.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroKey,"Icon");
			mHero_3.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero",mHeroKey,"Icon");
		}

	}

	public void ButtonActionClose(){
		NextEventPopup();
		Destroy(gameObject);
	}

	void NextEventPopup(){

		// When the flag is not "Y", the hero event popup comes next. When it is "Y", the package
		// panel is opened and wired to the main controller instead.
		string tempEventBuy = csPlayerSecure.GetInstance().GetString("EVENT_XMAS2016_BUY");
		if(tempEventBuy != "Y"){
			GameObject tempPopupPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel",string.Empty);
			tempPopupPanel.transform.parent = mMainController.mAnchor_Center;
			tempPopupPanel.transform.localPosition = Vector3.zero;
			tempPopupPanel.transform.localScale = new Vector3(1f,1f,1f);
			mMainController.mPopupController.mEventPopupController = tempPopupPanel.GetComponent<csHeroEventPopupController>();
			mMainController.mPopupController.mEventPopupController.mMainController = mMainController;
		}else if(tempEventBuy == "Y"){
			GameObject tempPopupPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChristmasPackagePanel",string.Empty);
			tempPopupPanel.transform.parent = mMainController.mAnchor_Center;
			tempPopupPanel.transform.localPosition = Vector3.zero;
			tempPopupPanel.transform.localScale = new Vector3(1f,1f,1f);
			mMainController.mPopupController.mChristmasEventPopupControll = tempPopupPanel.GetComponent<csChristmasEventPopupController>();
			mMainController.mPopupController.mChristmasEventPopupControll.mMainController = mMainController;
		}
	}	

}
