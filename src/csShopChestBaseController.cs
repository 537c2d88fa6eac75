/*
 * Drives the shop's chest panel, which has three parts: a free box that unlocks after mMaxTime
 * seconds, free boxes the player already holds, and a dragon box bought for 240 gems while buys
 * remain from a count that starts at five. All state lives in csPlayerSecure strings with Time_
 * and Count_ prefixes. ShopFreeBoxOpenState is End once the wait is over, ShopFreeBoxIngTime holds
 * the elapsed seconds, and ShopFreeBoxStartTime holds the server time when the wait began.
 * FreeBoxTimeStart anchors the timer to server time, and TimeCount then adds one second per Invoke
 * until the state becomes End. Each opening spawns a ChestOpenPanel under the main controller's
 * center anchor and calls BoxOpenSaveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class csShopChestBaseController : csEventReceiver {

	public csShopController mShopController;
	/// <summary>
	/// Wait length in seconds. The default 28800 is eight hours, which keeps the hour part in
	/// TimeLabel to one digit.
	/// </summary>
	public int mMaxTime = 28800;
	public UILabel mFreeBoxTime;
	public UISlider mFreeBoxTimeProgress;
	public UILabel mFreeBoxCount;
	public UIButton mFreeOpenButton;
	public UILabel mDragonBoxCountLable;

	private void OnEnable()
	{
		Refresh();
	}

	private void Refresh()
	{
		mFreeBoxCount.text = csCashItemInfoManager.GetInstance().GetItemCount("ShopFreeBox");
		string OpenState = csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
		if(OpenState == "End"){
			mFreeBoxTime.text = "00:00:00";
			mFreeBoxTimeProgress.value = 1f;
			mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
		}else{
			FreeBoxTimeSetting();
		}

		//GemBox Count Refresh
		string BuyCount = csPlayerSecure.GetInstance().GetString("DragonBoxBuyCount");
		// The count is stored as Count_N. An empty value is read as 5, meaning no buys have been
		// used, and Count_3 shows as 3/5.
		BuyCount = BuyCount.Replace("Count_", string.Empty);
		if(BuyCount == string.Empty){
			BuyCount = "5";
		}
		int Count = int.Parse(BuyCount);

		mDragonBoxCountLable.text = Count.ToString() + "/5";
	}

	public void ButtonActionFreeBoxGet()
	{
		// All three opening paths use this capacity check: the stored slot count must be greater
		// than held boxes plus items. For example, 6 slots with 3 boxes and 2 items passes, but 3
		// boxes and 3 items does not.
		string OpenHeroItemButtonState = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		OpenHeroItemButtonState = OpenHeroItemButtonState.Replace("Count_", string.Empty);
		int HeroItemButtonState = int.Parse(OpenHeroItemButtonState);
		int ReceiveBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
		int ReceiveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));  

		if(HeroItemButtonState > (ReceiveBoxCount + ReceiveItemCount))
		{
			string OpenState = csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
			// Only a finished wait (End) can be opened. The state goes back to Ready, elapsed time
			// to 0, and the start time is cleared before FreeBoxTimeStart runs, so the new wait is
			// anchored to the current server time.
			if(OpenState == "End"){
				if(CheckNetwork())
				{
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "Ready");
					mFreeOpenButton.normalSprite = "Ui_Button_Popup_01";
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", string.Empty);
					GameObject ChestOpenPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
					ChestOpenPanel.transform.parent = mShopController.mMainController.mAnchor_Center;
					ChestOpenPanel.transform.localScale = new Vector3(1f, 1f, 1f);
					ChestOpenPanel.transform.localPosition = Vector3.zero;
					ChestOpenPanel.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
					ChestOpenPanel.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_4", -1, "Box");	
					ChestOpenPanel.GetComponent<csChestOpenController>().mPopupState = true;	
					mShopController.mMainController.mPopupState = true;	
					FreeBoxTimeStart();	
					mShopController.mMainController.BoxOpenSaveData();	
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_312"), 3f);
				}
			}else{
				mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_148"), 3f);
			}
		}else{
			mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
		}
	}

	/// <summary>
	/// Only the device's reachability flag is checked, not whether a server answers. Any value
	/// other than LAN or carrier data returns false.
	/// </summary>
	private bool CheckNetwork()
	{
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			return true;
		}else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens a held free box. It needs at least one box, room in the slots and reachability. It
	/// then removes one box and opens the same Box_0_4 chest as the timed box, without touching the
	/// timer.
	/// </summary>
	public void ButtonActionShopBoxGet()
	{
		string HaveBox = csCashItemInfoManager.GetInstance().GetItemCount("ShopFreeBox");
		int HaveCount = int.Parse(HaveBox);
		if(HaveCount > 0){
			string OpenHeroItemButtonState = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
			OpenHeroItemButtonState = OpenHeroItemButtonState.Replace("Count_", string.Empty);
			int HeroItemButtonState = int.Parse(OpenHeroItemButtonState);
			int ReceiveBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
			int ReceiveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));  
			
			if(HeroItemButtonState > (ReceiveBoxCount + ReceiveItemCount))
			{
				if(CheckNetwork())
				{
					csCashItemInfoManager.GetInstance().SubItemCount("ShopFreeBox", "1", false);
					GameObject ChestOpenPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
					ChestOpenPanel.transform.parent = mShopController.mMainController.mAnchor_Center;
					ChestOpenPanel.transform.localScale = new Vector3(1f, 1f, 1f);
					ChestOpenPanel.transform.localPosition = Vector3.zero;
					ChestOpenPanel.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
					ChestOpenPanel.GetComponent<csChestOpenController>().ShowChestOpen("Box_0_4", -1, "Box");	
					ChestOpenPanel.GetComponent<csChestOpenController>().mPopupState = true;	
					mShopController.mMainController.mPopupState = true;	
					mFreeBoxCount.text = csCashItemInfoManager.GetInstance().GetItemCount("ShopFreeBox");
					mShopController.mMainController.BoxOpenSaveData();	
				}
				else
				{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_312"), 3f);
				}
			}else{
				mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
			}
		}else{
			mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_149"), 3f);
		}
	}

	public override void Listener (string _tag = "", Dictionary<string,string> _info = null, Transform _transform = null)
	{
		// This is the Yes answer from the confirmation created in ButtonActionDragonBoxBuy. It
		// uses one remaining buy, so Count_5 becomes Count_4, spends 240 gems, and opens a
		// Box_10_5 chest.
		if(_tag == "GemBoxOpenYes"){
			if(csTimerCheckedUtill.GetInstance().CheckNetwork()){
				string BuyCount = csPlayerSecure.GetInstance().GetString("DragonBoxBuyCount");
				BuyCount = BuyCount.Replace("Count_", string.Empty);
				if(BuyCount == string.Empty){
					BuyCount = "5";
				}
				int Count = int.Parse(BuyCount);
				Count -= 1;
				csPlayerSecure.GetInstance().SetString("DragonBoxBuyCount", "Count_" + Count.ToString());
				csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "240", false);

				GameObject ChestOpenPanelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ChestOpenPanel", string.Empty);
				ChestOpenPanelObj.transform.parent = mShopController.mMainController.mAnchor_Center;
				ChestOpenPanelObj.transform.localScale = new Vector3(1f, 1f, 1f);
				ChestOpenPanelObj.transform.localPosition = Vector3.zero;
				ChestOpenPanelObj.GetComponent<csChestOpenController>().mMainController = mShopController.mMainController;
				ChestOpenPanelObj.GetComponent<csChestOpenController>().ShowChestOpen("Box_10_5", -8, "Box");	
				ChestOpenPanelObj.GetComponent<csChestOpenController>().mPopupState = true;	
				mShopController.mMainController.mPopupState = true;	
				mShopController.RefreshCharge(false);	
				mShopController.mMainController.BoxOpenSaveData();

				Refresh();
			}
		}
	}
	
	public void ButtonActionDragonBoxBuy()
	{
		// If this check fails, the method returns without a message. Every later failure shows a
		// localized message through ShowSysMessage.
		if(csTimerCheckedUtill.GetInstance().CheckNetwork()){
			csBGMManager.PlayEffect("Sound_0_10_item_buy");
			int Gem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			// The checks run in this order: gems, remaining buys, slot room, device reachability.
			// Nothing is spent here. Gems and the buy count change only when the popup's Yes
			// answer reaches Listener.
			if(Gem >= 240)
			{
				string BuyCount = csPlayerSecure.GetInstance().GetString("DragonBoxBuyCount");
				BuyCount = BuyCount.Replace("Count_", string.Empty);
				if(BuyCount == string.Empty){
					BuyCount = "5";
				}
				int Count = int.Parse(BuyCount);
				if(Count > 0){
					string OpenHeroItemButtonState = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
					OpenHeroItemButtonState = OpenHeroItemButtonState.Replace("Count_", string.Empty);
					int HeroItemButtonState = int.Parse(OpenHeroItemButtonState);
					int ReceiveBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
					int ReceiveItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));  
					
					if(HeroItemButtonState > (ReceiveBoxCount + ReceiveItemCount))
					{
						if(CheckNetwork())
						{
							GameObject GemBoxOpenPanelObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
							GemBoxOpenPanelObj.transform.parent = mShopController.mMainController.mAnchor_Center;
							GemBoxOpenPanelObj.transform.position = Vector3.zero;
							GemBoxOpenPanelObj.transform.localScale = new Vector3(1f, 1f, 1f);
							GemBoxOpenPanelObj.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemBoxOpenYes", "GemBoxOpenNo", false);
							// The popup is stored in the first empty one of the popup controller's
							// three slots. If all three are taken, it is shown without being
							// registered.
							if(mShopController.mMainController.mPopupController.mPopupBase_1 == null){
								mShopController.mMainController.mPopupController.mPopupBase_1 = GemBoxOpenPanelObj.GetComponent<csSlotBuyPopup>();
							}else if(mShopController.mMainController.mPopupController.mPopupBase_2 == null){
								mShopController.mMainController.mPopupController.mPopupBase_2 = GemBoxOpenPanelObj.GetComponent<csSlotBuyPopup>();
							}else if(mShopController.mMainController.mPopupController.mPopupBase_3 == null){
								mShopController.mMainController.mPopupController.mPopupBase_3 = GemBoxOpenPanelObj.GetComponent<csSlotBuyPopup>();
							}
						}
						else
						{
							mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_312"), 3f);
						}
					}else{
						mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
					}
				}else{
					mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_667"), 3f);
				}
			}else{
				mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
			}
		}
	}

	private void FreeBoxTimeSetting()
	{
		// Any state other than End, including Ready or empty, starts the timer.
		string OpenState = csPlayerSecure.GetInstance().GetString("ShopFreeBoxOpenState");
		if(OpenState == "End"){
			mFreeBoxTime.text = "00:00:00";
			mFreeBoxTimeProgress.value = 1f;
			mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
		}else{
			FreeBoxTimeStart();
		}
	}

	/// <summary>
	/// Anchors the countdown to server time and starts the one-second tick chain. A ServerTime of 0
	/// is treated as having no server time, and the timer then ticks on from the stored elapsed
	/// value.
	/// </summary>
	private void FreeBoxTimeStart()
	{
		string StartTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxStartTime");
		string IngTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		StartTime = StartTime.Replace("Time_", string.Empty);
		IngTime = IngTime.Replace("Time_", string.Empty);
		if(IngTime == string.Empty){
			IngTime = "0";
		}
		if(StartTime == string.Empty){
			StartTime = "0";
		}
		// Negative stored values are set to 0 and written back, so later reads start from zero.
		int StartTimeCount = int.Parse(StartTime);
		if(StartTimeCount < 0){
			StartTime = "0";
			StartTimeCount = 0;
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_0");
		}
		int IngTimeCount = int.Parse(IngTime);
		if(IngTimeCount < 0){
			IngTime = "0";
			IngTimeCount = 0;
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
		}
		// When a start time is known, elapsed time is recalculated from server time. A start of
		// 1000 and a server time of 5000 give 4000 elapsed and 24800 seconds left, shown as
		// 06:53:20. A negative difference is made positive.
		if(StartTime != string.Empty && StartTime != "0"){
			int ServerTime = csTimerCheckedUtill.GetInstance().GetTime();
			if(ServerTime == 0){
				TimeLabel();
				// Any pending TimeCount is cancelled before a new one is scheduled, so only one
				// tick chain runs and the timer does not advance more than one second per second.
				if(IsInvoking("TimeCount")){
					CancelInvoke("TimeCount");
				}
				Invoke("TimeCount", 1f);
			}else{
				IngTimeCount = ServerTime - StartTimeCount;
				if(IngTimeCount < 0){
					IngTimeCount *= -1;
				}
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_" + IngTimeCount.ToString());
				
				if(IngTimeCount >= mMaxTime){
					mFreeBoxTime.text = "00:00:00";
					mFreeBoxTimeProgress.value = 1f;
					mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
					csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "End");
				}else{
					TimeLabel();
					if(IsInvoking("TimeCount")){
						CancelInvoke("TimeCount");
					}
					Invoke("TimeCount", 1f);
				}
			}
		}else{
			if(IngTime == string.Empty){
				IngTime = "0";
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_0");
			}
			int ServerTime = csTimerCheckedUtill.GetInstance().GetTime();
			if(ServerTime == 0){
				TimeLabel();
				if(IsInvoking("TimeCount")){
					CancelInvoke("TimeCount");
				}
				Invoke("TimeCount", 1f);
			}else{
				// Without a start time, one is worked out backwards from the elapsed time so later
				// server reads give the same elapsed value. For example, server time 5000 with 0
				// elapsed stores Time_5000.
				int CalTime = ServerTime - IngTimeCount;
				csPlayerSecure.GetInstance().SetString("ShopFreeBoxStartTime", "Time_" + CalTime.ToString());
				TimeLabel();
				if(IsInvoking("TimeCount")){
					CancelInvoke("TimeCount");
				}
				Invoke("TimeCount", 1f);
			}
		}
	}

	/// <summary>
	/// Each tick adds one second to the stored elapsed value and schedules itself again. On
	/// reaching mMaxTime it sets End, shows the ready button and stops scheduling, so that last
	/// second is not written to ShopFreeBoxIngTime.
	/// </summary>
	private void TimeCount()
	{
		string IngTime = (csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime"));
		IngTime = IngTime.Replace("Time_", string.Empty);
		if(IngTime == string.Empty){
			IngTime = "0";
		}
		int IngTimeCount = int.Parse(IngTime);
		IngTimeCount ++;
		if(IngTimeCount >= mMaxTime){
			mFreeBoxTime.text = "00:00:00";
			mFreeBoxTimeProgress.value = 1f;
			mFreeOpenButton.normalSprite = "Ui_Button_Popup_02";
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxOpenState", "End");
		}else{
			csPlayerSecure.GetInstance().SetString("ShopFreeBoxIngTime", "Time_" + IngTimeCount.ToString());
			TimeLabel();
			Invoke("TimeCount", 1f);
		}	
	}

	/// <summary>
	/// Formats mMaxTime minus elapsed as hours, minutes and seconds. For example, 100 elapsed
	/// leaves 28700, which is 7 hours with 3500 seconds left, or 58 minutes 20 seconds, shown as
	/// 07:58:20.
	/// </summary>
	private void TimeLabel()
	{
		string IngTime = csPlayerSecure.GetInstance().GetString("ShopFreeBoxIngTime");
		IngTime = IngTime.Replace("Time_", string.Empty);
		if(IngTime == string.Empty){
			IngTime = "0";
		}
		int IngTimeCount = int.Parse(IngTime);
		int Time = mMaxTime - IngTimeCount;
		if(Time >= 3600){
			int Hour = Time / 3600;
			Time -= 3600 * Hour;
			int Minute = (Time / 60);
			int Second = (Time % 60);
			string MinText = string.Format("{0:D2}",Minute.ToString());
			string SecText = string.Format("{0:D2}",Second.ToString());
			// Minutes and seconds are padded to two digits by checking their length.
			if(MinText.Length == 1){
				MinText = "0" + MinText;
			}
			if(SecText.Length == 1){
				SecText = "0" + SecText;
			}
			// The fixed leading 0 gives two hour digits only while hours stay below 10.
			mFreeBoxTime.text = "0" + Hour.ToString() + ":" + MinText + ":" + SecText;
			// The bar shows the fraction of time remaining, which falls from 1 toward 0 during the
			// wait. It is set back to 1 when the wait ends.
			mFreeBoxTimeProgress.value = (float)(mMaxTime - IngTimeCount) / (float)mMaxTime;
		}else{
			int Minute = (Time / 60);
			int Second = (Time % 60);
			string MinText = string.Format("{0:D2}",Minute.ToString());
			string SecText = string.Format("{0:D2}",Second.ToString());
			if(MinText.Length == 1){
				MinText = "0" + MinText;
			}
			if(SecText.Length == 1){
				SecText = "0" + SecText;
			}
			mFreeBoxTime.text = "00:" + MinText + ":" + SecText;
			mFreeBoxTimeProgress.value = (float)Time / (float)mMaxTime;
		}
	}

	public void ButtonActionTestReset()
	{
		// Restores all five dragon box buys and redraws the labels.
		csPlayerSecure.GetInstance().SetString("DragonBoxBuyCount", "Count_5");
		Refresh();
	}
}
