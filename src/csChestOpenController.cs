/*
 * Runs a reward-chest popup from start to finish. ShowChestOpen is called first to choose the
 * plain or dragon chest and its sprites, either from a box entry in the inventory or from a fixed
 * negative index. ButtonActionBoxOpen then plays the open animation once, and the "BoxOpen" tag
 * arriving in Listener rolls the rewards from the box's table row, credits currencies immediately
 * and queues each reward in mShowList. ButtonActionNextItem steps through that queue. The final
 * Yes, Sell or Break button decides what happens to the rolled item held in mGetItemInfo. Every
 * exit path destroys the popup and refreshes whichever shop, black market, add-box and item lists
 * are open on mMainController.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// All state below belongs to one popup instance, and each closing path destroys that instance, so
/// the reward queue, rolled item and open flag start fresh each time a chest is opened.
/// </summary>
public class csChestOpenController : csEventReceiver
{
    /// <summary>
    /// Must be assigned before any button or tag is handled; it supplies the center anchor for
    /// child popups, the three popup-base slots and the lists that are refreshed on close.
    /// </summary>
    public csMainGameController mMainController;

    /// <summary>
    /// Holds the closed chest; ShowChestOpen shows it and an online "BoxOpen" tag hides it before
    /// the rewards appear.
    /// </summary>
    public GameObject mBoxObj;
    /// <summary>
    /// Tap prompt, hidden once the open animation has been triggered so it cannot be started a
    /// second time.
    /// </summary>
    public GameObject mTapObj;

    public UISprite mBoxTopSprite;
    public UISprite mBoxBottomSprite;
    /// <summary>
    /// Receives the "Open" trigger when the plain chest is the one showing.
    /// </summary>
    public Animator mBoxAnimator;

    public UISprite mDragonBoxTopSprite;
    public UISprite mDragonBoxBottomSprite;
    /// <summary>
    /// Receives the "Open" trigger when the dragon chest is the one showing.
    /// </summary>
    public Animator mDragonBoxAnimator;

    /// <summary>
    /// Shown only when mBoxType is "D", at the moment the dragon chest is hidden to reveal the
    /// rewards.
    /// </summary>
    public GameObject mGetEffectObj;

    /// <summary>
    /// Exactly one of these two chest objects is left active by ShowChestOpen, and
    /// ButtonActionBoxOpen checks which one to pick the animator.
    /// </summary>
    public GameObject mDragonChestObj;
    public GameObject mChestObj;


    /// <summary>
    /// Shown instead of any reward panel when the roll produced nothing at all.
    /// </summary>
    public GameObject mFailObj;

    public GameObject mGoldObj;
    public UILabel mGoldLabel;

    public GameObject mGemObj;
    public UILabel mGemLabel;

    public GameObject mHonorObj;
    public UILabel mHonorLabel;

    /// <summary>
    /// Used in place of the gem panel for the two box keys that pay "CurrentRainBow" instead of
    /// "CurrentGem".
    /// </summary>
    public GameObject mRainBowObj;
    public UILabel mRainBowLabel;

    public GameObject mDarkGemObj;
    public UILabel mDarkGemLabel;

    /// <summary>
    /// Turned on for every opening, whatever the result.
    /// </summary>
    public GameObject mLightObj;

    /// <summary>
    /// Item reward panel; its own UISprite is reskinned with the "Item_Bg_" background of the
    /// item's grade.
    /// </summary>
    public GameObject mItemObj;
    public UISprite mItemSprite;
    public UILabel mItemNameLabel;
    public UILabel mItemClassLabel;


    /// <summary>
    /// Final confirm button, shown once the last queued reward is on screen or when nothing was
    /// won.
    /// </summary>
    public GameObject mYesObj;
    /// <summary>
    /// Advances through mShowList; hidden when the last entry has been shown.
    /// </summary>
    public GameObject mNextButton;

    /// <summary>
    /// Not read by this class except to hand it on to the break panel.
    /// </summary>
    public bool mPopupState;

    /// <summary>
    /// Zero or above, it is the position of the opened box in the mType inventory list; negative
    /// values select one of the fixed chests in ShowChestOpen.
    /// </summary>
    private int mIndex;


    /// <summary>
    /// Set on the first successful open tap and never cleared, so one popup plays the open
    /// animation only once.
    /// </summary>
    private bool mIsBoxOpen;
    /// <summary>
    /// "N" for a plain chest, "D" for a dragon chest; BoxOpen uses "D" to show the extra effect.
    /// </summary>
    private string mBoxType = string.Empty;

    /// <summary>
    /// Chest class, used only as the suffix of the event name logged when the box is opened.
    /// </summary>
    private string mClass = string.Empty;
    /// <summary>
    /// Index of the next mShowList entry to display; equal to the list count once everything has
    /// been shown.
    /// </summary>
    private int mShowItemIndex;

    /// <summary>
    /// Rewards in the order they are rolled; each entry has "Type" plus either "Value" for
    /// currencies or "Key" and "Level" for an item.
    /// </summary>
    private List<Dictionary<string, string>> mShowList = new List<Dictionary<string, string>>();
    /// <summary>
    /// Row key into the "Box" table that defines drop chances and amounts.
    /// </summary>
    private string mBoxKey = string.Empty;
    /// <summary>
    /// The single rolled item waiting for the player's keep, sell or break choice; empty when no
    /// item dropped or once the choice is made.
    /// </summary>
    private Dictionary<string, string> mGetItemInfo = new Dictionary<string, string>();
    /// <summary>
    /// Inventory list name used together with mIndex to look the opened box up.
    /// </summary>
    private string mType = string.Empty;
    /// <summary>
    /// Sets up the closed chest. It must run before the open button or the "BoxOpen" tag, because
    /// it stores the key, index, type and class those steps rely on.
    /// </summary>
    public void ShowChestOpen(string _boxKey, int _index, string _type)
    {
        // Reset to the plain chest here; only the dragon branches below switch it to "D".
        mBoxType = "N";

        csBGMManager.PlayEffect("Sound_0_02_boxopen");

        mBoxKey = _boxKey;
        mBoxObj.SetActive(true);

        mIndex = _index;
        mType = _type;
        // Non-negative indices read the real box entry; negative indices fall through to the fixed
        // chest table in the else branch.
        if (_index > -1)
        {
            mDragonChestObj.SetActive(false);
            mChestObj.SetActive(true);

            // The entry must carry "Class", and for plain chests also "Top" and "Bottom" sprite
            // names.
            var info = csGameInfoController.GetInstance().GetItemInfo(_type, _index);
            mClass = info["Class"];
            // These six classes use the dragon chest object, whose sprite names are built from a
            // short code instead of being read from the entry.
            if (mClass == "D_R" || mClass == "D_B" || mClass == "D_W" || mClass == "D_G" || mClass == "DDR"
                || mClass == "D_E")
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                // Maps the class to the sprite code, e.g. "D_E" becomes "A", giving "box_A_2" for
                // the lid and "box_A_1" for the base; "D_R" and "DDR" share the "R" sprites.
                var type = string.Empty;
                if (mClass == "D_R" || mClass == "DDR")
                {
                    type = "R";
                }
                else if (mClass == "D_B")
                {
                    type = "DB";
                }
                else if (mClass == "D_W")
                {
                    type = "DW";
                }
                else if (mClass == "D_G")
                {
                    type = "G";
                }
                else if (mClass == "D_E")
                {
                    type = "A";
                }
                mDragonBoxTopSprite.spriteName = "box_" + type + "_2";
                mDragonBoxBottomSprite.spriteName = "box_" + type + "_1";
            }
            else
            {
                // Plain chests take their lid and base sprites straight from the inventory entry.
                mBoxTopSprite.spriteName = info["Top"];
                mBoxBottomSprite.spriteName = info["Bottom"];
            }
        }
        else
        {
            mDragonChestObj.SetActive(false);
            mChestObj.SetActive(true);

            // Each fixed index sets the plain chest sprites and a class; an index below -11
            // matches no branch, so the sprites and mClass keep their earlier values.
            if (_index == -1)
            {
                mBoxTopSprite.spriteName = "box_A_2";
                mBoxBottomSprite.spriteName = "box_A_1";
                mClass = "A";
            }
            else if (_index == -2)
            {
                mBoxTopSprite.spriteName = "box_B_2";
                mBoxBottomSprite.spriteName = "box_B_1";
                mClass = "B";
            }
            else if (_index == -3)
            {
                mBoxTopSprite.spriteName = "box_S_2";
                mBoxBottomSprite.spriteName = "box_S_1";
                mClass = "S";
            }
            else if (_index == -4)
            {
                mBoxTopSprite.spriteName = "box_W_2";
                mBoxBottomSprite.spriteName = "box_W_1";
                mClass = "W";
            }
            else if (_index == -5)
            {
                mBoxTopSprite.spriteName = "box_X_2";
                mBoxBottomSprite.spriteName = "box_X_1";
                mClass = "X";
            }
            else if (_index == -6)
            {
                mBoxTopSprite.spriteName = "box_XX_2";
                mBoxBottomSprite.spriteName = "box_XX_1";
                mClass = "XX";
            }
            else if (_index == -7)
            {
                mBoxTopSprite.spriteName = "box_Y_2";
                mBoxBottomSprite.spriteName = "box_Y_1";
                mClass = "Y";
            }
            else if (_index == -8)
            {
                // Indices -8 to -11 are dragon chests: they switch objects, set mBoxType to "D"
                // and give a dragon class such as "D_R".
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_R_2";
                mDragonBoxBottomSprite.spriteName = "box_R_1";
                mClass = "D_R";
            }
            else if (_index == -9)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_DB_2";
                mDragonBoxBottomSprite.spriteName = "box_DB_1";
                mClass = "D_B";
            }
            else if (_index == -10)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_G_2";
                mDragonBoxBottomSprite.spriteName = "box_G_1";
                mClass = "D_G";
            }
            else if (_index == -11)
            {
                mBoxType = "D";
                mDragonChestObj.SetActive(true);
                mChestObj.SetActive(false);

                mDragonBoxTopSprite.spriteName = "box_DW_2";
                mDragonBoxBottomSprite.spriteName = "box_DW_1";
                mClass = "D_W";
            }
        }
        // The weekly quest count goes up as soon as the chest is shown, before it is actually
        // opened.
        csWeekQuestController.GetInstance().SetQuestCount("4", 1);
    }

    /// <summary>
    /// Handles the two tags this popup reacts to; any other tag, including "ItemSellNo", falls
    /// through the switch and does nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        switch (_tag)
        {
            case "BoxOpen":
                // Rewards are rolled only while online; offline the popup closes without calling
                // BoxOpen, so nothing is credited and the box entry is not touched.
                if (CheckNetwork())
                {
                    mBoxObj.SetActive(false);
                    BoxOpen();
                }
                else
                {
                    // Unity's Destroy takes effect at the end of the frame, so the refresh calls
                    // after it still run against the live main controller.
                    Destroy(gameObject);
                    mMainController.RefreshCharge();
                    // The main controller's popup flag is cleared only if no shop, black market or
                    // add-box popup is still open; otherwise it stays set for them.
                    if (mMainController.mPopupController.mShopController == null &&
                        mMainController.mPopupController.mBlackMarketController == null &&
                        mMainController.mPopupController.mAddBoxPopupController == null)
                    {
                        mMainController.mPopupState = false;
                    }

                    if (mMainController.mPopupController.mBlackMarketController != null)
                    {
                        mMainController.mPopupController.mBlackMarketController.RefreshCharge();
                    }

                    if (mMainController.mPopupController.mShopController != null)
                    {
                        mMainController.mPopupController.mShopController.RefreshCharge(false);
                    }

                    if (mMainController.mItemButtonController != null)
                    {
                        mMainController.mItemButtonController.RefreshList();
                    }

                    if (mMainController.mPopupController.mAddBoxPopupController != null)
                    {
                        mMainController.mPopupController.mAddBoxPopupController.RefreshList();
                    }
                }
                break;

            // Confirmation from the sell popup; requires mGetItemInfo to still hold the rolled
            // item's "Key".
            case "ItemSellYes":
                csWeekQuestController.GetInstance().SetQuestCount("10", 1);
                // The item's "Price" column from the item table is credited as honor, passed along
                // as the raw string.
                var info = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mGetItemInfo["Key"]);
                var honor = info["Price"];
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", honor, false);
                // Clearing here means the item is not added to the inventory or mailed, because
                // the popup closes without ButtonActionYes running.
                mGetItemInfo.Clear();

                Destroy(gameObject);

                mMainController.RefreshCharge();
                if (mMainController.mPopupController.mShopController == null &&
                    mMainController.mPopupController.mBlackMarketController == null &&
                    mMainController.mPopupController.mAddBoxPopupController == null)
                {
                    mMainController.mPopupState = false;
                }

                if (mMainController.mPopupController.mBlackMarketController != null)
                {
                    mMainController.mPopupController.mBlackMarketController.RefreshCharge();
                }

                if (mMainController.mPopupController.mShopController != null)
                {
                    mMainController.mPopupController.mShopController.RefreshCharge(false);
                }

                if (mMainController.mItemButtonController != null)
                {
                    mMainController.mItemButtonController.RefreshList();
                }

                if (mMainController.mPopupController.mAddBoxPopupController != null)
                {
                    mMainController.mPopupController.mAddBoxPopupController.RefreshList();
                }

                break;
        }
    }

    /// <summary>
    /// Keeps the rolled item, if any, then closes the popup and refreshes dependent screens.
    /// </summary>
    public void ButtonActionYes()
    {
        if (mGetItemInfo.Count > 0)
        {
            // The slot total is stored as text such as "Count_20", so the prefix is stripped
            // before parsing; int.Parse throws if the remainder is not a number.
            var slotCountText = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
            slotCountText = slotCountText.Replace("Count_", "");
            var count = int.Parse(slotCountText);
            // The item fits only if the slot total is strictly greater than boxes plus items held,
            // e.g. 20 slots with 12 boxes and 8 items gives 20 > 20 as false, so the item is
            // mailed.
            if (count > int.Parse(csGameInfoController.GetInstance().GetItemCount("Box")) +
                int.Parse(csGameInfoController.GetInstance().GetItemCount("Item")))
            {
                if (mGetItemInfo.Count > 0)
                {
                    csGameInfoController.GetInstance().AddItemInfo("Item", mGetItemInfo);
                }
            }
            else
            {
                // When slots are full the item is sent as a local mail of one "Item" with the
                // rolled key instead of being lost.
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_705"), LO.UILabelString("Text_1_701"),
                    "Item", mGetItemInfo["Key"], "1");
            }
        }

        // Cleared on every path so a second tap cannot add the same item again.
        mGetItemInfo.Clear();

        csBGMManager.PlayEffect("Sound_0_01_button1");

        // Tutorial 체크
        var tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        // While the tutorial is not finished, the tutorial listener is told the chest step is
        // done.
        if (tutorialState != "Y")
        {
            mMainController.mTutorialListener.Listener("BoxOpenClear");
        }


        // Same refresh sequence as the other exits; the item just added must be counted before the
        // item button list is rebuilt.
        if (mMainController.mPopupController.mShopController == null &&
            mMainController.mPopupController.mBlackMarketController == null &&
            mMainController.mPopupController.mAddBoxPopupController == null)
        {
            mMainController.mPopupState = false;
        }

        if (mMainController.mPopupController.mBlackMarketController != null)
        {
            mMainController.mPopupController.mBlackMarketController.RefreshCharge();
        }

        if (mMainController.mPopupController.mShopController != null)
        {
            mMainController.mPopupController.mShopController.RefreshCharge(false);
        }

        if (mMainController.mItemButtonController != null)
        {
            mMainController.mItemButtonController.RefreshList();
        }

        if (mMainController.mPopupController.mAddBoxPopupController != null)
        {
            mMainController.mPopupController.mAddBoxPopupController.RefreshList();
        }

        // Refreshes hero items after the inventory change, before the popup is destroyed.
        mMainController.HeroItemRefresh();

        Destroy(gameObject);
    }


    /// <summary>
    /// Opens a confirm popup for selling the rolled item; nothing happens when no item was rolled,
    /// and this popup stays open behind it.
    /// </summary>
    public void ButtonActionSell()
    {
        if (mGetItemInfo.Count > 0)
        {
            var popup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
            popup.transform.parent = mMainController.mAnchor_Center;
            popup.transform.localScale = new Vector3(1f, 1f, 1f);
            popup.transform.localPosition = Vector3.zero;
            // This popup is the listener, and the tags it hands over match the "ItemSellYes" case
            // in Listener.
            popup.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_353"), "ItemSellYes"
                , "ItemSellNo", false);
            // Registers the confirm popup in the first free of the three popup-base slots; if all
            // three are taken it is not registered anywhere.
            if (mMainController.mPopupController.mPopupBase_1 == null)
                mMainController.mPopupController.mPopupBase_1 = popup.GetComponent<csSlotBuyPopup>();
            else if (mMainController.mPopupController.mPopupBase_2 == null)
                mMainController.mPopupController.mPopupBase_2 = popup.GetComponent<csSlotBuyPopup>();
            else if (mMainController.mPopupController.mPopupBase_3 == null)
                mMainController.mPopupController.mPopupBase_3 = popup.GetComponent<csSlotBuyPopup>();
        }
    }

    /// <summary>
    /// Hands over to the item break panel, but only while online; offline it shows a system message
    /// and stays open.
    /// </summary>
    public void ButtonActionBreak()
    {
        if (CheckNetwork())
        {
            var breakController =
                csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ItemCrashPanel");
            breakController.transform.parent = mMainController.mAnchor_Center;
            breakController.transform.localScale = new Vector3(1f, 1f, 1f);
            breakController.transform.localPosition = Vector3.zero;

            var controller = breakController.GetComponent<csItemBreakController>();
            controller.mMainController = mMainController;

            // The break panel is given the current number of items held, read from the item count
            // string: the place of the rolled item, which joins them so it can be broken.
            var itemCount = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
            if (mGetItemInfo.Count > 0)
                csGameInfoController.GetInstance().AddItemInfo("Item", mGetItemInfo);

            controller.ShowItemBreak(itemCount);
            // Passes this popup's state flag on to the break panel.
            controller.mIsPopupState = mPopupState;

            if (mMainController.mPopupController.mPopupBase_1 == null)
                mMainController.mPopupController.mPopupBase_1 = controller;
            else if (mMainController.mPopupController.mPopupBase_2 == null)
                mMainController.mPopupController.mPopupBase_2 = controller;
            else if (mMainController.mPopupController.mPopupBase_3 == null)
                mMainController.mPopupController.mPopupBase_3 = controller;


            // This popup closes as soon as the break panel has been set up and registered.
            Destroy(gameObject);
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"));
        }
    }

    /// <summary>
    /// Treats both Wi-Fi/LAN and mobile data as online; only NotReachable, which falls to the
    /// default case, counts as offline.
    /// </summary>
    private bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Starts the open animation; it does nothing while offline or once the chest has already been
    /// tapped.
    /// </summary>
    public void ButtonActionBoxOpen()
    {
        if (CheckNetwork())
        {
            if (!mIsBoxOpen)
            {
                csBGMManager.PlayEffect("Sound_0_01_button1");


                mIsBoxOpen = true;

                // Triggers whichever chest ShowChestOpen left active; if neither is active, only
                // the flag and tap prompt change.
                if (mChestObj.activeSelf)
                {
                    mBoxAnimator.SetTrigger("Open");
                }
                else if (mDragonChestObj.activeSelf)
                {
                    mDragonBoxAnimator.SetTrigger("Open");
                }

				
                mTapObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rolls and credits every reward for mBoxKey, fills mShowList and mGetItemInfo, shows the
    /// first reward and saves. It runs once per popup, because the item rolls use Dictionary.Add
    /// and would throw on a second fill of mGetItemInfo.
    /// </summary>
    private void BoxOpen()
    {
        csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

        // Only an inventory box, meaning a non-negative index, is passed to SellItem with its
        // stored entry; fixed chests skip this.
        if (mIndex > -1)
        {
            var info = csGameInfoController.GetInstance().GetRealItemInfo(mType, mIndex);
            csGameInfoController.GetInstance().SellItem(mType, info);
        }
        mLightObj.SetActive(true);
        // Dragon chests hide their chest object and play the extra get effect.
        if (mBoxType == "D")
        {
            mGetEffectObj.SetActive(true);
            mDragonChestObj.SetActive(false);
        }


        Debug.Log("BoxKey === " + mBoxKey);
        // Every column read below must exist in the box row, and the numeric ones must parse as
        // floats, or this throws before anything is credited.
        var boxInfo = csGameInfoController.GetInstance().GetItemXmlInfo("Box", mBoxKey);

        var goldPer = float.Parse(boxInfo["GoldPer"]);
        var gemPer = float.Parse(boxInfo["GemPer"]);
        var honorPer = float.Parse(boxInfo["HonorPer"]);
        var darkGemPer = float.Parse(boxInfo["DarkGemPer"]);

        // Item grades use cumulative thresholds on one 0 to 100 roll, e.g. B=50, A=30, S=15 gives
        // bounds 50, 80 and 95, so a roll of 85 drops an S item and a roll of 96 drops nothing.
        var tresure_B = float.Parse(boxInfo["Tresuer_B"]);
        var tresure_A = float.Parse(boxInfo["Tresuer_A"]) + tresure_B;
        var tresure_S = float.Parse(boxInfo["Tresuer_S"]) + tresure_A;

        float tresure_SS = 0;
        float tresure_CS = 0;
        float tresure_RS = 0;
        float tresure_RJ = 0;

        // The higher tiers stay at zero when their column is the text "0"; any other value, even
        // "0.0", extends the chain.
        if (boxInfo["Tresuer_SS"] != "0")
        {
            tresure_SS = tresure_S + float.Parse(boxInfo["Tresuer_SS"]);
        }
        if (boxInfo["Tresuer_CS"] != "0")
        {
            // CS and RS are both stacked on top of the SS bound, so their ranges start at the same
            // point and the CS branch, tested first, wins any roll in the overlap.
            tresure_CS = tresure_SS + float.Parse(boxInfo["Tresuer_CS"]);
        }
        if (boxInfo["Tresuer_RS"] != "0")
        {
            tresure_RS = tresure_SS + float.Parse(boxInfo["Tresuer_RS"]);
        }
        if (boxInfo["Tresuer_RJ"] != "0")
        {
            // RJ extends from the RS bound; when RS is "0" it starts from zero instead, e.g. RJ=5
            // with no RS gives a bound of 5.
            tresure_RJ = tresure_RS + float.Parse(boxInfo["Tresuer_RJ"]);
        }

        // Each currency has its own independent roll from 1 to 101 against a percentage, e.g.
        // GoldPer 30 pays on rolls up to 30, and GoldPer 0 never pays.
        var goldCheck = Random.Range(1f, 101f);
        var gemCheck = Random.Range(1f, 101f);
        var honorCheck = Random.Range(1f, 101f);
        var darkGemCheck = Random.Range(1f, 101f);

        // A single roll decides the item grade for all tiers.
        var treusreCheck = Random.Range(0f, 100f);

        var language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        // An unset language falls back to "kr", which picks the "Name_kr" column for item names.
        if (language == string.Empty)
        {
            language = "kr";
        }

        // Tutorial 체크
        var tutorialState = csPlayerSecure.GetInstance().GetString("TutorialSate");
        // During the tutorial the random table is skipped: fixed gold, gem and honor amounts are
        // credited and queued, and no item is ever dropped.
        if (tutorialState != "Y")
        {
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "100100100", false);

            var goldInfo = new Dictionary<string, string>();
            goldInfo.Add("Type", "Gold");
            goldInfo.Add("Value", "100100100");

            mShowList.Add(goldInfo);

            csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "100100100", false);

            goldInfo = new Dictionary<string, string>();
            goldInfo.Add("Type", "Gem");
            goldInfo.Add("Value", "100100100");

            mShowList.Add(goldInfo);


            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "100100100", false);
            goldInfo = new Dictionary<string, string>();
            goldInfo.Add("Type", "Honor");
            goldInfo.Add("Value", "100100100");

            mShowList.Add(goldInfo);
        }
        else
        {
            // 트레져
            // Gold
            if (goldPer >= goldCheck)
            {
                // The amount column must read "min-max"; integer Random.Range excludes the max, so
                // "100-200" pays 100 to 199, and a string with no dash throws.
                var getItemValue = boxInfo["Gold"];
                var getValue = getItemValue.Split('-');

                var value = Random.Range(int.Parse(getValue[0]), int.Parse(getValue[1]));
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", value.ToString(), false);

                var goldInfo = new Dictionary<string, string>();
                goldInfo.Add("Type", "Gold");
                goldInfo.Add("Value", value.ToString());

                mShowList.Add(goldInfo);
            }

            // 보석
            if (gemPer >= gemCheck)
            {
                var getItemValue = boxInfo["Gem"];
                var getValue = getItemValue.Split('-');

                // Same "min-max" rule as gold, with the max excluded.
                var value = Random.Range(int.Parse(getValue[0]), int.Parse(getValue[1]));

                var gemInfo = new Dictionary<string, string>();

                // Two box keys pay their gem roll as rainbow currency and queue it as "RainBow",
                // so the display shows the rainbow panel.
                if (mBoxKey != ("Box_8_5") && mBoxKey != ("Box_0_7"))
                {
                    csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", value.ToString(), false);
                    gemInfo.Add("Type", "Gem");
                    gemInfo.Add("Value", value.ToString());
                }
                else
                {
                    csCashItemInfoManager.GetInstance().AddItemCount("CurrentRainBow", value.ToString(), false);
                    gemInfo.Add("Type", "RainBow");
                    gemInfo.Add("Value", value.ToString());
                }

                mShowList.Add(gemInfo);
            }

            // 명예
            if (honorPer >= honorCheck)
            {
                var getItemValue = boxInfo["Honor"];
                var getValue = getItemValue.Split('-');

                // Honor amount uses the same "min-max" parsing as the other currencies.
                var value = Random.Range(int.Parse(getValue[0]), int.Parse(getValue[1]));

                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", value.ToString(), false);

                var honorInfo = new Dictionary<string, string>();
                honorInfo.Add("Type", "Honor");
                honorInfo.Add("Value", value.ToString());

                mShowList.Add(honorInfo);
            }

            // 어둠의보석
            if (darkGemPer >= darkGemCheck)
            {
                var getItemValue = boxInfo["DarkGem"];
                var getValue = getItemValue.Split('-');

                // Dark gem amount uses the same "min-max" parsing.
                var value = Random.Range(int.Parse(getValue[0]), int.Parse(getValue[1]));

                csCashItemInfoManager.GetInstance().AddItemCount("CurrentDarkGem", value.ToString(), false);

                var darkGemInfo = new Dictionary<string, string>();
                darkGemInfo.Add("Type", "DarkGem");
                darkGemInfo.Add("Value", value.ToString());

                mShowList.Add(darkGemInfo);
            }

            // 아이템 - B
            if (tresure_B > 0 || boxInfo["Tresuer_SS"] != "0" || boxInfo["Tresuer_CS"] == "100" ||
                boxInfo["Tresuer_RS"] == "100")
            {
                // The item block runs if the B tier is non-zero, SS is set, or CS or RS is exactly
                // "100"; inside it each grade tests its slice of the cumulative bounds.
                if (treusreCheck < tresure_B)
                {
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_B"] != "all")
                    {
                        // A code list such as "03_15" is split on underscores and one code is
                        // picked uniformly to form the key "Item_Type_03".
                        codeList = boxInfo["Tresuer_Code_B"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        // The same key goes to both the display entry and mGetItemInfo; Add throws
                        // if a key is already there, so this depends on mGetItemInfo starting
                        // empty.
                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // "all" picks from 1 to 27 and maps n to (n-1)*3+1, e.g. 2 gives 4 and 27
                        // gives 79; 1 stays 1.
                        itemRoll = Random.Range(1, 28);
                        if (itemRoll > 1)
                        {
                            var zeroBasedRoll = itemRoll - 1;
                            itemRoll = zeroBasedRoll*3 + 1;
                        }
                        // Results of 25, 26 or 27 are replaced with 22, e.g. a pick of 9 gives 25
                        // and becomes 22.
                        if (itemRoll == 87)
                        {
                            itemRoll = 86;
                        }
                        else if (itemRoll == 25 || itemRoll == 26 || itemRoll == 27)
                        {
                            itemRoll = 22;
                        }

                        var itemCode = itemRoll.ToString();

                        // Single digits are padded so keys read "Item_Type_01" rather than
                        // "Item_Type_1".
                        if (itemCode.Length == 1)
                        {
                            itemCode = "0" + itemCode;
                        }

                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }
                else if (treusreCheck >= tresure_B && treusreCheck < tresure_A)
                {
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_A"] != "all")
                    {
                        codeList = boxInfo["Tresuer_Code_A"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // For A, "all" maps n to n*3-1, e.g. 2 gives 5 and 27 gives 80, while a
                        // pick of 1 becomes 2.
                        itemRoll = Random.Range(1, 28);

                        if (itemRoll > 1)
                        {
                            itemRoll = (itemRoll * 3) - 1;
                        }
                        else
                        {
                            itemRoll = 2;
                        }
                        // A pick of 9 gives 26, which is replaced with 23.
                        if (itemRoll == 87)
                        {
                            itemRoll = 86;
                        }
                        else if (itemRoll == 25 || itemRoll == 26 || itemRoll == 27)
                        {
                            itemRoll = 23;
                        }

                        var itemCode = itemRoll.ToString();

                        if (itemCode.Length == 1)
                        {
                            itemCode = "0" + itemCode;
                        }

                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }
                else if (treusreCheck >= tresure_A && treusreCheck < tresure_S)
                {
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_S"] != "all")
                    {
                        codeList = boxInfo["Tresuer_Code_S"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // For S, "all" picks from 3 to 38: 3 stays 3, picks 30 and up add 52 (30
                        // gives 82, 35 gives 87 and then 86), and picks 4 to 29 are tripled (4
                        // gives 12, 9 gives 27 and then 24).
                        itemRoll = Random.Range(3, 39);
                        if (itemRoll > 3)
                        {
                            if (itemRoll >= 30)
                            {
                                itemRoll = itemRoll + 52;
                            }
                            else
                            {
                                itemRoll = itemRoll + (itemRoll*2);
                            }
                        }
                        if (itemRoll == 87)
                        {
                            itemRoll = 86;
                        }
                        else if (itemRoll == 25 || itemRoll == 26 || itemRoll == 27)
                        {
                            itemRoll = 24;
                        }
                        var itemCode = itemRoll.ToString();

                        if (itemCode.Length == 1)
                        {
                            itemCode = "0" + itemCode;
                        }

                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }
                else if (treusreCheck >= tresure_S && boxInfo["Tresuer_SS"] != "0" && treusreCheck < tresure_SS)
                {
                    // The SS slice only counts when its column is set, with the roll between the S
                    // and SS bounds.
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_SS"] != "all")
                    {
                        codeList = boxInfo["Tresuer_Code_SS"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        // With "all", the SS range depends on the box key; for example "Box_7_5"
                        // draws 91 to 99 and turns 98 and 99 into 115 and 116.
                        if (mBoxKey == ("Box_7_5"))
                        {
                            itemRoll = Random.Range(91, 100);
                            if (itemRoll == 98)
                            {
                                itemRoll = 115;
                            }
                            else if (itemRoll == 99)
                            {
                                itemRoll = 116;
                            }
                        }
                        else if (mBoxKey == ("Box_8_5"))
                        {
                            // "Box_8_5" draws 98 to 104, turning 103 and 104 into 113 and 114.
                            itemRoll = Random.Range(98, 105);

                            if (itemRoll == 103)
                            {
                                itemRoll = 113;
                            }
                            else if (itemRoll == 104)
                            {
                                itemRoll = 114;
                            }
                        }
                        else if (mBoxKey == ("Box_0_5"))
                        {
                            itemRoll = Random.Range(91, 108);
                        }
                        else if (mBoxKey.Contains("10"))
                        {
                            itemRoll = Random.Range(91, 103);
                        }
                        else if (mBoxKey == ("Box_11_1") || mBoxKey == ("Box_11_2"))
                        {
                            itemRoll = Random.Range(91, 103);
                        }
                        else if (mBoxKey == ("Box_12_1"))
                        {
                            itemRoll = Random.Range(91, 103);
                        }
                        else
                        {
                            itemRoll = Random.Range(91, 103);
                        }

                        var itemCode = itemRoll.ToString();
                        if (itemCode.Length == 1)
                        {
                            itemCode = "0" + itemCode;
                        }

                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }
                else if (treusreCheck >= tresure_SS && boxInfo["Tresuer_CS"] != "0" && treusreCheck < tresure_CS)
                {
                    // CS picks from its code list or, with "all", from 103 to 107.
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_CS"] != "all")
                    {
                        codeList = boxInfo["Tresuer_Code_CS"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                    }
                    else
                    {
                        itemRoll = Random.Range(103, 108);
                        var itemCode = itemRoll.ToString();
                        if (itemCode.Length == 1)
                        {
                            itemCode = "0" + itemCode;
                        }
                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                    }

                    Debug.Log(mGetItemInfo["Key"]);

                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }
                else if (treusreCheck >= tresure_SS && boxInfo["Tresuer_RS"] != "0" && treusreCheck < tresure_RS)
                {
                    // RS is reached only when the roll is above the SS bound but not taken by CS;
                    // it picks from 108 to 112 with "all".
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_RS"] != "all")
                    {
                        codeList = boxInfo["Tresuer_Code_RS"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                        // RS and RJ items also carry an upgrade value of "0" into mGetItemInfo,
                        // and that value is stored or mailed with the item; the display entry does
                        // not get it.
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }
                    else
                    {
                        itemRoll = Random.Range(108, 113);
                        var itemCode = itemRoll.ToString();
                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }

                    Debug.Log(mGetItemInfo["Key"]);
                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }
                else if (treusreCheck >= tresure_RS && boxInfo["Tresuer_RJ"] != "0" && treusreCheck < tresure_RJ)
                {
                    // RJ covers the slice from the RS bound up to its own bound and picks from 113
                    // to 116 with "all".
                    var itemInfo = new Dictionary<string, string>();
                    var itemRoll = 0;
                    var codeList = new string[0];
                    if (boxInfo["Tresuer_Code_RJ"] != "all")
                    {
                        codeList = boxInfo["Tresuer_Code_RJ"].Split('_');
                        itemRoll = Random.Range(0, codeList.Length);
                        itemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + codeList[itemRoll]);
                        mGetItemInfo.Add("Level", "1");
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }
                    else
                    {
                        itemRoll = Random.Range(113, 117);
                        var itemCode = itemRoll.ToString();
                        itemInfo.Add("Key", "Item_Type_" + itemCode);
                        itemInfo.Add("Level", "1");

                        mGetItemInfo.Add("Key", "Item_Type_" + itemCode);
                        mGetItemInfo.Add("Level", "1");
                        mGetItemInfo.Add("UpgradeValue", "0");
                    }

                    Debug.Log(mGetItemInfo["Key"]);
                    itemInfo.Add("Type", "Item");
                    mShowList.Add(itemInfo);
                }

                // Hero items are refreshed whenever the item block ran, even when the roll fell
                // outside every slice and no item dropped.
                mMainController.HeroItemRefresh();
            }
        }

        // The first reward is shown right away and consumes index 0, so the Next button starts
        // from the second entry.
        if (mShowList.Count > 0)
        {
            mNextButton.SetActive(true);

            if (mShowList[0]["Type"] == "Gold")
            {
                mGoldObj.SetActive(true);
                mGoldLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "Gem")
            {
                mGemObj.SetActive(true);
                mGemLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "Honor")
            {
                mHonorObj.SetActive(true);
                mHonorLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "RainBow")
            {
                mRainBowObj.SetActive(true);
                mRainBowLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "DarkGem")
            {
                mDarkGemObj.SetActive(true);
                mDarkGemLabel.text = mShowList[0]["Value"];
            }
            else if (mShowList[0]["Type"] == "Item")
            {
                mItemObj.SetActive(true);

                // The item table row must have "Class", "Icon" and a "Name_" column for the
                // current language.
                var info = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mShowList[0]["Key"]);

                mItemClassLabel.text = ConverterClass(info["Class"]);
                mItemNameLabel.text = info["Name_" + language];
                mItemSprite.spriteName = info["Icon"];
                mItemObj.GetComponent<UISprite>().spriteName = "Item_Bg_" + info["Class"];
            }

            mShowItemIndex++;

            // With a single reward, the Next button is swapped for Yes immediately and the item
            // lists are refreshed.
            if (mShowItemIndex == mShowList.Count)
            {
                mNextButton.SetActive(false);
                mYesObj.SetActive(true);
                
                if (mMainController.mItemButtonController != null)
                {
                    mMainController.mItemButtonController.RefreshList();
                }

                if (mMainController.mPopupController.mAddBoxPopupController != null)
                {
                    mMainController.mPopupController.mAddBoxPopupController.RefreshList();
                }
            }
        }
        else
        {
            // Nothing rolled: the fail panel and Yes are shown and mShowList stays empty.
            mFailObj.SetActive(true);
            mYesObj.SetActive(true);
        }

        // Currency totals are refreshed after all credits, then the opening is logged under the
        // chest class and the data is saved.
        mMainController.RefreshCharge();

        // 상자오픈 기록
        csSolrofenInAppManager.GetInstance().AdBrixState_retention("OpenBox_AND_"+mClass);
        csDataReadWriteManager.GetInstance().SaveData(true);
    }

    /// <summary>
    /// Wraps the known grades C, B, A, S and SS in NGUI color tags for the class label; any other
    /// class string is returned unchanged.
    /// </summary>
    private string ConverterClass(string _class)
    {
        if (_class == "C")
        {
            _class = "[E8CA97FF]C";
        }
        else if (_class == "B")
        {
            _class = "[21BFFAFF]B";
        }
        else if (_class == "A")
        {
            _class = "[FA4826FF]A";
        }
        else if (_class == "S")
        {
            _class = "[FDB349FF]S";
        }
        else if (_class == "SS")
        {
            _class = "[FE27E8FF]SS";
        }

        return _class;
    }

    /// <summary>
    /// Shows the next queued reward and, once all have been shown, swaps Next for Yes.
    /// </summary>
    public void ButtonActionNextItem()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (mShowItemIndex < mShowList.Count)
        {
            csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");

            // Rewards are queued in a fixed order (gold, gem or rainbow, honor, dark gem, item),
            // so each branch hides only the panels that can come before it, and no gold branch is
            // needed because gold can only be first.
            if (mShowList[mShowItemIndex]["Type"] == "Gem")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(true);
                mGemLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if (mShowList[mShowItemIndex]["Type"] == "RainBow")
            {
                mGoldObj.SetActive(false);
                mRainBowObj.SetActive(true);
                mRainBowLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if (mShowList[mShowItemIndex]["Type"] == "Honor")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(false);
                mRainBowObj.SetActive(false);
                mHonorObj.SetActive(true);
                mHonorLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if (mShowList[mShowItemIndex]["Type"] == "DarkGem")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(false);
                mRainBowObj.SetActive(false);
                mHonorObj.SetActive(false);
                mDarkGemObj.SetActive(true);
                mDarkGemLabel.text = mShowList[mShowItemIndex]["Value"];
            }
            else if (mShowList[mShowItemIndex]["Type"] == "Item")
            {
                mGoldObj.SetActive(false);
                mGemObj.SetActive(false);
                mRainBowObj.SetActive(false);
                mHonorObj.SetActive(false);
                mDarkGemObj.SetActive(false);
                mItemObj.SetActive(true);

                // Same empty-language fallback to "kr" as in BoxOpen.
                var language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                if (language == string.Empty)
                {
                    language = "kr";
                }

                var info = csGameInfoController.GetInstance().GetItemXmlInfo("Item", mShowList[mShowItemIndex]["Key"]);

                mItemClassLabel.text = ConverterClass(info["Class"]);
                mItemNameLabel.text = info["Name_" + language];
                mItemSprite.spriteName = info["Icon"];
                mItemObj.GetComponent<UISprite>().spriteName = "Item_Bg_" + info["Class"];
            }

            // Advances only when an entry was shown, so extra taps past the end do not move the
            // index.
            mShowItemIndex++;
        }

        // Also runs on taps after the end, which just repeats the Yes switch and the list refresh.
        if (mShowItemIndex == mShowList.Count)
        {
            mNextButton.SetActive(false);
            mYesObj.SetActive(true);
            
            if (mMainController.mItemButtonController != null)
            {
                mMainController.mItemButtonController.RefreshList();
            }

            if (mMainController.mPopupController.mAddBoxPopupController != null)
            {
                mMainController.mPopupController.mAddBoxPopupController.RefreshList();
            }
        }
    }
}
