/*
 * Fills the item screen's button list with box entries first, then items, then empty unlocked
 * slots, and finally one slot that offers to open more. It also refreshes the add-box counter and
 * the tab's item count. OnEnable caches the HouseState flag, scrolls to the top and rebuilds the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class csItemButtonController : MonoBehaviour
{
	public UIScrollView mScrollView;

	public List<csHeroItemButton> mListButton = new List<csHeroItemButton>();

	public bool mHouseState = false;

    public csBottomTapController mTapController;

    public UILabel mAddBoxCount;
	//---------------

	void OnEnable()
	{
		string state = csPlayerSecure.GetInstance().GetString("HouseState");

		if(state == "Y")
		{
			mHouseState =true;
		}
		else
		{
			mHouseState = false;
		}

		mScrollView.SetDragAmount(0.0f, 0.0f, false);
		RefreshList();
	}

    /// <summary>
    /// The open count is stored as "Count_n" and defaults to 1 when missing; the label reads
    /// "(owned/open)", such as "(2/3)".
    /// </summary>
    public void RefreshAddBoxCount()
    {
        string openButtonCount = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
        openButtonCount = openButtonCount.Replace("Count_", string.Empty);

        if (openButtonCount == string.Empty)
        {
            openButtonCount = "1";
        }

        string itemCount = csGameInfoController.GetInstance().GetItemCount("AddBox");

        mAddBoxCount.text = "(" + itemCount + "/" + openButtonCount + ")";
    }

	public void RefreshList()
	{
        RefreshAddBoxCount();
        mTapController.ItemCount();
		List<Dictionary<string, string>> itemList = csGameInfoController.GetInstance().GetItemTypeList("Item");
        List<Dictionary<string, string>> boxList = csGameInfoController.GetInstance().GetItemTypeList("Box");

        int listIndex = 0;

		string openButtonCount = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
		openButtonCount = openButtonCount.Replace("Count_", string.Empty);
		// This value has no default, so it must be stored as "Count_n" or int.Parse throws.
		int count = int.Parse(openButtonCount);

        

        for (int i = 0; i < boxList.Count; i++)
        {
            mListButton[i].gameObject.SetActive(true);
            mListButton[i].mItemInfo = boxList[i];
            mListButton[i].mListIndex = i;
            // mListIndex is the button position, and mIndex is the position inside the entry's own
            // box or item list.
            mListButton[i].mIndex = i;
            mListButton[i].RefreshInfo("Box");
            listIndex++;
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            mListButton[listIndex].gameObject.SetActive(true);
            mListButton[listIndex].mItemInfo = itemList[i];
            mListButton[listIndex].mListIndex = listIndex;
            mListButton[listIndex].mIndex = i;
            mListButton[listIndex].RefreshInfo("Item");
            listIndex++;
        }
		
		// Example: 2 boxes, 3 items and 8 unlocked slots fill buttons 0-1 with boxes, 2-4 with
		// items and 5-7 as empty, and button 8 becomes the open-slot button.
		if(listIndex < count)
		{
			for(int i = listIndex; i < count; i++)
			{
                mListButton[listIndex].gameObject.SetActive(true);
				mListButton[listIndex].EmptySlot();
				mListButton[listIndex].mListIndex = listIndex;
				listIndex++;
			}
		}

        if (listIndex < 15)
        { 
            mListButton[listIndex].gameObject.SetActive(true);
            mListButton[listIndex].OpenSlot();
            mListButton[listIndex].mListIndex = listIndex;
        }
	}
}
