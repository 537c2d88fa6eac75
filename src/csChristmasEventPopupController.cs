/*
 * Sells a package from a popup. OnEnable shows the store price. ButtonActionBuy starts the
 * purchase only when a free slot can take the reward: it tries the extra box slots first, if that
 * incentive is unlocked, then the normal hero item slots. With no free slot it shows a system
 * message for 3 seconds instead. Closing opens the hero event popup on the centre anchor and
 * destroys this panel.
 */
using UnityEngine;

public class csChristmasEventPopupController : MonoBehaviour {

	public csMainGameController mMainController;

	public UILabel mBuyPriceLabel;

	void OnEnable(){
		mBuyPriceLabel.text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_xmas2016");
	}

	public void ButtonActionBuy(){
		string tempUseBoxSlot = string.Empty;
		string tempBoxSlotState = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
		// Extra box slots count only when incentive state 12 is "Y".
		if(tempBoxSlotState == "Y"){
			string tempBoxSlotCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
			tempBoxSlotCount = tempBoxSlotCount.Replace("Count_",string.Empty);
			// An empty count after stripping "Count_" is treated as one opened slot.
			if(tempBoxSlotCount == string.Empty){
				tempBoxSlotCount = "1";
			}
			int tempBoxSlot1 = int.Parse(tempBoxSlotCount);
			int tempBoxSlot2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
			// A slot is free only when the opened count exceeds the used count plus one. For
			// example, 4 opened with 2 AddBox items gives 4 > 3, so AddBox is used. With 3 opened,
			// 3 > 3 fails and the normal slots are tried next.
			if(tempBoxSlot1 > (tempBoxSlot2 + 1)){
				tempUseBoxSlot = "AddBox";
			}
		}
		if(tempUseBoxSlot == string.Empty){
			string tempONormalSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
			tempONormalSlotCount = tempONormalSlotCount.Replace("Count_",string.Empty);
			int tempONormalSlot1 = int.Parse(tempONormalSlotCount);
			int tempBoxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
			int tempItemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
			// Normal slots are shared by boxes and items, so both counts are added before the same
			// plus-one comparison.
			if(tempONormalSlot1 > (tempBoxCount + tempItemCount + 1)){
				tempUseBoxSlot = "Box";
			}
		}
		if(tempUseBoxSlot != string.Empty){
			csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_xmas2016");
		}else{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"),3f);
		}
	}

	public void ButtonActionClose(){
		NextEventPopup();
		Destroy(gameObject);
	}

	void NextEventPopup(){
		GameObject tempPopupPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EventHeroPopupPanel",string.Empty);
		tempPopupPanel.transform.parent = mMainController.mAnchor_Center;
		tempPopupPanel.transform.localPosition = Vector3.zero;
		tempPopupPanel.transform.localScale = new Vector3(1f,1f,1f);
		mMainController.mPopupController.mEventPopupController = tempPopupPanel.GetComponent<csHeroEventPopupController>();
		mMainController.mPopupController.mEventPopupController.mMainController = mMainController;
	}

}
