/*
 * Shows and changes the buy and equip state of three pets, kept as "Y"/other strings in
 * csPlayerSecure under Pet_{i}_BuyState and Pet_{i}_EquipState. Listener handles tagged events. A
 * pet tap either opens the purchase popup for an unbought pet or toggles which bought pet is
 * equipped, and tells the main controller's pet controller. The tap stores the chosen pet and
 * duration in two string fields, which later "CheckDay", "PetBuy" and "GemUseYes" events read, so
 * the pet tap must come first. Pet 0 is paid in gems after a confirmation popup and a server call;
 * pets 1 and 2 go through in-app purchase product IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csPetBasePopupController : csEventReceiver
{
	public csShopController mController;
	
	public GameObject mBuyPopupObj;
	public GameObject mPriceObj;
	public GameObject mCashObj;
	
	public UISprite mPetSprite;
	
	public UILabel mPetInfoLabel;
	public UILabel mPetNameLabel;
	
	public List<UILabel> mBuyLabel = new List<UILabel>();
	
	public List<UIButton> mBuyButton = new List<UIButton>();
	
	public List<GameObject> mCheckObj = new List<GameObject>();
	
	public List<UILabel> mPriceLabel = new List<UILabel>();
	
	public List<UILabel> mCashLabel = new List<UILabel>();
	
	
	
	/// <summary>
	/// Zero-based pet index as text, set on each pet tap; "0", "1" and "2" choose the purchase path
	/// in the "PetBuy" branch.
	/// </summary>
	string mBuyPetIndex = string.Empty;
	/// <summary>
	/// "0" selects the shorter option and "1" the longer one; reset to "0" on each pet tap and
	/// changed by "CheckDay".
	/// </summary>
	string mBuyPetDay = string.Empty;
		
	void OnEnable()
	{
		// Relabels the list each time the panel is enabled, so state changed while it was hidden
		// shows up.
		RefreshList();
	}
	
	public void RefreshList()
	{
		// Hides the purchase popup so a refresh after buying or equipping leaves only the list
		// visible.
		if(mBuyPopupObj.activeSelf) {
			mBuyPopupObj.SetActive(false);
		}
		
		// The count is fixed at three, so mBuyLabel and mBuyButton need at least three entries
		// each.
		for(int i = 0; i < 3; i++) {
			string state = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_BuyState");
			
			// Any value other than exactly "Y", including an empty one, is treated as not bought.
			if(state == "Y") {
				string equip = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_EquipState");
				if(equip == "Y") {
					mBuyLabel[i].text = LO.UILabelString("Text_1_751");
					mBuyButton[i].normalSprite = "Ui_Button_Popup_01";
				}
				else {
					mBuyLabel[i].text = LO.UILabelString("Text_1_752");
					mBuyButton[i].normalSprite = "Ui_Button_List_Popup_able";
				}
			}
			else {
				mBuyLabel[i].text = LO.UILabelString("Text_1_687");
				mBuyButton[i].normalSprite = "Ui_Button_List_Popup_Unable";
			}
		}
	}
	
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if(_tag == "ButtonActionListener") {
			// The RESULT value is used both inside the keys and with int.Parse, so it must be the
			// text of a pet index such as "0".
			string index = _info["RESULT"];
			
			mBuyPetIndex = index;
			mBuyPetDay = "0";
			
			string state = csPlayerSecure.GetInstance().GetString("Pet_" + index + "_BuyState");
			
			// 펫을 구매한적이 없을 때
			if(state != "Y") {
				
				// Sprite names and pet numbers are one-based; for example, index "1" becomes
				// petIndex 2, which picks sprite suffix 2 and the second pet's texts and product
				// prices.
				int petIndex = int.Parse(index);
				petIndex++;
				
				mBuyPopupObj.SetActive(true);
				
				// 펫 구매 팝업 이미지
				mPetSprite.spriteName = "Ui_Iocn_Pet_" + petIndex.ToString();
				
				string petName = string.Empty;
				string petInfo = string.Empty;
				
				string petPrice0 = string.Empty;
				string petPrice1 = string.Empty;
				
				if(petIndex == 1) {
					petName = LO.UILabelString("Text_1_743");
					petInfo = LO.UILabelString("Text_1_746");
					// These fixed gem prices match the amounts GemUseYes checks and deducts; the
					// other pets' prices come as text from the in-app manager.
					petPrice0 = "700";
					petPrice1 = "2500";
				}
				else if(petIndex == 2) {
					petName = LO.UILabelString("Text_1_744");
					petInfo = LO.UILabelString("Text_1_747");
					petPrice0 = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_conure7");
					petPrice1 = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_conure14");
				}
				else if(petIndex == 3) {
					petName = LO.UILabelString("Text_1_745");
					petInfo = LO.UILabelString("Text_1_748");
					petPrice0 = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_hawk7");
					petPrice1 = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_pet_hawk30");
				}
				
				mPetNameLabel.text = petName;
				mPetInfoLabel.text = petInfo;
				
				// 체크오브젝트 활성화
				mCheckObj[0].SetActive(true);
				
				if(petIndex == 1) {
					// 젬 구매가 가능한 경우
					mPriceObj.SetActive(true);
					mCashObj.SetActive(false);
					
					mPriceLabel[0].text = petPrice0;
					mPriceLabel[1].text = petPrice1;
				}
				else {
					// 캐쉬 구매가 가능한 경우
					mPriceObj.SetActive(false);
					mCashObj.SetActive(true);
					
					mCashLabel[0].text = petPrice0;
					mCashLabel[1].text = petPrice1;
				}
			}
			// 펫을 구매한 적이 있을 경우
			else {
				string state2 = csPlayerSecure.GetInstance().GetString("Pet_" + index + "_EquipState");
				// Only one pet stays equipped: the loop unequips the first pet found with "Y" and
				// stops, then this pet is marked, and the pet controller gets the one-based
				// number.
				if(state2 != "Y") {
					for(int i = 0; i < 3; i++) {
						string state3 = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_EquipState");
						
						if(state3 == "Y") {
							csPlayerSecure.GetInstance().SetString("Pet_" + i.ToString() + "_EquipState", "N");
							
							break;
						}
					}
					csPlayerSecure.GetInstance().SetString("Pet_" + index + "_EquipState", "Y");
					
					if(mController.mMainController.mPetController != null) {
						mController.mMainController.mPetController.SettingPetIndex((int.Parse(index) + 1).ToString());
					}
				}
				else {
					// Tapping the pet that is already equipped unequips it, so no pet is equipped
					// afterwards.
					csPlayerSecure.GetInstance().SetString("Pet_" + index + "_EquipState", "N");
					
					if(mController.mMainController.mPetController != null) {
						mController.mMainController.mPetController.DeletePet();
					}
				}
				// Rebuilds the button labels and sprites from the new equip state.
				RefreshList();
			}
		}
		else if(_tag == "CheckDay") {
			// Only results 0 and 1 change mBuyPetDay; each also turns off the other check object
			// so one option shows as selected.
			int tempIndex = int.Parse(_info["RESULT"]);
			mCheckObj[tempIndex].SetActive(true);
			
			if(tempIndex == 0) {
				mCheckObj[1].SetActive(false);
				mBuyPetDay = "0";
			}
			else if(tempIndex == 1) {
				mCheckObj[0].SetActive(false);
				mBuyPetDay = "1";
			}
			
		}
		
		
		else if(_tag == "PetBuy") {
			
			// 도도
			if(mBuyPetIndex == "0") {
				// For pet 0, spawns a confirmation popup whose buttons call back into Listener
				// with "GemUseYes" or "GemUseNo". "GemUseNo" has no branch here, so declining
				// changes nothing.
				GameObject buy = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
				buy.transform.parent = mController.mMainController.mAnchor_Center;
				buy.transform.position = Vector3.zero;
				buy.transform.localScale = new Vector3(1f, 1f, 1f);
				
				buy.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "GemUseYes", "GemUseNo", false);
				
				// The popup is stored in the first empty slot of the three on the popup
				// controller; if all three are filled, it is not stored.
				if(mController.mMainController.mPopupController.mPopupBase_1 == null) {
					mController.mMainController.mPopupController.mPopupBase_1 = buy.GetComponent<csSlotBuyPopup>();
				}
				else if(mController.mMainController.mPopupController.mPopupBase_2 == null) {
					mController.mMainController.mPopupController.mPopupBase_2 = buy.GetComponent<csSlotBuyPopup>();
				}
				else if(mController.mMainController.mPopupController.mPopupBase_3 == null) {
					mController.mMainController.mPopupController.mPopupBase_3 = buy.GetComponent<csSlotBuyPopup>();
				}
			}
			// 모딩새 일 때
			else if(mBuyPetIndex == "1") {
				// The product ID is chosen by mBuyPetDay; any other value buys nothing.
				if(mBuyPetDay == "0") {
					Debug.Log("PetBasePopup Conure 7");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_conure7");
				}
				else if(mBuyPetDay == "1") {
					Debug.Log("PetBasePopup Conure 30");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_conure14");
				}
			}
			// 매 일 때
			else if(mBuyPetIndex == "2") {
				if(mBuyPetDay == "0") {
					Debug.Log("PetBasePopup Hawk 7");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_hawk7");
				}
				else if(mBuyPetDay == "1") {
					Debug.Log("PetBasePopup Hawk 30");
					csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_pet_hawk30");
				}
			}
		}
		
		else if(_tag == "GemUseYes") {
			bool bGemState = false;
			// The gem count is kept as text and parsed here.
			int myGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
			
			// 7일권 일 때
			if(mBuyPetDay == "0") {
				// Example: with 800 gems and option "0", 700 is deducted and 100 remains; with
				// option "1", 2500 is needed, so nothing is deducted and the system message is
				// shown.
				if(myGem >= 700) {
					csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "700", false);
					bGemState = true;
				}
			}
			else if(mBuyPetDay == "1") {
				if(myGem >= 2500) {
					csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "2500", false);
					bGemState = true;
				}
			}
			
			// The charge display is refreshed whether or not gems were taken.
			mController.RefreshCharge(false);
			
			if(bGemState == true) {
				// Pet 0 is marked bought locally before the server request starts.
				csPlayerSecure.GetInstance().SetString("Pet_0_BuyState", "Y");
				PetInit();
			}
			
			// 리스트 새로고침
			RefreshList();
			
			if(bGemState == false) {
				// 시스템 메세지
				mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
			}
		}
	}
	
	public void ButtonActionPopupClose()
	{
		// Only hides the popup; mBuyPetIndex and mBuyPetDay keep their values until the next pet
		// tap.
		mBuyPopupObj.SetActive(false);
	}
		
	public void PetInit()
	{
		StartCoroutine(PetInitFromServer());
	}
	
	public IEnumerator PetInitFromServer()
	{
		WWWForm form = new WWWForm();
		
		form.AddField("userId", csStringUtill.GetUniqueKeyCloud());
		form.AddField("key", "1");
		
		string Day = "7";
		// Maps mBuyPetDay to the dayPlus field: "1" sends 30, and any other value sends 7.
		if(mBuyPetDay == "1") {
			Day = "30";
		}
		form.AddField("dayPlus", Day);
		
		WWW www = new WWW("http://api.game.example:8888/pet/initPet", form);
		// The coroutine pauses here until the request completes.
		yield return www;
		
		if(www.text != string.Empty) {
			
			
		}
	}
}
