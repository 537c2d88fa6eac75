/*
 * Hosts the shop popup: tab switching, gem and honor counts, and a free-charge panel. Start fills
 * in the currency labels and shows either the new or the old tab bar, depending on whether a cloud
 * key exists. Every Tap method follows one pattern: the chosen index gets the "able" sprite and
 * its base panel, and all other tabs get the "Unable" sprite and are hidden. ButtonActionClose and
 * ButtonActionExit close the free-charge panel first if it is open. Otherwise they clear the main
 * controller's popup state and destroy the shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class csShopController : csPopupBase
{
	
	public csEventPopupController mEventPopupController;
	
	public csChargeBaseController mChargeController;
	
	public csPetBasePopupController mPetController;
	
	public csFreeChargePopup mFreeChargePopup;
	public GameObject mFreeChargeButton;
	
	public csInappChargeRewardPopup mInappChargePopup;
	
	public GameObject mNewTapObj;
	public GameObject mOldTapObj;
	
	public UILabel mGemLabel;
	public UILabel mHonorLabel;
	public UILabel mTapStateLabel;
	
	public GameObject mFreeChargeObj;
	
	/// <summary>
	/// mTapButton drives the tab loops, so mBaseList must be at least as long. mOldTapButton may be
	/// shorter because each access is guarded. Tab indices: 0 shop, 1 chest, 2 package, 3
	/// incentive, 4 pet.
	/// </summary>
	public List<UIButton> mTapButton = new List<UIButton>();
	public List<UIButton> mOldTapButton = new List<UIButton>();
	
	public List<GameObject> mBaseList = new List<GameObject>();
	
	// Use this for initialization
	void Start ()
	{
		RefreshCharge();
		
		// new tap check or old tap check
		string token = csStringUtill.GetUniqueKeyCloud();
		if(token == string.Empty) {
			mNewTapObj.SetActive(false);
			mOldTapObj.SetActive(true);
		}
		else {
			mNewTapObj.SetActive(true);
			mOldTapObj.SetActive(false);
		}
	}
		
	/// <summary>
	/// Re-checks every 0.1 seconds through Invoke while the state is "Loading". Once the state
	/// settles on anything other than "Y", it hides the free-charge button and removes its slot
	/// from the reward popup.
	/// </summary>
	void SetCPIState()
	{
		string state = csPlayerSecure.GetInstance().GetString("CURRENT_CPI_SHOW_STATE");
		if(state == "Loading") {
			Invoke("SetCPIState", 0.1f);
		}
		else if(state != "Y"){
			if(mFreeChargeButton != null) {
				mFreeChargeButton.SetActive(false);
				mInappChargePopup.SlotDelete();
			}
		}
	}
	
	// Shop On
	public void ShowShop(string _type)
	{
		// Matches the type strings exactly as spelled, "Pakage" and "Inventive". An unknown type
		// does nothing, and there is no case for the pet tab.
		if(_type == "Shop") {
			TapShop();
		}
		else if(_type == "Chest") {
			TapChest();
		}
		else if(_type == "Pakage") {
			TapPakage();
		}
		else if(_type == "Inventive") {
			TapIncentive();
		}
	}
	
	
	public override void ButtonActionClose()
	{
		// A back press while the free-charge panel is open closes only that panel, so closing the
		// shop takes a second press.
		if(mFreeChargeObj.activeSelf) {
			mFreeChargeObj.SetActive(false);
		}
		else {
			ButtonActionExit();
		}
	}
	
	public void ButtonActionExit(bool _deal = false)
	{
		if(mFreeChargeObj.activeSelf) {
			mFreeChargeObj.SetActive(false);
		}
		else {
			csBGMManager.PlayEffect("Sound_0_01_button1");
			
			// The popup state is reset before Destroy so the main controller no longer treats a
			// popup as open.
			mMainController.mPopupState = false;
			mMainController.mPopupController.ResetState();
			
			Destroy(gameObject);
		}
	}
	
	// Refresh Charge
	public void RefreshCharge(bool _main = false)
	{
		// Counts are stored and shown as strings. Passing true also refreshes the main screen's
		// labels.
		mGemLabel.text = csCashItemInfoManager.GetInstance ().GetItemCount ("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
		
		if(_main){
			mMainController.RefreshCharge();
		}
	}
	
	public void TapShop()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		// Selects tab 0 and hides every other base panel. The other Tap methods repeat this loop
		// with a different target index.
		for(int i = 0; i < mTapButton.Count; i++) {
			if(i == 0) {
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				// The old tab bar may have fewer buttons, so indices beyond its count are skipped.
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				}
				mBaseList[i].SetActive(true);
			}
			else{
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				}
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	public void TapChest()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		for(int i = 0; i < mTapButton.Count; i++) {
			if(i == 1) {
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				}
				mBaseList[i].SetActive(true);
			}
			else{
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				}
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	public void TapPakage()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		for(int i = 0; i < mTapButton.Count; i++) {
			if(i == 2) {
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				}
				mBaseList[i].SetActive(true);
			}
			else{
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				}
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	public void TapIncentive()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		for(int i = 0; i < mTapButton.Count; i++) {
			if(i == 3) {
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				}
				mBaseList[i].SetActive(true);
			}
			else{
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				}
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	public void TapPet()
	{
		csBGMManager.PlayEffect("Sound_0_01_button1");
		
		for(int i = 0; i < mTapButton.Count; i++) {
			if(i == 4) {
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_able";
				}
				mBaseList[i].SetActive(true);
			}
			else{
				mTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				if(mOldTapButton.Count > i) {
					mOldTapButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
				}
				mBaseList[i].SetActive(false);
			}
		}
	}
	
	public void ButtonActionFreeCharge()
	{
		// Only opens the panel. Closing it goes through ButtonActionClose or ButtonActionExit.
		if(!mFreeChargeObj.activeSelf) {
			mFreeChargeObj.SetActive(true);
		}
	}
	
}
