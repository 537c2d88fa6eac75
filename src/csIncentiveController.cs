/*
 * Runs the milestone reward board. The number of claimed tiers is saved as a "Count_N" string in
 * csPlayerSecure, and tier N becomes claimable once the YearSalary item count reaches that tier's
 * threshold. Each time the object is enabled, and after every claim attempt, ShowIncentivePopup
 * recomputes mGetState from the saved count and then marks every tier below it as done.
 * ButtonActionGet acts only while mGetState is true. It checks any room a reward needs (chest
 * slots or a hero slot), advances and saves the count plus a per-tier "Y" flag, grants the reward
 * and spawns a result popup. Hero rewards go through HeroGet, which adds a new hero, raises the
 * copy count of an owned one, or pays out its purchase price once copies are full.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Receives tagged events through the csEventReceiver Listener override; the only tag handled here
/// closes the message popup opened by tier 12.
/// </summary>
public class csIncentiveController : csEventReceiver
{
    /// <summary>
    /// Route to the main controller (center anchor, popups, chest grants, item list) and to
    /// RefreshCharge, which runs after every claim attempt and after price payouts in HeroGet.
    /// </summary>
    public csShopController mShopController;

    /// <summary>
    /// True only when the tier at mGetIndex has its earnings threshold reached. GetStateSetting
    /// sets it, and it is cleared after every claim attempt before ShowIncentivePopup recomputes it
    /// for the next tier.
    /// </summary>
    private bool mGetState = false;
    /// <summary>
    /// Index of the next unclaimed tier, mirrored from the saved "GetIncentiveCount". Values 0 to
    /// 15 map to a reward branch; 16, reached after the last claim, matches no branch.
    /// </summary>
    private int mGetIndex = 0;

    /// <summary>
    /// Claim buttons per tier, indexed 0 to 15. RefreshList indexes both lists up to 15, so each
    /// needs at least 16 entries or the loop throws ArgumentOutOfRangeException.
    /// </summary>
    public List<GameObject> mGetButton = new List<GameObject>();
    /// <summary>
    /// Done markers, paired by index with mGetButton; once a tier is flagged as claimed, its done
    /// marker is shown and its claim button hidden.
    /// </summary>
    public List<GameObject> mDoneButton = new List<GameObject>();

    /// <summary>
    /// Unity calls this every time the object becomes active, so reopening the screen re-reads the
    /// saved count and the current earnings.
    /// </summary>
    void OnEnable()
    {
        ShowIncentivePopup();
    }

    /// <summary>
    /// Recomputes the claimable state, then the button visuals. ButtonActionGet calls this after
    /// each attempt, so the next tier is evaluated against the newly saved count straight away.
    /// </summary>
    public void ShowIncentivePopup()
    {
        GetStateSetting();
        RefreshList();
    }

    /// <summary>
    /// Handles callbacks from popups that were given this object as receiver. "PopupOk" comes from
    /// the message popup opened for tier 12 and only hides it; other tags are ignored.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "PopupOk")
        {
            mShopController.mMainController.mMessagePopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the saved claim count and current earnings, then sets mGetState when earnings reach
    /// the threshold for tier mGetIndex. Thresholds climb from 1,000,000 at tier 0 to 2,000,000,000
    /// at tier 15, which still fits in an int (maximum 2,147,483,647).
    /// </summary>
    private void GetStateSetting()
    {
        // Earnings come from the YearSalary item count as a string. int.Parse needs it to be a
        // plain decimal within int range; otherwise it throws before any state is changed.
        int GoldCount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
        string Count = csPlayerSecure.GetInstance().GetString("GetIncentiveCount");
        // The count is stored as "Count_N", and stripping the prefix leaves N. An empty result is
        // treated below as 0 claimed tiers.
        Count = Count.Replace("Count_", string.Empty);
        if (Count == string.Empty)
        {
            Count = "0";
        }
        // Example: a saved "Count_3" gives mGetIndex 3, so the branch checked below is the
        // 5,000,000 tier.
        mGetIndex = int.Parse(Count);

        // Reset first, so an unmet threshold or an index of 16 or more (no branch) leaves the
        // claim disabled.
        mGetState = false;
        // One branch per tier, and only the branch for mGetIndex runs. Earnings above later
        // thresholds therefore unlock nothing until the earlier tiers are claimed in order.
        if (mGetIndex == 0)
        {
            // Tier 0: earnings of 1,200,000 pass, while 999,999 do not.
            if (GoldCount >= 1000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 1)
        {
            if (GoldCount >= 2000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 2)
        {
            if (GoldCount >= 3000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 3)
        {
            if (GoldCount >= 5000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 4)
        {
            if (GoldCount >= 8000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 5)
        {
            // Tier 5 requires 15,000,000; the gaps between tiers widen from here on.
            if (GoldCount >= 15000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 6)
        {
            if (GoldCount >= 22000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 7)
        {
            if (GoldCount >= 30000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 8)
        {
            if (GoldCount >= 40000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 9)
        {
            if (GoldCount >= 60000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 10)
        {
            if (GoldCount >= 100000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 11)
        {
            if (GoldCount >= 300000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 12)
        {
            if (GoldCount >= 500000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 13)
        {
            if (GoldCount >= 800000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 14)
        {
            if (GoldCount >= 1200000000)
            {
                mGetState = true;
            }
        }
        else if (mGetIndex == 15)
        {
            // Tier 15, the last threshold. After it is claimed the index becomes 16, and mGetState
            // stays false for good.
            if (GoldCount >= 2000000000)
            {
                mGetState = true;
            }
        }
    }

    /// <summary>
    /// Marks tiers as done on screen. A tier flagged "Y" in storage shows its done marker, and any
    /// unflagged tier below the saved count is flagged now and shown as done too. Tiers that are
    /// neither keep whatever button state the scene already has; nothing here turns a done tier
    /// back into a claimable one.
    /// </summary>
    private void RefreshList()
    {
        // Fixed at 16 tiers, matching the reward branches in ButtonActionGet and the thresholds in
        // GetStateSetting.
        for (int i = 0; i < 16; ++i)
        {
            string GetInfo = csPlayerSecure.GetInstance().GetString("GetIncentiveState_" + i.ToString());
            if (GetInfo == "Y")
            {
                mGetButton[i].SetActive(false);
                mDoneButton[i].SetActive(true);
            }
            else
            {
                // The saved count is re-read for every unflagged tier rather than taken from
                // mGetIndex. It is parsed with the same "Count_N" format and the same
                // empty-as-zero rule.
                string Count = csPlayerSecure.GetInstance().GetString("GetIncentiveCount");
                Count = Count.Replace("Count_", string.Empty);
                if (Count == string.Empty)
                {
                    Count = "0";
                }
                int Index = int.Parse(Count);

                // Back-fills the per-tier flag. With a saved count of 4 and no flag on tier 2,
                // tier 2 is written as "Y" here, so later refreshes take the first branch.
                if (i < Index)
                {
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_" + i, "Y");
                    mGetButton[i].SetActive(false);
                    mDoneButton[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Claim handler for the board's button. When the current tier is claimable, it runs that
    /// tier's branch. A branch that succeeds increments mGetIndex, saves it as "Count_N", sets
    /// "GetIncentiveState_N" to "Y", grants the reward and spawns a GetIncentivePopup. Chest and
    /// hero tiers first check for room; if there is none, they show a system message and leave the
    /// saved count unchanged, so the same tier can be claimed later.
    /// </summary>
    public void ButtonActionGet()
    {
        if (mGetState == true)
        {
            if (mGetIndex == 0)
            {
                // The count and flag are saved before the reward is granted. The new count is what
                // ShowIncentivePopup reads at the end of this method.
                ++mGetIndex;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_0", "Y");

                // The reward popup is created from a prefab and placed under the center anchor at
                // unit scale. Its position is set in world space to the origin.
                GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                EffectObject.transform.position = Vector3.zero;

                csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                // Tier 0 pays 30000 into CurrentGold; the same amount string is shown in the
                // popup.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGold", "30000", false);
                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_210"), "Ui_Icon_Shop_Gold", "Ui_Icon_Gold", "30000");
            }
            else if (mGetIndex == 1)
            {
                ++mGetIndex;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_1", "Y");

                GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                EffectObject.transform.position = Vector3.zero;

                csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                // Tier 1 pays 30 into CurrentGem, shown with the diamond icons.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "30", false);
                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", "30");
            }
            else if (mGetIndex == 2)
            {
                ++mGetIndex;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_2", "Y");

                GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                EffectObject.transform.position = Vector3.zero;

                csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                // Tier 2 pays 500 into CurrentHonor, shown with the badge icons.
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500", false);
                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", "500");
            }
            else if (mGetIndex == 3)
            {
                // Tier 3 grants one chest, so it needs one free slot. ResultBoxType staying empty
                // means no room was found, and the tier is left unclaimed.
                string ResultBoxType = string.Empty;

                // The AddBox slots are considered only after tier 12 has been claimed, because
                // that tier's flag gates this check.
                string SlotState1 = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (SlotState1 == "Y")
                {
                    string BoxCount1 = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    BoxCount1 = BoxCount1.Replace("Count_", string.Empty);
                    if (BoxCount1 == string.Empty)
                    {
                        // A missing AddBox slot count is treated as 1 open slot.
                        BoxCount1 = "1";
                    }
                    int OpenSlotCount1 = int.Parse(BoxCount1);
                    int HaveBoxCount1 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    // One chest needs one free slot: 2 open slots with 1 AddBox held gives 2 > 1,
                    // so there is room.
                    if (OpenSlotCount1 > (HaveBoxCount1))
                    {
                        ResultBoxType = "AddBox";
                    }
                }

                // Falls back to the regular slots, which are shared by boxes and items, when the
                // AddBox check was skipped or found no room.
                if (ResultBoxType == string.Empty)
                {
                    string BoxCount2 = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    BoxCount2 = BoxCount2.Replace("Count_", string.Empty);
                    // Unlike the AddBox count, this value has no default for an empty string. The
                    // stored value must contain a number for int.Parse to succeed.
                    int OpenSlotCount2 = int.Parse(BoxCount2);
                    int HaveBoxCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int HaveItemCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                    // Example: 5 open slots holding 2 boxes and 2 items gives 5 > 4, so one more
                    // chest fits.
                    if (OpenSlotCount2 > (HaveBoxCount2 + HaveItemCount2))
                    {
                        ResultBoxType = "Box";
                    }
                }

                // ResultBoxType only records that room exists. The chest itself is granted by
                // BoxGet below, which is not given the slot kind that was found.
                if (ResultBoxType != string.Empty)
                {
                    ++mGetIndex;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_3", "Y");

                    GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                    EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                    EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    EffectObject.transform.position = Vector3.zero;

                    csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                    // Grants the chest, then refreshes the item button list when that controller
                    // exists, so the new chest shows without reopening the list.
                    mShopController.mMainController.BoxGet(null, "S", 0, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    PopupInfo.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "A", string.Empty);
                }
                else
                {
                    // No room: the count is not advanced, so the same tier stays claimable once
                    // space is freed.
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
                }
            }
            else if (mGetIndex == 4)
            {
                // Tier 4 grants Hero_54. HeroCount selects the slot flag "OpenHeroButtonSlot_N"
                // that must be "Y" while HeroCount is below 12.
                int HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                string HeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + HeroCount.ToString());

                // The hero is searched in three places in turn: HaveHeroState, HouseHaveHeroState,
                // then HousePopupHaveHeroState. A result of -1 from all three means it is not
                // found. Only the branch for 12 or more uses this result.
                int FindBattleIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_54");
                if (FindBattleIndex == -1)
                {
                    FindBattleIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_54");
                    if (FindBattleIndex == -1)
                    {
                        FindBattleIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_54");
                    }
                }

                // Below 12, the reward needs the slot flag for position HeroCount to be "Y". At 12
                // or more, it goes through only if the hero is already found, so HeroGet takes its
                // copy-or-payout path rather than creating a new entry.
                if (HeroCount < 12)
                {
                    if (HeroSlot == "Y")
                    {
                        // Count and flag are saved before HeroGet runs, in the same order as the
                        // currency tiers.
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_4", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        // HeroGet decides the outcome. It returns "Hero" when the hero was added
                        // or gained a copy; otherwise it returns the mapped currency name of the
                        // hero's price type, after crediting the price.
                        string ItemType = HeroGet("Hero_54");
                        if (ItemType == "Hero")
                        {
                            // For a hero, the popup gets the portrait icon and grade text, with an
                            // empty amount.
                            PopupInfo.ShowPopup("Hero", LO.UILabelString("Text_1_208"), "Icon_Chara_052", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_54", "BuyPrice");
                            // Only "Gem" gets the diamond icons and label; any other returned type
                            // uses the badge icons and label.
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        // Text_1_133 is shown when the slot for the next hero position is not
                        // open; nothing is saved in this case.
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
                    }
                }
                else
                {
                    // Roster of 12 or more: the tier goes through only for an already found
                    // Hero_54.
                    if (FindBattleIndex != -1)
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_4", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_54");
                        if (ItemType == "Hero")
                        {
                            PopupInfo.ShowPopup("Hero", LO.UILabelString("Text_1_208"), "Icon_Chara_052", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_54", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        // Text_1_132 is shown for a roster of 12 or more without the hero; the
                        // tier stays open.
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"), 3f);
                    }
                }
            }
            else if (mGetIndex == 5)
            {
                // Tier 5 pays 80 into CurrentGem.
                ++mGetIndex;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_5", "Y");

                GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                EffectObject.transform.position = Vector3.zero;

                csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "80", false);
                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", "80");
            }
            else if (mGetIndex == 6)
            {
                // Tier 6 grants two chests, so each room check below needs one more free slot than
                // tier 3 does.
                string ResultBoxType = string.Empty;

                string SlotState1 = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (SlotState1 == "Y")
                {
                    string BoxCount1 = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    BoxCount1 = BoxCount1.Replace("Count_", string.Empty);
                    if (BoxCount1 == string.Empty)
                    {
                        BoxCount1 = "1";
                    }
                    int OpenSlotCount1 = int.Parse(BoxCount1);
                    int HaveBoxCount1 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    // Two chests need two free slots: 3 open AddBox slots with 1 held gives 3 > 2
                    // and passes, while 2 open with 1 held fails.
                    if (OpenSlotCount1 > (HaveBoxCount1 + 1))
                    {
                        ResultBoxType = "AddBox";
                    }
                }

                if (ResultBoxType == string.Empty)
                {
                    string BoxCount2 = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    BoxCount2 = BoxCount2.Replace("Count_", string.Empty);
                    int OpenSlotCount2 = int.Parse(BoxCount2);
                    int HaveBoxCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int HaveItemCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                    // Example: 6 open slots holding 3 boxes and 1 item gives 6 > 5, which is
                    // enough for two chests.
                    if (OpenSlotCount2 > (HaveBoxCount2 + HaveItemCount2 + 1))
                    {
                        ResultBoxType = "Box";
                    }
                }

                if (ResultBoxType != string.Empty)
                {
                    ++mGetIndex;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_6", "Y");

                    GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                    EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                    EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    EffectObject.transform.position = Vector3.zero;

                    csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                    // BoxGet is called once per chest, so two calls grant two chests.
                    mShopController.mMainController.BoxGet(null, "S", 0, "Incentive", true);
                    mShopController.mMainController.BoxGet(null, "S", 0, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    PopupInfo.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "A", string.Empty);
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
                }
            }
            else if (mGetIndex == 7)
            {
                // Tier 7 repeats the hero flow for Hero_58, with the same slot and roster rules as
                // tier 4.
                int HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                string HeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + HeroCount.ToString());

                int FindBattleIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_58");
                if (FindBattleIndex == -1)
                {
                    FindBattleIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_58");
                    if (FindBattleIndex == -1)
                    {
                        FindBattleIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_58");
                    }
                }

                if (HeroCount < 12)
                {
                    if (HeroSlot == "Y")
                    {
                        // Both sub-branches of a hero tier save the same "GetIncentiveState_7"
                        // flag; they differ only in the room check that let them through.
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_7", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_58");
                        if (ItemType == "Hero")
                        {
                            PopupInfo.ShowPopup("Hero", LO.UILabelString("Text_1_207"), "Icon_Chara_063", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_58", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
                    }
                }
                else
                {
                    if (FindBattleIndex != -1)
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_7", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_58");
                        if (ItemType == "Hero")
                        {
                            PopupInfo.ShowPopup("Hero", LO.UILabelString("Text_1_207"), "Icon_Chara_063", "[FDB349FF]S", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_58", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"), 3f);
                    }
                }
            }
            else if (mGetIndex == 8)
            {
                // Tier 8 repeats the hero flow for Hero_60, shown with the "SS" grade text.
                int HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                string HeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + HeroCount.ToString());

                int FindBattleIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_60");
                if (FindBattleIndex == -1)
                {
                    FindBattleIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_60");
                    if (FindBattleIndex == -1)
                    {
                        FindBattleIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_60");
                    }
                }

                if (HeroCount < 12)
                {
                    if (HeroSlot == "Y")
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_8", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_60");
                        if (ItemType == "Hero")
                        {
                            // The title still comes from a fixed UI label key here, not from the
                            // hero's XML name.
                            PopupInfo.ShowPopup("Hero", LO.UILabelString("Text_1_209"), "Icon_Chara_057", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_60", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
                    }
                }
                else
                {
                    if (FindBattleIndex != -1)
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_8", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_60");
                        if (ItemType == "Hero")
                        {
                            PopupInfo.ShowPopup("Hero", LO.UILabelString("Text_1_209"), "Icon_Chara_057", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_60", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"), 3f);
                    }
                }
            }
            else if (mGetIndex == 9)
            {
                // Tier 9 grants Hero_64. The slot flag is read between the first lookup and the
                // house lookups, but the search order is the same as in the other hero tiers.
                int HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                int FindBattleIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_64");
                string HeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + HeroCount.ToString());
                if (FindBattleIndex == -1)
                {
                    FindBattleIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_64");
                    if (FindBattleIndex == -1)
                    {
                        FindBattleIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_64");
                    }
                }

                if (HeroCount < 12)
                {
                    if (HeroSlot == "Y")
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_9", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_64");
                        if (ItemType == "Hero")
                        {
                            // For this hero, the popup title is its XML name in the player's
                            // language, read from "Name_" plus the saved language code; an empty
                            // saved language falls back to "kr".
                            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (Language == string.Empty)
                            {
                                Language = "kr";
                            }
                            string HeroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "Name_" + Language);
                            PopupInfo.ShowPopup("Hero", HeroInfo, "Icon_Chara_064", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
                    }
                }
                else
                {
                    if (FindBattleIndex != -1)
                    {
                        // Same save order as the slot branch: count first, then the tier 9 flag.
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_9", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_64");
                        if (ItemType == "Hero")
                        {
                            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (Language == string.Empty)
                            {
                                Language = "kr";
                            }
                            string HeroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "Name_" + Language);
                            PopupInfo.ShowPopup("Hero", HeroInfo, "Icon_Chara_064", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_64", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"), 3f);
                    }
                }
            }
            else if (mGetIndex == 10)
            {
                // Tier 10 grants two chests through BoxGet with "SS" and 7, using the same
                // two-slot room check as tier 6.
                string ResultBoxType = string.Empty;

                string SlotState1 = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (SlotState1 == "Y")
                {
                    string BoxCount1 = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    BoxCount1 = BoxCount1.Replace("Count_", string.Empty);
                    if (BoxCount1 == string.Empty)
                    {
                        BoxCount1 = "1";
                    }
                    int OpenSlotCount1 = int.Parse(BoxCount1);
                    int HaveBoxCount1 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    if (OpenSlotCount1 > (HaveBoxCount1 + 1))
                    {
                        ResultBoxType = "AddBox";
                    }
                }

                if (ResultBoxType == string.Empty)
                {
                    string BoxCount2 = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    BoxCount2 = BoxCount2.Replace("Count_", string.Empty);
                    int OpenSlotCount2 = int.Parse(BoxCount2);
                    int HaveBoxCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int HaveItemCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                    if (OpenSlotCount2 > (HaveBoxCount2 + HaveItemCount2 + 1))
                    {
                        ResultBoxType = "Box";
                    }
                }

                if (ResultBoxType != string.Empty)
                {
                    ++mGetIndex;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_10", "Y");

                    GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                    EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                    EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    EffectObject.transform.position = Vector3.zero;

                    csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                    // Two BoxGet calls, one per chest, with the same arguments.
                    mShopController.mMainController.BoxGet(null, "SS", 7, "Incentive", true);
                    mShopController.mMainController.BoxGet(null, "SS", 7, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    PopupInfo.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "S", string.Empty);
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
                }
            }
            else if (mGetIndex == 11)
            {
                // Tier 11 pays 30000 into CurrentHonor.
                ++mGetIndex;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_11", "Y");

                GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                EffectObject.transform.position = Vector3.zero;

                csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "30000", false);
                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", "30000");
            }
            else if (mGetIndex == 12)
            {
                // Tier 12 grants no item. Claiming it sets "GetIncentiveState_12", which turns on
                // the AddBox slot checks read by the chest tiers. It then opens a message popup
                // that reports back to Listener with "PopupOk".
                ++mGetIndex;
                csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                csPlayerSecure.GetInstance().SetString("GetIncentiveState_12", "Y");
                mShopController.mMainController.ShowMessagePopup(LO.UILabelString("Text_1_391"), this, "PopupOk", LO.UILabelString("Text_1_29"));
            }
            else if (mGetIndex == 13)
            {
                // Tier 13 grants two chests through BoxGet with "W" and 8. The room check is the
                // same as for tiers 6 and 10, with the AddBox check now active because tier 12 has
                // been claimed.
                string ResultBoxType = string.Empty;

                string SlotState1 = csPlayerSecure.GetInstance().GetString("GetIncentiveState_12");
                if (SlotState1 == "Y")
                {
                    string BoxCount1 = csPlayerSecure.GetInstance().GetString("OpenAddBoxSlotCount");
                    BoxCount1 = BoxCount1.Replace("Count_", string.Empty);
                    if (BoxCount1 == string.Empty)
                    {
                        BoxCount1 = "1";
                    }
                    int OpenSlotCount1 = int.Parse(BoxCount1);
                    int HaveBoxCount1 = int.Parse(csGameInfoController.GetInstance().GetItemCount("AddBox"));
                    if (OpenSlotCount1 > (HaveBoxCount1 + 1))
                    {
                        ResultBoxType = "AddBox";
                    }
                }

                if (ResultBoxType == string.Empty)
                {
                    string BoxCount2 = csPlayerSecure.GetInstance().GetString("OpenHeroItemButtonSlotCount");
                    BoxCount2 = BoxCount2.Replace("Count_", string.Empty);
                    int OpenSlotCount2 = int.Parse(BoxCount2);
                    int HaveBoxCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Box"));
                    int HaveItemCount2 = int.Parse(csGameInfoController.GetInstance().GetItemCount("Item"));
                    if (OpenSlotCount2 > (HaveBoxCount2 + HaveItemCount2 + 1))
                    {
                        ResultBoxType = "Box";
                    }
                }

                if (ResultBoxType != string.Empty)
                {
                    ++mGetIndex;
                    csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                    csPlayerSecure.GetInstance().SetString("GetIncentiveState_13", "Y");

                    GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                    EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                    EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    EffectObject.transform.position = Vector3.zero;

                    csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                    mShopController.mMainController.BoxGet(null, "W", 8, "Incentive", true);
                    mShopController.mMainController.BoxGet(null, "W", 8, "Incentive", true);
                    if (mShopController.mMainController.mItemButtonController != null)
                    {
                        mShopController.mMainController.mItemButtonController.RefreshList();
                    }
                    PopupInfo.ShowPopup("Chest", LO.UILabelString("Text_1_153"), string.Empty, "W", string.Empty);
                }
                else
                {
                    mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_122"), 3f);
                }
            }
            else if (mGetIndex == 14)
            {
                // Tier 14 grants Hero_73 under the same slot-or-found rules; its popup title comes
                // from the localized XML name.
                int HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                int FindBattleIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_73");
                string HeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + HeroCount.ToString());
                if (FindBattleIndex == -1)
                {
                    FindBattleIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_73");
                    if (FindBattleIndex == -1)
                    {
                        FindBattleIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_73");
                    }
                }

                if (HeroCount < 12)
                {
                    if (HeroSlot == "Y")
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_14", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_73");
                        if (ItemType == "Hero")
                        {
                            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (Language == string.Empty)
                            {
                                Language = "kr";
                            }
                            string HeroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "Name_" + Language);
                            PopupInfo.ShowPopup("Hero", HeroInfo, "Icon_Chara_073", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
                    }
                }
                else
                {
                    if (FindBattleIndex != -1)
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_14", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_73");
                        if (ItemType == "Hero")
                        {
                            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (Language == string.Empty)
                            {
                                Language = "kr";
                            }
                            string HeroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "Name_" + Language);
                            PopupInfo.ShowPopup("Hero", HeroInfo, "Icon_Chara_073", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_73", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"), 3f);
                    }
                }
            }
            else if (mGetIndex == 15)
            {
                // Tier 15, the last reward, grants Hero_72. Claiming it moves the count to 16,
                // after which no threshold branch matches and the board cannot be claimed again.
                int HeroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
                int FindBattleIndex = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_72");
                string HeroSlot = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + HeroCount.ToString());
                if (FindBattleIndex == -1)
                {
                    FindBattleIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_72");
                    if (FindBattleIndex == -1)
                    {
                        FindBattleIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_72");
                    }
                }

                if (HeroCount < 12)
                {
                    if (HeroSlot == "Y")
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_15", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_72");
                        if (ItemType == "Hero")
                        {
                            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (Language == string.Empty)
                            {
                                Language = "kr";
                            }
                            string HeroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "Name_" + Language);
                            PopupInfo.ShowPopup("Hero", HeroInfo, "Icon_Chara_072", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3f);
                    }
                }
                else
                {
                    if (FindBattleIndex != -1)
                    {
                        ++mGetIndex;
                        csPlayerSecure.GetInstance().SetString("GetIncentiveCount", "Count_" + mGetIndex);
                        csPlayerSecure.GetInstance().SetString("GetIncentiveState_15", "Y");

                        GameObject EffectObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/GetIncentivePopup", string.Empty);
                        EffectObject.transform.parent = mShopController.mMainController.mAnchor_Center;
                        EffectObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        EffectObject.transform.position = Vector3.zero;

                        csGetIncentivePopup PopupInfo = EffectObject.GetComponent<csGetIncentivePopup>();
                        string ItemType = HeroGet("Hero_72");
                        if (ItemType == "Hero")
                        {
                            string Language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
                            if (Language == string.Empty)
                            {
                                Language = "kr";
                            }
                            string HeroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "Name_" + Language);
                            PopupInfo.ShowPopup("Hero", HeroInfo, "Icon_Chara_072", "[FE27E8FF]SS", string.Empty);
                        }
                        else
                        {
                            string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_72", "BuyPrice");
                            if (ItemType == "Gem")
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_212"), "Ui_Icon_Shop_Dia_03", "Ui_Icon_Dia", BuyPrice);
                            }
                            else
                            {
                                PopupInfo.ShowPopup("Item", LO.UILabelString("Text_1_211"), "Ui_Icon_Shop_Badge", "Ui_Icon_Badge", BuyPrice);
                            }
                        }
                    }
                    else
                    {
                        mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_132"), 3f);
                    }
                }
            }

            // Runs after every branch, including those that only showed a no-room message. The
            // claim flag is dropped, the shop's currency display is refreshed, and
            // ShowIncentivePopup recomputes state from the saved count, which is unchanged if
            // nothing was claimed.
            mGetState = false;
            mShopController.RefreshCharge(true);
            ShowIncentivePopup();
        }
        else
        {
            // Text_1_213 is shown when the current tier's threshold is not met or every tier is
            // already claimed.
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_213"), 3f);
        }
    }

    /// <summary>
    /// Gives the hero _key to the player and returns what was given: "Hero" for a new entry or an
    /// extra copy, otherwise the currency name its price was paid in. A hero found in none of the
    /// three lists is created at level 1. A found hero gains one HeroCount while its count is below
    /// the copies still needed for its remaining grade steps; after that, its BuyPrice is credited
    /// instead.
    /// </summary>
    private string HeroGet(string _key)
    {
        string ItemType = string.Empty;
        // bHouseCheck and bPopupCheck record which list iIndex refers to, so later reads and
        // writes go to the matching getter and setter.
        bool bHouseCheck = false;
        bool bPopupCheck = false;
        // The search order (battle list, house, house popup) matches the lookup the callers do, so
        // both agree on whether the hero is found.
        int iIndex = csPlayerInfoManager.GetInstance().HaveHeroState(_key);
        if (iIndex == -1)
        {
            iIndex = csPlayerInfoManager.GetInstance().HouseHaveHeroState(_key);
            if (iIndex != -1)
            {
                bHouseCheck = true;
            }
            else
            {
                iIndex = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_key);
                if (iIndex != -1)
                {
                    bPopupCheck = true;
                }
            }
        }

        // The XML row must provide AttackType, AttackCount, MaxHp, DieTime, Class and GradeMax;
        // the dictionary indexer throws KeyNotFoundException for any key that is missing.
        Dictionary<string, string> _xmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key);

        if (iIndex == -1)
        {
            // New hero: built with level 1, a "Ready" battle state and zeroed timers and counters,
            // plus values copied from the XML row.
            ItemType = "Hero";
            Dictionary<string, string> InsertInfo = new Dictionary<string, string>();
            InsertInfo.Add("Key", _key);
            InsertInfo.Add("Level", "1");
            InsertInfo.Add("BattleState", "Ready");
            InsertInfo.Add("CurrentDieTimeIng", "0");
            // Resets the saved death timer for this hero, stored with the "Time_" prefix.
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + _key, "Time_0");
            InsertInfo.Add("DieServerTime", "0");
            InsertInfo.Add("AttackType", _xmlInfo["AttackType"]);
            InsertInfo.Add("AttackCount", _xmlInfo["AttackCount"]);
            // AttackType picks the attack trigger and base prefab. Short and Sturn use "Attack",
            // Spear uses "Degger", and all three use the plain base character prefab.
            if (_xmlInfo["AttackType"] == "Short" || _xmlInfo["AttackType"] == "Sturn" || _xmlInfo["AttackType"] == "Spear")
            {
                if (_xmlInfo["AttackType"] == "Short" || _xmlInfo["AttackType"] == "Sturn")
                {
                    InsertInfo.Add("AttackTriger", "Attack");
                }
                else if (_xmlInfo["AttackType"] == "Spear")
                {
                    InsertInfo.Add("AttackTriger", "Degger");
                }
                
                InsertInfo.Add("HeroObjName", "char/Character_Base");
            }
            else if (_xmlInfo["AttackType"] == "Gold")
            {
                // Gold attackers use the "Attack" trigger with the gold base prefab.
                InsertInfo.Add("AttackTriger", "Attack");
                InsertInfo.Add("HeroObjName", "char/CharacterGold_Base");
            }
            else
            {
                // Any other type gets the arrow base prefab. Long, Magic and Bullet set a matching
                // trigger; an unlisted type is added without an AttackTriger entry.
                if (_xmlInfo["AttackType"] == "Long")
                {
                    InsertInfo.Add("AttackTriger", "Arrow");
                }
                else if (_xmlInfo["AttackType"] == "Magic")
                {
                    InsertInfo.Add("AttackTriger", "Magic");
                }
                else if (_xmlInfo["AttackType"] == "Bullet")
                {
                    InsertInfo.Add("AttackTriger", "Bullet");
                }
                InsertInfo.Add("HeroObjName", "char/CharacterArrow_Base");
            }
            // Starts the hero at full health by saving MaxHp under "CurrentHp_" plus the key, with
            // the "Hp_" prefix.
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + _key, "Hp_" + _xmlInfo["MaxHp"]);
            InsertInfo.Add("DieTimeAddCount", "0");
            InsertInfo.Add("CurrentDieTime", _xmlInfo["DieTime"]);
            // HeroCount and HeroUpGradeCount start at 0; the copy path below reads them on later
            // grants of this hero.
            InsertInfo.Add("HeroCount", "0");
            InsertInfo.Add("HeroUpGradeCount", "0");
            InsertInfo.Add("Class", _xmlInfo["Class"]);
            // Adds the finished record to the player's heroes; each key was added once, so
            // Dictionary.Add raised no duplicate-key error while building it.
            csPlayerInfoManager.GetInstance().AddHeroInfoDic(InsertInfo, false);
        }
        else
        {
            // Counts start at 0 and are then read from whichever list the hero was found in.
            int iHeroCount = 0;
            int iHeroUpGradeCount = 0;
            // The battle list is the default when neither the house nor the house popup flag is
            // set.
            if (bHouseCheck == false)
            {
                if (bPopupCheck)
                {
                    iHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(iIndex, "HeroCount"));
                    iHeroUpGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(iIndex, "HeroUpGradeCount"));
                }
                else
                {
                    iHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(iIndex, "HeroCount"));
                    iHeroUpGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(iIndex, "HeroUpGradeCount"));
                }
            }
            else
            {
                iHeroCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(iIndex, "HeroCount"));
                iHeroUpGradeCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(iIndex, "HeroUpGradeCount"));
            }

            // iTotalCount sums the copies needed for every grade step from the current upgrade
            // count up to GradeMax. Steps 0 to 8 need k + 1 copies each. From step 9 on, heroes
            // with the HONOR price type need 9 + (k - 8) * 5, and all others need 10.
            int iMaxGradeCount = int.Parse(_xmlInfo["GradeMax"]);
            int iTotalCount = 0;
            // Example: upgrade count 0 and GradeMax 3 gives 1 + 2 + 3 = 6. For an HONOR hero with
            // GradeMax 11, steps 9 and 10 add 14 and 19. If the upgrade count already equals
            // GradeMax, the loop adds nothing and the total is 0.
            for (int k = iHeroUpGradeCount; k < iMaxGradeCount; ++k)
            {
                if (k < 9)
                {
                    iTotalCount = iTotalCount + (k + 1);
                }
                else
                {
                    if (_xmlInfo["BuyPriceType"] == "HONOR")
                    {
                        iTotalCount = iTotalCount + (9 + (k - 8) * 5);
                    }
                    else
                    {
                        iTotalCount = iTotalCount + 10;
                    }
                }
            }

            // While the held copies are below that total, another copy is added: with a total of 6
            // and 4 copies, HeroCount becomes 5. At or above the total, the price is paid out
            // instead.
            if (iTotalCount > iHeroCount)
            {
                ItemType = "Hero";
                ++iHeroCount;
                // Writes the new count back to the same list it was read from.
                if (bHouseCheck)
                {
                    csPlayerInfoManager.GetInstance().SetHouseHeroInfo(iIndex, "HeroCount", iHeroCount.ToString());
                }
                else if (bPopupCheck)
                {
                    csPlayerInfoManager.GetInstance().SetHousePopupInfo(iIndex, "HeroCount", iHeroCount.ToString());
                }
                else
                {
                    csPlayerInfoManager.GetInstance().SetHeroInfo(iIndex, "HeroCount", iHeroCount.ToString(), false);
                }
            }
            else
            {
                // Maps the XML price type to the currency suffix used by the "Current" item names:
                // HONOR becomes Honor, ZEM becomes Gem, and RainBow stays as it is. Any other
                // value passes through unchanged.
                string xmlItemType = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPriceType");
                if (xmlItemType == "HONOR")
                {
                    xmlItemType = "Honor";
                }
                else if (xmlItemType == "ZEM")
                {
                    xmlItemType = "Gem";
                }
                else if (xmlItemType == "RainBow")
                {
                    xmlItemType = "RainBow";
                }
                ItemType = xmlItemType;

                string BuyPrice = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "BuyPrice");
                // Credits the hero's price in that currency, then refreshes the shop display with
                // RefreshCharge(false), unlike the true passed after a claim.
                csCashItemInfoManager.GetInstance().AddItemCount("Current" + xmlItemType, BuyPrice, false);
                mShopController.RefreshCharge(false);
            }
        }

        // Every path above assigns ItemType, so the result is never the initial empty string.
        return ItemType;
    }
}
