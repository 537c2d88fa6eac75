/*
 * Runs a new-player reward card. Each time the card is enabled it stamps the claims already made,
 * and if the stored claim flag is not "Y" it mails the reward for the current count and records
 * the claim. The first close then plays the stamp animation for that claim. Once Listener receives
 * "CheckEnd", the next close picks a follow-up popup from stored flags and destroys this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class csNewPlayerRewardController : csPopupBase {
	public List<GameObject> mStampList = new List<GameObject>();

	/// <summary>
	/// The number of rewards already claimed, stored as "Count_&lt;n&gt;". It is also the index of
	/// the stamp for the current claim.
	/// </summary>
	int mGetCount = 0;

	/// <summary>
	/// Close-button state: "Getting" after a claim until "CheckEnd" arrives, then "Exit" once the
	/// popup may close.
	/// </summary>
	string mGetState = string.Empty;

	/// <summary>
	/// Hero numbers 59 through 84, filled in OnEnable; the count-3 reward picks one of them at
	/// random.
	/// </summary>
	List<int> mRandomSSList = new List<int>();

	void OnEnable() {
		for(int i = 59; i < 85; i++) {
			mRandomSSList.Add(i);
		}

		string tCountText = csPlayerSecure.GetInstance().GetString("NewPlayerGetCount");
		// Strips the "Count_" prefix and treats an empty value as 0. For example, "Count_3" gives
		// 3 and turns on stamps 0 to 2.
		tCountText = tCountText.Replace("Count_",string.Empty);
		
		if(tCountText == string.Empty) {
			tCountText = "0";
		}
		
		mGetCount = int.Parse(tCountText);
		
		for(int i = 0; i < mGetCount; i++) {
			mStampList[i].SetActive(true);
		}
		
		// A claim happens only when NewPlayerGetState is not "Y". GetItem sets it to "Y", so
		// reopening the card after a claim does not mail again.
		string tStateText = csPlayerSecure.GetInstance().GetString("NewPlayerGetState");

		if(tStateText != "Y") {
			mGetState = "Ready";

			GetItem ();
		}
		else {
			mGetState = "Exit";
		}
	}

	/// <summary>
	/// Mails the reward for the current count, then stores the incremented count and the claimed
	/// flag and saves. Count 6 also sets NewPlayerState to "N". Counts above 6 mail nothing but
	/// still advance the stored count.
	/// </summary>
	void GetItem() {
		if(mGetCount == 0) {
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"Gold","C","150000");
		}
		else if(mGetCount == 1) {
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"Hero","Hero_47","1");
		}
		else if(mGetCount == 2) {
			string tItemType = "Item_Type_";

			// The integer Random.Range excludes its top value, so tType starts between 3 and 38. A
			// 3 stays 3, 4 to 29 are tripled (10 gives 30), and 30 to 38 add 52 (31 gives 83).
			// Then 87 becomes 86, and 25, 26 or 27 become 24, so a 9 ends as 24.
			int tType = Random.Range(3, 39);

			if(tType > 3) {
				if(tType >= 30) {
					tType = tType + 52;
				}
				else {
					tType = tType + tType * 2;
				}
			}

			if(tType == 87) {
				tType = 86;
			}
			else if(tType == 25 || tType == 26 || tType == 27) {
				tType = 24;
			}

			string tIndex = tType.ToString();

			if(tIndex.Length == 1) {
				tIndex = "0" + tIndex;
			}

			tItemType = tItemType + tIndex;
			
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"Item",tItemType,"1");
		}
		else if(mGetCount == 3) {
			// Picks one hero number from mRandomSSList, building a key such as Hero_59.
			int tRandom = Random.Range(0,mRandomSSList.Count);

			tRandom = mRandomSSList[tRandom];

			string tHeroKey = "Hero_" + tRandom.ToString();

			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"Hero",tHeroKey,"1");
		}
		else if(mGetCount == 4) {
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"Gem","C","100");
		}
		else if(mGetCount == 5) {
			string tItemType = "Item_Type_";
			
			// The item type runs from 91 to 102 because the top is excluded, so the zero padding
			// never applies here.
			int tType = Random.Range(91, 103);

			string tIndex = tType.ToString();
			
			if(tIndex.Length == 1) {
				tIndex = "0" + tIndex;
			}
			
			tItemType = tItemType + tIndex;
			
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"Item",tItemType,"1");
		}
		else if(mGetCount == 6) {
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"),LO.UILabelString("Text_1_660"),"RainBow","C","60");

			csPlayerSecure.GetInstance().SetString("NewPlayerState","N");
		}
		
		csPlayerSecure.GetInstance().SetString("NewPlayerGetCount","Count_" + (mGetCount + 1).ToString());
		csPlayerSecure.GetInstance().SetString("NewPlayerGetState","Y");
		csDataReadWriteManager.GetInstance().SaveData(true,false,false,false);
		
		mGetState = "Getting";
	}

	/// <summary>
	/// A "CheckEnd" tag moves the popup to Exit, so the next close press leaves instead of
	/// replaying the stamp.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null) {
		if(_tag == "CheckEnd") {
			mGetState = "Exit";
		}
	}

	public override void ButtonActionClose() {
		// While in Getting, a close press only shows and triggers the stamp for the new claim, and
		// the popup stays open.
		if(mGetState == "Getting") {
			mStampList[mGetCount].SetActive(true);
			mStampList[mGetCount].GetComponent<Animator>().SetTrigger("Check");
		}
		else if(mGetState == "Exit") {
			// Exit chains to the next popup from stored flags. The one-day reward opens if its
			// flag is not "Y". Otherwise the time reward opens if QuitRewardState is "Y".
			// Otherwise, when a cloud key exists, an empty, "-" or "NoName" nickname opens
			// nickname creation, and RankEndState "Y" opens the rank reward.
			string tState = csPlayerSecure.GetInstance().GetString("OneDayRewardState");
			
			if(tState != "Y") {
				mMainController.ShowOneDayReward();
				
				mMainController.mPopupState = false;
			}
			else {
				string tQuitState = csPlayerSecure.GetInstance().GetString("QuitRewardState");
				
				if(tQuitState == "Y") {
					GameObject pPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel");
					pPopupObj.transform.parent = mMainController.mAnchor_Center;
					pPopupObj.transform.position = Vector3.zero;
					pPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
					
					pPopupObj.GetComponent<csTimeRewardPopup>().mMainController = mMainController;
				}
				else {
					string oID =  csStringUtill.GetUniqueKeyCloud();
					
					if(oID != string.Empty) {
						string tName = csPlayerSecure.GetInstance().GetString("UserNickName");
						
						if(tName == string.Empty || tName == "-" || tName == "NoName") {
							// mPopupState is set true before the nickname and rank popups, and
							// false in the one-day and no-popup branches.
							mMainController.mPopupState = true;
							
							GameObject pPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
							pPopupObj.transform.parent = mMainController.mAnchor_Center;
							pPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
							pPopupObj.transform.localPosition = Vector3.zero;
							
							pPopupObj.GetComponent<csNickNameCreateController>().mMainController = mMainController;
						}
						else {
							string rankEnd = csPlayerSecure.GetInstance().GetString("RankEndState");
							
							if(rankEnd == "Y") {
								mMainController.mPopupState = true;
								
								GameObject pPopupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel");
								pPopupObj.transform.parent = mMainController.mAnchor_Center;
								pPopupObj.transform.localScale = new Vector3(1f, 1f, 1f);
								pPopupObj.transform.localPosition = Vector3.zero;
								
								pPopupObj.GetComponent<csRankRewardController>().mMainController = mMainController;
								pPopupObj.GetComponent<csRankRewardController>().ShowRankReward();
							}
							else {
								mMainController.mPopupState = false;
							}
						}
					}
					else {
						mMainController.mPopupState = false;
					}
				}
			}
			
			
			// The popup is destroyed only in Exit; in other states it stays open.
			GameObject.Destroy(gameObject);
		}
	
	}
}
