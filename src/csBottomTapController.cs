/*
 * Runs the three-tab bar at the bottom of the main screen: hero, item and map. Each tab button
 * does nothing if its tab is already selected. Otherwise it shows that tab's panel and hides the
 * other two, swaps the on/off art, resizes the hit boxes and, while "TutorialSate" is not "Y",
 * sends a tutorial event to the main controller. The count methods write "(current/max)" text into
 * the tab labels. The max values come from stored strings after their "Count_" prefix is removed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// mOnObjList, mOffObjLsit, mBoxCollider, mScrollView and mListCountLabel are parallel lists
/// indexed by tab number. The loops run to mOnObjList.Count, so the other lists need at least as
/// many entries.
/// </summary>
public class csBottomTapController : csEventReceiver
{
    public csMainGameController mMainController;

    public GameObject mHeroObj = null;
    public GameObject mItemObj = null;
    public GameObject mMapObj = null;
    
    public int mSelectIndex = 0;        // 0 hero, 1 item, 2 map
    /// <summary>
    /// Tab art shown while a tab is selected; mOffObjLsit holds the art shown while it is not.
    /// </summary>
    public List<GameObject> mOnObjList = new List<GameObject>();
    public List<GameObject> mOffObjLsit = new List<GameObject>();
    public List<UILabel> mListCountLabel = new List<UILabel>();
    public List<BoxCollider> mBoxCollider = new List<BoxCollider>();
    public List<UIScrollView> mScrollView = new List<UIScrollView>();

	/// <summary>
	/// mSelectIndex starts at 0, so the hero tab counts as selected from the start. Only its label
	/// is filled here.
	/// </summary>
	void Start() 
	{
        HeroCount();
	}

    public void HeroCount()
    {
        string maxCountString = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        // Stored as "Count_N"; removing the prefix leaves the bare number, e.g. "Count_30" becomes
        // "30".
        maxCountString = maxCountString.Replace("Count_", string.Empty);

        int currentHeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
        // For example, 12 heroes and "Count_30" give "(12/30)".
        mListCountLabel[0].text = "(" + currentHeroCount.ToString() + "/" + maxCountString + ")";
    }
    
    /// <summary>
    /// Fills label 1. Items and boxes are added together against a single slot limit.
    /// </summary>
    public void ItemCount()
    {
        string maxCountString = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
        maxCountString = maxCountString.Replace("Count_", string.Empty);

        // int.Parse throws if either count is not a plain integer. For example, 12 items + 3 boxes
        // with "Count_40" give "(15/40)".
        int itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
        int boxCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
        int addCount = itemCount + boxCount;

        mListCountLabel[1].text = "(" + addCount.ToString() + "/" + maxCountString + ")";

    }
    
    /// <summary>
    /// The denominator is the literal 7, so "Count_3" shows "( 3 / 7 )".
    /// </summary>
    public void MapCount()
    {
        string strOpenCount = csPlayerSecure.GetInstance().GetString("MapOpenCount");
        strOpenCount = strOpenCount.Replace("Count_", string.Empty);
        mListCountLabel[2].text = "( " + strOpenCount + " / 7 )";
    }

    public void ButtonActionRePositionEnd()
    {
        // SetDragAmount(1, 1, false) moves the selected tab's scroll view to the far end on both
        // axes without updating its scrollbars.
        mScrollView[mSelectIndex].SetDragAmount(1.0f, 1.0f, false);        
    }

    public void ButtonActionTapHero()
    {
        // Pressing the tab that is already selected skips everything, including the sound and the
        // tutorial event.
        if (mSelectIndex != 0)
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");
            mHeroObj.SetActive(true);
            mItemObj.SetActive(false);
            mMapObj.SetActive(false);

            mSelectIndex = 0;

            // The selected tab gets the tall 120x110 collider, and every other tab gets 120x70.
            // Each tab handler then applies its own position tweaks to the unselected tabs.
            for (int i = 0; i < mOnObjList.Count; i++)
            {
                if (mSelectIndex == i)
                {
                    mOnObjList[i].SetActive(true);
                    mOffObjLsit[i].SetActive(false);

                    mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
                    mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
                }
                else
                {                    
                    mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
                    mOnObjList[i].SetActive(false);
                    mOffObjLsit[i].SetActive(true);

                    // With the hero tab selected, the item tab's off art and collider go back to
                    // the origin, undoing the offsets set by the map tab. The map tab's center is
                    // left as it was.
                    if (i == 1)
                    {
                        mOffObjLsit[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
                    }
                }
            }

            // The tutorial event is sent before the count refresh.
            string strTutorialText = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if (strTutorialText != "Y")
            {
                mMainController.mTutorialListener.Listener("HeroTapClick", null, null);
            }

            HeroCount();
        }
    }
    
    public void ButtonActionTapItem()
    {
        if (mSelectIndex != 1)
        {
            // Entering the item tab turns off the main controller's mTapItemNewObj.
            mMainController.mTapItemNewObj.SetActive(false);
            
            csBGMManager.PlayEffect("Sound_0_01_button1");
            mHeroObj.SetActive(false);
            mItemObj.SetActive(true);
            mMapObj.SetActive(false);

            mSelectIndex = 1;

            for (int i = 0; i < mOnObjList.Count; i++)
            {
                if (mSelectIndex == i)
                {
                    mOnObjList[i].SetActive(true);
                    mOffObjLsit[i].SetActive(false);

                    mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
                    mBoxCollider[i].center = new Vector3(0.0f, 0.0f, 0.0f);
                }
                else
                {                    
                    mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
                    mOnObjList[i].SetActive(false);
                    mOffObjLsit[i].SetActive(true);

                    // The unselected hero collider moves up 20 units. The map collider keeps its
                    // current center.
                    if (i == 0)
                    {
                        mBoxCollider[i].center = new Vector3(0.0f, 20.0f, 0.0f);
                    }
                }
            }
            // The item label is refreshed on every entry to this tab, because it is not filled in
            // Start.
            ItemCount();
            string strTutorialText = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if (strTutorialText != "Y")
            {
                mMainController.mTutorialListener.Listener("ItemTapClick", null, null);
            }
        }
    }
    
    /// <summary>
    /// Same pattern as the other two tabs. Here the main controller's mTapMapNewObj is turned off
    /// and the event "TutorialGoTown" is sent.
    /// </summary>
    public void ButtonActionTapMap()
    {
        if (mSelectIndex != 2)
        {
            mMainController.mTapMapNewObj.SetActive(false);

            csBGMManager.PlayEffect("Sound_0_01_button1");
            mHeroObj.SetActive(false);
            mItemObj.SetActive(false);
            mMapObj.SetActive(true);

            mSelectIndex = 2;

            for (int i = 0; i < mOnObjList.Count; i++)
            {
                if (mSelectIndex == i)
                {
                    mOnObjList[i].SetActive(true);
                    mOffObjLsit[i].SetActive(false);

                    // Unlike the other two handlers, this one sets only the size of the selected
                    // collider and keeps its existing center.
                    mBoxCollider[i].size = new Vector3(120.0f, 110.0f, 1.0f);
                }
                else
                {
                    mBoxCollider[i].size = new Vector3(120.0f, 70.0f, 1.0f);
                    mOnObjList[i].SetActive(false);
                    mOffObjLsit[i].SetActive(true);

                    if (i == 0)
                    {
                        mBoxCollider[i].center = new Vector3(0.0f, 20.0f, 0.0f);
                    }
                    else if (i == 1)
                    {
                        // While the map tab is selected, the item tab's off art sits 37 units up
                        // and its collider center 40 units up. The hero and item handlers later
                        // reset these values.
                        mOffObjLsit[i].transform.localPosition = new Vector3(0.0f, 37.0f, 0.0f);
                        mBoxCollider[i].center = new Vector3(0.0f, 40.0f, 0.0f);
                    }
                }
            }

            string strTutorialText = csPlayerSecure.GetInstance().GetString("TutorialSate");
            if (strTutorialText != "Y")
            {
                mMainController.mTutorialListener.Listener("TutorialGoTown", null, null);
            }
        }
    }
}
