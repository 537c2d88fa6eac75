/*
 * Shows the add-box popup: the gem and honor totals, an "owned / open slots" count, and a row of
 * five slot buttons. RefreshList is the main entry point. It refreshes the charge and count
 * labels, then fills the slot buttons in three passes, driven by the AddBox item list from the
 * game-info controller and by the "OpenAddBoxSlotCount" value kept in player storage. Closing goes
 * through the main controller's popup state and popup controller before the object is destroyed,
 * and it is blocked while mCloseStat is false.
 */
using System.Collections.Generic;
using UnityEngine;

public class csAddBoxPopupController : csPopupBase
{
	public csItemButtonController mItemController = null;
	public UIScrollView mScrollView = null;
	public UILabel mGemLabel = null;
	public UILabel mHonorLabel = null;
	public UILabel mCountLabel = null;
	public List<csAddBoxList> mListButton = new List<csAddBoxList>();
	/// <summary>
	/// Gates both close paths; while false, neither close method does anything.
	/// </summary>
	public bool mCloseStat = true;

	void OnEnable()
	{
		// Resets the scroll view to its start each time the popup is enabled.
		mScrollView.SetDragAmount(0f, 0f, false);
	}

	public void RefreshCharge()
	{
		mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");
		mHonorLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentHonor");
	}

	public void RefreshCount()
	{
		// The stored value has the form "Count_N". Stripping the prefix leaves N, and a missing
		// value falls back to one open slot.
		string tempValue = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		tempValue = tempValue.Replace("Count_", string.Empty);
		if(tempValue == string.Empty)
		{
			tempValue = "1";
		}
		string allCount = csGameInfoController.GetInstance().GetItemCount("AddBox");
		// The label reads "(owned / open)". For example, two boxes with three open slots gives "(
		// 2 / 3 )".
		mCountLabel.text = LO.UILabelString("Text_1_249") + " ( " + allCount + " / " + tempValue + " )";
	}

	public void RefreshList()
	{
		RefreshCharge();
		RefreshCount();
		mItemController.RefreshAddBoxCount();
		List<Dictionary<string, string>> tempList = csGameInfoController.GetInstance().GetItemTypeList("AddBox");
		int i = 0;
		string openValue = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
		openValue = openValue.Replace("Count_", string.Empty);
		if(openValue == string.Empty)
		{
			openValue = "1";
		}
		int openCount = int.Parse(openValue);
		// The first pass fills one button per owned box with that box's data. Each button gets the
		// same index in both mListIndex and mIndex.
		for(; i < tempList.Count; i++)
		{
			mListButton[i].gameObject.SetActive(true);
			mListButton[i].mInfo = tempList[i];
			mListButton[i].mListIndex = i;
			mListButton[i].mIndex = i;
			mListButton[i].RefreshInfo("Box");
			mListButton[i].mMainController = mMainController;
			mListButton[i].mItemController = mItemController;
		}
		// The second pass starts where the first stopped and marks the remaining opened slots as
		// empty. Example: two boxes and three open slots makes button 2 empty. If boxes already
		// reach openCount, this pass does nothing.
		for(; i < openCount; i++)
		{
			mListButton[i].gameObject.SetActive(true);
			mListButton[i].EmptySlot();
			mListButton[i].mListIndex = i;
			mListButton[i].mMainController = mMainController;
			mListButton[i].mItemController = mItemController;
		}
		// The rest, up to five buttons in all, are shown in their not-yet-opened state. With the
		// example above, buttons 3 and 4.
		for(; i < 5; i++)
		{
			mListButton[i].gameObject.SetActive(true);
			mListButton[i].OpenSlot();
			mListButton[i].mListIndex = i;
			mListButton[i].mMainController = mMainController;
			mListButton[i].mItemController = mItemController;
		}
	}

	// 확인팝업이므로 양측 팝업일 경우 닫더라도 팝업 상태를 유지해야됨 인자값으로 대응
	public override void ButtonActionClose()
	{
		if(mCloseStat)
		{
			ButtonActionClose(false);
		}
	}
	public void ButtonActionClose(bool _popup = false)
	{
		if(mCloseStat)
		{
			mMainController.mPopupState = _popup;
			mMainController.mPopupController.ResetState();
			Destroy(this.gameObject);
		}
	}
}
