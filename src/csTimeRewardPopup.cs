/*
 * When shown, it turns the stored quit reward into a local gem mail, sets the reward flag to N,
 * and saves the current timer value as the quit time. Closing the popup opens the nickname popup
 * when a cloud key exists but no real nickname is stored. Otherwise it opens the rank reward popup
 * if RankEndState is Y. It then destroys itself.
 */
using UnityEngine;
using System;

public class csTimeRewardPopup : MonoBehaviour {

	public csMainGameController mMainController;
	public UILabel mGemCountLabel;
	public UILabel mTimeLabel;

	// Use this for initialization
	void Start () {
	
		string rewardGemCount = csPlayerSecure.GetInstance ().GetString ("QuitRewardCount");
		
		// The stored value has the form Count_N. For example, Count_5 gives 5 gems, and the time
		// text shows 5 * 2 = 10. A value without a number after the prefix makes int.Parse throw.
		rewardGemCount = rewardGemCount.Replace("Count_" , string.Empty);
		
		int rewardGem = int.Parse (rewardGemCount);
		
		mGemCountLabel.text = rewardGemCount;
		
		string time = ( rewardGem * 2 ).ToString(); 
		
		string str2 = LO.UILabelString("Text_1_601");
		str2 = str2.Replace("[VALUE]", time.ToString());
		
		mTimeLabel.text = str2;

		string mailTitle = LO.UILabelString ("Text_1_600");
		
		csSolrofenMailController.AddLocalMail (mailTitle, mailTitle, "Gem", "1", rewardGemCount);
		
		csPlayerSecure.GetInstance ().SetString ("QuitRewardState", "N");
		
		int currentTime = csTimerCheckedUtill.GetInstance().GetTime();

		// Saved with the Time_ prefix, the same form the tutorial uses for its stored timer
		// values.
		csPlayerSecure.GetInstance().SetString("QuitServerTime" , "Time_" + currentTime );
	}

	public void ButtonActionClose(){

		string key = csStringUtill.GetUniqueKeyCloud ();
		if (key != string.Empty) {
		
			string player_name = csPlayerSecure.GetInstance().GetString("UserNickName");
			
			// An empty name, "-" and "NoName" all count as no nickname. "-" is what the nickname
			// popup stores when no cloud key exists.
			if(player_name == string.Empty || player_name == "-" || player_name== "NoName"){
				
				// The nickname controller resets this flag on close unless its own mPopupSate is
				// set.
				mMainController.mPopupState = true;
				GameObject mWorldNickIdPanel =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/NickName_Panel", string.Empty);
				mWorldNickIdPanel.transform.parent = mMainController.mAnchor_Center;
				mWorldNickIdPanel.transform.localScale = new Vector3( 1 , 1 , 1 );
				mWorldNickIdPanel.transform.localPosition = Vector3.zero;
				
				mWorldNickIdPanel.GetComponent<csNickNameCreateController>().mMainController = mMainController;
			} else {
			
				string rankEndState = csPlayerSecure.GetInstance().GetString("RankEndState");
				
				if( rankEndState == "Y" ){

					mMainController.mPopupState = true;
				
					GameObject mPopup =  csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("ui/RankRewardPanel", string.Empty);
					mPopup.transform.parent = mMainController.mAnchor_Center;
					mPopup.transform.localScale = new Vector3( 1 , 1 , 1 );
					mPopup.transform.localPosition = Vector3.zero;
					
					mPopup.GetComponent<csRankRewardController>().mMainController = mMainController;

					mPopup.GetComponent<csRankRewardController>().ShowRankReward();
				}
			}
			
		}

		Destroy( gameObject );
	}


}
