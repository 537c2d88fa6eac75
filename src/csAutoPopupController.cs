/*
 * Shows a panel of four auto toggles, each drawn as an ON object and an OFF object at the same
 * index, with its state stored as a "Y" flag in csPlayerSecure. On enable the stored flags decide
 * which object of each pair is visible. The button handlers write the flags back, call into
 * mMainController and flip the pair. For index 0 and index 1 they may first open a SlotExtendPanel
 * popup, whose yes-tag comes back through Listener: if an ad was ready it starts the ad, otherwise
 * it applies the effect at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class csAutoPopupController : csPopupBase
{
	/// <summary>
	/// Index i here, in mOffObjList and in mAutoStateKey describe the same toggle. The handlers
	/// index 0 to 3 directly, so both lists need at least four entries, in the key order set in
	/// OnEnable.
	/// </summary>
	public List<GameObject> mOnObjList = new List<GameObject>();
	public List<GameObject> mOffObjList = new List<GameObject>();
	/// <summary>
	/// Filled in OnEnable, so index 0 to 3 line up with the object lists.
	/// </summary>
	private List<string> mAutoStateKey = new List<string>();

	void OnEnable()
	{
		mAutoStateKey.Add("SkillAutoState");	// 0 스킬 ON OFF
		mAutoStateKey.Add("HeroSpeedUpState");	// 1 용사서폿 ON OFF
		mAutoStateKey.Add("GetGoldAutoState");	// 2 자동골드 ON OFF
		mAutoStateKey.Add("GetBoxAutoState");	// 3 자동상자 ON OFF
		// Runs after the keys are added, because RefreshList looks up mAutoStateKey[i].
		RefreshList();
	}

	private void RefreshList()
	{
		// The loop bound comes from mOnObjList only, so mOffObjList and mAutoStateKey must be at
		// least as long or indexing throws.
		for(int i = 0; i < mOnObjList.Count; i++)
		{
			string tempState = csPlayerSecure.GetInstance().GetString(mAutoStateKey[i]);
			// Only the exact string "Y" counts as on; any other stored value shows the OFF object.
			if(tempState == "Y")
			{
				mOnObjList[i].SetActive(true);
				mOffObjList[i].SetActive(false);
			}
			else
			{
				mOnObjList[i].SetActive(false);
				mOffObjList[i].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Receives the tags passed to SettingListener in ButtonAction_1_On and ButtonAction_2_On. The
	/// "No" tags match no branch and do nothing here.
	/// </summary>
	public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null )
	{
		if(_tag == "UnityAdsSpeddUpYes") // 광고 취소 버튼은 눌러도 동영상 보여줘야됨
		{
			// The reward name is stored under "UnityAddState" before ShowUnityAD is called, so it
			// is already set when the ad starts.
			csPlayerSecure.GetInstance().SetString("UnityAddState", "HeroSpeedUp");
			csSolrofenInAppManager.GetInstance().ShowUnityAD();
		}
		else if(_tag == "UnityAdsSpeddUpYes_NoHave") // 버튼 활성화 비 활성화때문에 별도 처리
		{
			// Same steps as the "HeroSpeedUpState_Always" branch of ButtonAction_2_On, so both
			// paths leave the same stored state.
			csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
			csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
			mMainController.RefreshHeroSpeedUp(true);
			// 이벤트 연결
			csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y"); // 서폿ON
			mOnObjList[1].SetActive(true);
			mOffObjList[1].SetActive(false);
		}

		if(_tag == "UnityAddSkillYes") // 광고 취소 버튼은 눌러도 동영상 보여줘야됨
		{
			csPlayerSecure.GetInstance().SetString("UnityAddState", "Skill");
			csSolrofenInAppManager.GetInstance().ShowUnityAD();
		}
		else if(_tag == "UnityAddSkillYes_NoHave") // 버튼 활성화 비 활성화때문에 별도 처리
		{
			// With no ad ready, the effect is applied at once and toggle 0 is shown as ON without
			// waiting for an ad.
			mMainController.AutoSkillUnityAdsOn();
			mOnObjList[0].SetActive(true);
			mOffObjList[0].SetActive(false);
		}
	}

	// 스킬 버튼 ON
	public void ButtonAction_1_On()
	{
		// This is a separate flag from "SkillAutoState". Only when it is "Y" does the button set
		// "SkillAutoState" directly; otherwise the popup path runs.
		string tempState = csPlayerSecure.GetInstance().GetString("SkillAutoUnityAds");
		if(tempState != "Y")
		{
			// 인앱팝업 띄우기
			int mapNum = 0;
			// mapNum stays 0 when there is no mEnemyCreateController, and 0 passes the map check
			// below, so the popup opens.
			if(mMainController.mEnemyCreateController != null)
			{
				mapNum = mMainController.mEnemyCreateController.mMapNumber;
			}
			if(mapNum != 7 && mapNum != 12) // 내성, 마계이벤트 제외
			{
				mMainController.mPopupState = true;
				GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
				popup.transform.parent = mMainController.mAnchor_Center;
				popup.transform.position = Vector3.zero;
				popup.transform.localScale = new Vector3(1f,1f,1f);
				// Registers the popup in the first empty slot of three. If all three are taken,
				// the popup is still shown but is not registered.
				if(mMainController.mPopupController.mPopupBase_1 == null)
				{
					mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
				}
				else if(mMainController.mPopupController.mPopupBase_2 == null)
				{
					mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
				}
				else if(mMainController.mPopupController.mPopupBase_3 == null)
				{
					mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
				}

				// Ad readiness picks the yes-tag: "UnityAddSkillYes" shows an ad, while
				// "UnityAddSkillYes_NoHave" makes Listener apply the effect directly.
				bool adsStat = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
				if(adsStat == true)
				{
					popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes", "UnityAddSkillNo", false);
				}
				else
				{
					popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_256"), "UnityAddSkillYes_NoHave", "UnityAddSkillNo", true);
				}
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"), 3f);
			}
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("SkillAutoState", "Y");
			mOnObjList[0].SetActive(true);
			mOffObjList[0].SetActive(false);
		}
	}
	// 스킬 버튼 OFF
	public void ButtonAction_1_Off()
	{
		// Turning off goes through mMainController; this method does not write "SkillAutoState"
		// itself.
		mMainController.ButtonActionSkillOff();
		mOnObjList[0].SetActive(false);
		mOffObjList[0].SetActive(true);
	}
	
	// 용사서폿 ON
	public void ButtonAction_2_On()
	{
		string tempState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
		// If the flag is already "Y", the else branch only shows message Text_1_314 and changes
		// nothing.
		if(tempState != "Y")
		{
			string alwaysCheck = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState_Always");
			// A stored "HeroSpeedUpState_Always" of "Y" skips both the map check and the popup.
			if(alwaysCheck != "Y")
			{
				int mapNum = 0;
				if(mMainController.mEnemyCreateController != null)
				{
					mapNum = mMainController.mEnemyCreateController.mMapNumber;
				}
				if(mapNum != 7 && mapNum != 12) // 내성, 마계이벤트 제외
				{
					GameObject popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
					popup.transform.parent = mMainController.mAnchor_Center;
					popup.transform.localScale = new Vector3(1f,1f,1f);
					popup.transform.position = Vector3.zero;
					string adsLabel = LO.UILabelString("Text_1_224");
					bool adsStat = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();
					// Picks the yes-tag the same way as ButtonAction_1_On. Unlike that method,
					// this path does not set mPopupState.
					if(adsStat == true)
					{
						popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes", "UnityAdsSpeddUpNo", false);
					}
					else
					{
						popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes_NoHave", "UnityAdsSpeddUpNo", false);
					}
					if(mMainController.mPopupController.mPopupBase_1 == null)
					{
						mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mMainController.mPopupController.mPopupBase_2 == null)
					{
						mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
					}
					else if(mMainController.mPopupController.mPopupBase_3 == null)
					{
						mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
					}
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"), 3f);
				}
			}
			else
			{
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
				csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200");
				mMainController.RefreshHeroSpeedUp(true);
				// 이벤트 연결
				csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y"); // 서폿ON
				mOnObjList[1].SetActive(true);
				mOffObjList[1].SetActive(false);
			}
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"), 3f);
		}
	}
	// 용사서폿 OFF
	public void ButtonAction_2_Off()
	{
		string tempState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");
		// Does nothing unless the toggle is currently on, so HeroSpeedUpTimeOut is not called
		// twice.
		if(tempState == "Y")
		{
			mMainController.HeroSpeedUpTimeOut();
			mOnObjList[1].SetActive(false);
			mOffObjList[1].SetActive(true);
		}
	}
	
	// 자동 골드 ON
	public void ButtonAction_3_On()
	{
		// The item count is compared as a string: any value other than "0" enables the toggle.
		string tempState = csCashItemInfoManager.GetInstance().GetItemCount("Item_06_Level");
		if(tempState != "0")
		{
			csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "Y");
			if(mMainController.mEnemyCreateController != null)
			{
				// "GetGoldAutoState" is written even when no mEnemyCreateController exists; only
				// the controller call is skipped.
				mMainController.mEnemyCreateController.GetAutoGoldSetting();
			}
			mOnObjList[2].SetActive(true);
			mOffObjList[2].SetActive(false);
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_412"), 3f);
		}
	}
	// 자동 골드 OFF
	public void ButtonAction_3_Off()
	{
		// Written before GetAutoGoldEnd, so the flag already reads "N" when that call runs.
		csPlayerSecure.GetInstance().SetString("GetGoldAutoState", "N");
		if(mMainController.mEnemyCreateController != null)
		{
			mMainController.mEnemyCreateController.GetAutoGoldEnd();
		}
		mOnObjList[2].SetActive(false);
		mOffObjList[2].SetActive(true);
	}

	// 자동 상자 ON
	public void ButtonAction_4_On()
	{
		// Same check as auto gold with another item; no controller call follows.
		string tempState = csCashItemInfoManager.GetInstance().GetItemCount("Item_17_Level");
		if(tempState != "0")
		{
			csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "Y");
			mOnObjList[3].SetActive(true);
			mOffObjList[3].SetActive(false);
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_413"), 3f);
		}
	}
	// 자동 상자 OFF
	public void ButtonAction_4_Off()
	{
		csPlayerSecure.GetInstance().SetString("GetBoxAutoState", "N");
		mOnObjList[3].SetActive(false);
		mOffObjList[3].SetActive(true);
	}

	public override void ButtonActionClose()
	{
		// The state is reset before Destroy, so mMainController no longer treats a popup as open
		// once this object is gone.
		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();
		Destroy(this.gameObject);
	}
}
