/*
 * Shows store prices on the charge tab and sends purchase button presses to the in-app manager.
 * Refresh runs on every enable. It writes price strings from csSolrofenInAppManager into eight
 * labels, destroys event slots whose ShopEvent_Type flag in csPlayerSecure is "Y", and relays the
 * grid out. Listener turns a button's RESULT value into a product id, and buys event products only
 * while their flag is not "Y". InappRewardSetData is a coroutine that posts a form to a server
 * and, when the reply is not empty, starts the reward popup reached through the main controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csChargeBaseController : csEventReceiver
{
	public csShopController mShopController;
	
	public csInappChargeRewardPopup mInappChargePopup;
	
	public UIGrid mGrid;
	
	/// <summary>
	/// Slot i is checked against the flag "ShopEvent_Type_" + (i+1), so slot 0 pairs with
	/// ShopEvent_Type_1.
	/// </summary>
	public List<GameObject> mEventSlot = new List<GameObject>();

	/// <summary>
	/// Needs at least eight labels because Refresh indexes 0 to 7 directly. The order is fixed:
	/// three "_bonus" products, then four plain ones, then the 95000 "_bonus" product in label 7.
	/// </summary>
	public List<UILabel> mPriceLabel = new List<UILabel>();
	
	
	void OnEnable()
	{
		Refresh();
	}
	
	public void Refresh()
	{
		mPriceLabel[0].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_5500_bonus");
		mPriceLabel[1].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_20000_bonus");
		mPriceLabel[2].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_70000_bonus");
		mPriceLabel[3].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_5500");
		mPriceLabel[4].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_20000");
		mPriceLabel[5].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_70000");
		mPriceLabel[6].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_95000");
		mPriceLabel[7].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_inapp_95000_bonus");
		
		List<GameObject> resetList = new List<GameObject>();
		
		for(int i = 0; i < mEventSlot.Count; i++) {
			string state = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_" + (i+1).ToString());
			// The null check skips entries already destroyed by an earlier Refresh, since Unity
			// treats destroyed objects as null.
			if(state == "Y" && mEventSlot[i] != null) {
				// Destroy is deferred to the end of the frame. Moving the slot onto this transform
				// first takes it out of the grid's children, so the Reposition below lays out only
				// the remaining slots.
				mEventSlot[i].transform.parent = transform;
				resetList.Add(mEventSlot[i]);
			}
		}
		
		for(int j = 0; j < resetList.Count; j++) {
			Destroy(resetList[j]);
		}
		
		resetList.Clear();
		
		mGrid.Reposition();
	}
	
	/// <summary>
	/// Does nothing when the cloud key is empty. Only a non-empty response text counts as success,
	/// so a failed request with empty text ends silently without opening the popup.
	/// </summary>
	public IEnumerator InappRewardSetData()
	{
		string UserCode = csStringUtill.GetUniqueKeyCloud();
		
		if(UserCode != string.Empty)
		{
			WWWForm form = new WWWForm();
			
			form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
			form.AddField("event_type", "inapp");
			form.AddField("data_type", "data");
			form.AddField("data", "50");
			
			WWW www = new WWW("http://api.game.example:8888/event_accumulate/setData", form);
			yield return www;
			
			if(www.text != string.Empty)
			{
				Debug.Log("InappChargeSetData Success");
				
				// The popup is found through the scene's MainController chain, and each step is
				// checked before CustomStart is called.
				GameObject Main = GameObject.Find("MainController");
				csMainGameController MainController = null;
				if(Main != null) {
					MainController = Main.GetComponent<csMainGameController>();
				}
				
				if(MainController != null && MainController.mPopupController.mShopController != null && MainController.mPopupController.mShopController.mChargeController.mInappChargePopup != null) {
					MainController.mPopupController.mShopController.mChargeController.mInappChargePopup.CustomStart();
				}
			}
		}
	}
	
	/// <summary>
	/// Handles only the "ButtonActionListener" tag. _info must contain "RESULT", or the lookup
	/// throws after the sound has already played.
	/// </summary>
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		// delegate 리스너 실행
		if(_tag == "ButtonActionListener")
		{
			csBGMManager.PlayEffect("sound_0_08_ui_ok");
			
			string index = _info["RESULT"];
			
			Debug.Log("csChargeBaseController Index:" + index);
			
			// Event buttons 1 to 4 reuse the same flags that Refresh uses to remove slots. A flag
			// of "Y" blocks a repeat purchase even if the button is still reachable. Event 4 maps
			// to the 95000 bonus product.
			if(index == "INAPP_Event_1") {
				string state = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_1");
				if(state != "Y") {
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_5500_bonus");
				}
			}
			else if(index == "INAPP_Event_2") {
				string state = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_2");
				if(state != "Y") {
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_20000_bonus");
				}
			}
			else if(index == "INAPP_Event_3") {
				string state = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_3");
				if(state != "Y") {
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_70000_bonus");
				}
			}
			
			
			else if(index == "INAPP_Event_4") {
				string state = csPlayerSecure.GetInstance().GetString("ShopEvent_Type_4");
				if(state != "Y") {
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_95000_bonus");
				}
			}
			else if(index == "INAPP_5500") {
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_5500");
			}
			else if(index == "INAPP_20000") {
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_20000");
			}
			else if(index == "INAPP_70000") {
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_70000");
			}
			else if(index == "INAPP_95000") {
				csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_inapp_95000");
			}
		}
	}
}
