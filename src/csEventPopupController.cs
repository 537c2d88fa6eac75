/*
 * Drives the event shop popup. On enable it fills each package price label from the in-app manager
 * and greys out packages whose purchase flags in csPlayerSecure are "Y". Gem-priced speed-ups and
 * the ad speed-up take two steps: a ButtonAction method checks gems and state and opens a confirm
 * popup that reports back to this object, and Listener receives the chosen tag, spends gems,
 * writes the flags and refreshes. Paid hero packages first pick a random hero key through
 * HeroKeySettig, store it in csPlayerSecure, and only then start the store purchase. Most purchase
 * buttons share the mButtonState flag, which blocks repeat taps for three seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

public class csEventPopupController : csEventReceiver
{
    /// <summary>
    /// Gives access to the main controller, which supplies gem refreshes, system messages, the
    /// popup anchor and the three popup slots.
    /// </summary>
    public csShopController mShopController;

    /// <summary>
    /// Indexed in parallel with mYesLabelList and mNoLabelList, so entry i of all three belongs to
    /// the same package slot. RefreshList always touches indices 12 and 13, so each list needs at
    /// least 14 entries.
    /// </summary>
    public List<UIButton> mButtonList = new List<UIButton>();
    public List<GameObject> mYesLabelList = new List<GameObject>();
    public List<GameObject> mNoLabelList = new List<GameObject>();
    /// <summary>
    /// Filled by position in RefreshList: indices 0 to 10 each hold one package's store price, so
    /// the list needs at least 11 labels, in the same order as the product ids there.
    /// </summary>
    public List<UILabel> mPriceLabel = new List<UILabel>();

    /// <summary>
    /// Zero-padded hero number of the current random pick. HeroKeySettig overwrites it whenever it
    /// rerolls, so callers that save it after the check store the final pick.
    /// </summary>
    private string mRandomHerokey = string.Empty;

    /// <summary>
    /// Result channel of HeroKeySettig: its recursive calls write the outcome here, and the
    /// outermost call returns this field.
    /// </summary>
    private bool mRandomHeroState;

    /// <summary>
    /// Hero numbers 59 to 84, filled by RefreshList, that the SS packages draw from.
    /// </summary>
    private List<int> mRandomSSList = new List<int>();
    /// <summary>
    /// Hero numbers 48 to 58, filled by RefreshList, that the S package draws from.
    /// </summary>
    private List<int> mRandomSList  = new List<int>();


    /// <summary>
    /// Counts how many of the four hero keys ButtonActionSlot_13 has stored during its self-calls.
    /// This class resets it to 0 when a pick fails.
    /// </summary>
    public int mHeroRandomGetCount = 0;

    public GameObject mFirstInfoObj;
    public GameObject mSecondInfoObj;
    public UILabel mSSRandom_2_CountLabel;

    /// <summary>
    /// Tap lock: cleared before a store purchase starts and set back by ButtonStateUnLock three
    /// seconds later through Invoke, so the guarded buttons ignore taps in between.
    /// </summary>
    private bool mButtonState = true;

    //------------

    void OnEnable()
    {
        // Runs each time the popup is shown, so prices and sold-out states follow the latest
        // stored flags.
        RefreshList();
    }

    public void RefreshList()
    {
        // Store prices come back as display strings and are written by fixed index, so the label
        // order set in the inspector must match this order of product ids.
        mPriceLabel[0].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_month");
        mPriceLabel[1].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_starting");
        mPriceLabel[2].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_legend");
        mPriceLabel[3].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_s");
        mPriceLabel[4].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss");
        mPriceLabel[5].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_honor");
        mPriceLabel[6].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_devilbox");
        mPriceLabel[7].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_autoboxopen");
        mPriceLabel[8].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss3");
        mPriceLabel[9].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_rank_ss6");

        // 10 드래곤 아이템 상자 추가.
        mPriceLabel[10].text = csSolrofenInAppManager.GetInstance().GetPriceInfo("salarywarrior_package_draon_item");

        mShopController.mMainController.RefreshCharge();

        // Maps each button index to its purchase flag. Index i normally reads EventSlot_(i+1), so
        // button 2 reads EventSlot_3. Index 14 reads DragonBoxPackage_State. Indices 7 and 8 share
        // EventSlot_1 with index 0, because every speed-up branch in Listener writes EventSlot_1.
        for (int i = 0; i < mButtonList.Count; i++)
        {
            string state = string.Empty;


            if (i == 14)
            {
                state = csPlayerSecure.GetInstance().GetString("DragonBoxPackage_State");
            }
            else if (i == 7 || i == 8)
            {
                state = csPlayerSecure.GetInstance().GetString("EventSlot_1");
            }
            else
            {
                state = csPlayerSecure.GetInstance().GetString("EventSlot_" + (i + 1));
            }
            // A "Y" flag greys the slot by swapping the yes and no labels and the sprite; any other
            // flag shows it open again. Indices 5 and 6 are skipped, so this loop never greys them.
            if (state == "Y" && i != 5 && i != 6)
            {
                mNoLabelList[i].SetActive(true);
                mYesLabelList[i].SetActive(false);
                mButtonList[i].normalSprite = "Ui_Button_Popup_01";


                // Buttons 0 and 7 stay clickable while greyed, so taps still reach their handlers,
                // which show a message when the speed-up is already on.
                if (i != 0 && i != 7)
                {
                    mButtonList[i].enabled = false;    
                }
   
            }
            else if (i != 5 && i != 6)
            {
                mNoLabelList[i].SetActive(false);
                mYesLabelList[i].SetActive(true);
                mButtonList[i].normalSprite = "Ui_Button_Popup_02";
                mButtonList[i].enabled = true;
            }
        }

        // Slots 12 and 13 are locked whenever Map_6_1_State is not "Y", regardless of their
        // purchase flags.
        string mapState = csPlayerSecure.GetInstance().GetString("Map_6_1_State");
        if (mapState != "Y")
        {
            mNoLabelList[12].SetActive(true);
            mYesLabelList[12].SetActive(false);
            mButtonList[12].normalSprite = "Ui_Button_Popup_01";
            mButtonList[12].enabled = false;

            mNoLabelList[13].SetActive(true);
            mYesLabelList[13].SetActive(false);
            mButtonList[13].normalSprite = "Ui_Button_Popup_01";
            mButtonList[13].enabled = false; 
        }


        // Builds the random hero pools by number: 48 to 58 go to the S list (11 heroes) and 59 to
        // 84 to the SS list (26 heroes).
        mRandomSList.Clear();
        mRandomSSList.Clear();
        for (int i = 48; i < 85; i++)
        {
            if (i < 59)
            {
                mRandomSList.Add(i);
            }
            else
            {
                mRandomSSList.Add(i);
            }
        }

        // The pack counter is stored as "Count_n"; stripping the prefix leaves n, and a missing
        // value counts as 3. The label shows 3 minus n, so "Count_1" displays 2 / 3 and a missing
        // value displays 0 / 3.
        string heroCount = csPlayerSecure.GetInstance().GetString("HeroPackCount");
        heroCount = heroCount.Replace("Count_", string.Empty);

        if (heroCount == string.Empty)
        {
            heroCount = "3";
        }

        int checkCount = int.Parse(heroCount);
        checkCount = 3 - checkCount;
        mSSRandom_2_CountLabel.text = "(" + LO.UILabelString("Text_1_591") + " " + checkCount.ToString() + " / 3)";
    }

    //-------------

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        // Every confirm-popup answer is dropped while the network check fails, so no gems are
        // spent and no flags change offline.
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
            return;

        if (_tag == "UnityAdsSpeddUpYes")
        {
            // An ad was ready. This branch only records HeroSpeedUp as the pending ad state and
            // shows the ad; it writes no speed-up flags itself.
            csPlayerSecure.GetInstance().SetString("UnityAddState", "HeroSpeedUp");
            csSolrofenInAppManager.GetInstance().ShowUnityAD();
            RefreshList();
        }
        else if(_tag == "UnityAdsSpeddUpYes_NoHave")
        {
            // No ad was ready, so the speed-up is granted at once with the same values as the
            // 3-gem purchase, but without spending gems.
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200"); // "Time_1200"
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
        }
        else if (_tag == "Slot_1_Gem_Yes")//3원
        {
            // Each gem branch spends gems before writing flags; the ButtonAction method that
            // opened this popup already checked the balance.
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "3");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_1200"); // "Time_1200"
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
            // Called after RefreshList so the shop's gem display shows the balance after the
            // spend.
            mShopController.RefreshCharge(true);
        }
        else if (_tag == "Slot_8_Gem_Yes")//100원
        {
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "100");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_259200"); //Time_259200
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
        else if (_tag == "Slot_9_Gem_Yes")//400원
        {
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "400");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState", "Y");
            // Besides the shared state flag, this purchase sets the _Always flag and stores Time_0
            // instead of a duration.
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpState_Always", "Y");
            csPlayerSecure.GetInstance().SetString("HeroSpeedUpTime", "Time_0");
            mShopController.mMainController.RefreshHeroSpeedUp(true);
            csPlayerSecure.GetInstance().SetString("EventSlot_1", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
        else if (_tag == "Slot_2_Gem_Yes")//250원
        {
            // Slot 2 is not a speed-up: it trades 250 gems for 500 honor, turns on
            // SkillAutoUnityAds and marks EventSlot_2.
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "250");
            csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", "500");
            csPlayerSecure.GetInstance().SetString("SkillAutoUnityAds", "Y");

            csPlayerSecure.GetInstance().SetString("EventSlot_2", "Y");
            RefreshList();
            mShopController.RefreshCharge(true);
        }
    }

    /// <summary>
    /// Opens the 3-gem speed-up confirm popup, whose Yes answer arrives in Listener as
    /// Slot_1_Gem_Yes. It shows a message instead when the speed-up is already on or fewer than 3
    /// gems are held.
    /// </summary>
    public void ButtonActionSlot_1()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
            return;

        string heroState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");

        if (heroState != "Y")
        {
            // The stored gem count is a string; int.Parse throws if it is not numeric.
            int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

            if (currentGem >= 3)
            {
                // The popup prefab is parented to the center anchor, then set to zero position and
                // unit scale so it appears centered at its authored size.
                GameObject slotSpeedUp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

                slotSpeedUp.transform.parent = mShopController.mMainController.mAnchor_Center;
                slotSpeedUp.transform.position = Vector3.zero;
                slotSpeedUp.transform.localScale = new Vector3(1f, 1f, 1f);

                slotSpeedUp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_1_Gem_Yes", "Slot_1_Gem_No");

                // The popup is registered in the first empty slot of the popup controller's three
                // slots; when all three are taken, it is shown but not registered.
                if (mShopController.mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_1 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_2 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_3 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"), 3.0f);
        }
    }

    
    
    /// <summary>
    /// Ad speed-up entry, refused while a speed-up is active or on maps 7 and 12. Otherwise the
    /// popup's Yes tag depends on whether an ad is ready, so Listener either shows the ad or grants
    /// the speed-up directly.
    /// </summary>
    public void ButtonActionUnityAdsSlot_1()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
            return;

        string heroState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");

        if (heroState != "Y")
        {
            // With no enemy controller the map number stays 0, which passes the map check.
            int mapNumber = 0;
            
            if(mShopController.mMainController.mEnemyCreateController != null)
            {
                mapNumber = mShopController.mMainController.mEnemyCreateController.mMapNumber;
            }
            

            if(mapNumber != 7 && mapNumber != 12)
            {
                GameObject slotSpeedUp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

                slotSpeedUp.transform.parent = mShopController.mMainController.mAnchor_Center;
                slotSpeedUp.transform.localScale = new Vector3(1f, 1f, 1f);
                slotSpeedUp.transform.position = Vector3.zero;

                string timeText = LO.UILabelString("Text_1_224");

                bool availableReward = csSolrofenInAppManager.GetInstance().GetEnableReadyUnityAD();

                if (availableReward)
                {
                    slotSpeedUp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes", "UnityAdsSpeddUpNo");
                }
                else
                {
                    slotSpeedUp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_321"), "UnityAdsSpeddUpYes_NoHave", "UnityAdsSpeddUpNo");
                }

                if (mShopController.mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_1 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_2 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_3 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"), 3f);
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"), 3.0f);
        }
    }
    /// <summary>
    /// Same flow as ButtonActionSlot_1, with a 100-gem threshold and the Slot_8 tags.
    /// </summary>
    public void ButtonActionSlot_8()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
            return;


        string heroState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");

        if (heroState != "Y")
        {
            int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

            if (currentGem >= 100)
            {
                GameObject slotSpeedUp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

                slotSpeedUp.transform.parent = mShopController.mMainController.mAnchor_Center;
                slotSpeedUp.transform.position = Vector3.zero;

                slotSpeedUp.transform.localScale = new Vector3(1f, 1f, 1f);

                slotSpeedUp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_8_Gem_Yes", "Slot_8_Gem_No");


                if (mShopController.mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_1 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_2 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_3 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"), 3.0f);
        }
    }

    /// <summary>
    /// Same flow with a 400-gem threshold; its Listener branch also sets the _Always flag.
    /// </summary>
    public void ButtonActionSlot_9()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
            return;

        string heroState = csPlayerSecure.GetInstance().GetString("HeroSpeedUpState");

        if (heroState != "Y")
        {
            int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

            if (currentGem >= 400)
            {
                GameObject slotSpeedUp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

                slotSpeedUp.transform.parent = mShopController.mMainController.mAnchor_Center;
                slotSpeedUp.transform.position = Vector3.zero;

                slotSpeedUp.transform.localScale = new Vector3(1f, 1f, 1f);

                slotSpeedUp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_9_Gem_Yes", "Slot_9_Gem_No");


                if (mShopController.mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_1 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_2 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_2 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
                else if (mShopController.mMainController.mPopupController.mPopupBase_3 == null)
                {
                    mShopController.mMainController.mPopupController.mPopupBase_3 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
                }
            }
            else
            {
                mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_314"), 3.0f);
        }
    }

    

    /// <summary>
    /// Honor exchange entry: it checks only the 250-gem balance, not any purchase flag, before
    /// opening the confirm popup.
    /// </summary>
    public void ButtonActionSlot_2()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork() == false)
            return;

        int currentGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

        if (currentGem >= 250)
        {
            GameObject slotSpeedUp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);

            slotSpeedUp.transform.parent = mShopController.mMainController.mAnchor_Center;
            slotSpeedUp.transform.position = Vector3.zero;
            slotSpeedUp.transform.localScale = new Vector3(1f, 1f, 1f);
            slotSpeedUp.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "Slot_2_Gem_Yes", "Slot_2_Gem_No");

            if (mShopController.mMainController.mPopupController.mPopupBase_1 == null)
            {
                mShopController.mMainController.mPopupController.mPopupBase_1 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
            }
            else if (mShopController.mMainController.mPopupController.mPopupBase_2 == null)
            {
                mShopController.mMainController.mPopupController.mPopupBase_2 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
            }
            else if (mShopController.mMainController.mPopupController.mPopupBase_3 == null)
            {
                mShopController.mMainController.mPopupController.mPopupBase_3 = slotSpeedUp.GetComponent<csSlotBuyPopup>();
            }
        }
        else
        {
            mShopController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
        }
    }

    

    /// <summary>
    /// Starts the store purchase directly, without the tap lock or a purchase-flag check.
    /// </summary>
    public void ButtonActionSlot_3()
    {
        csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_month");
    }

    /// <summary>
    /// One-time package, skipped once EventSlot_4 is "Y". The tap lock is taken before the store
    /// call, so a second tap within three seconds cannot start another purchase.
    /// </summary>
    public void ButtonActionSlot_4()
    {
        if (mButtonState == false)
            return;

        string state = csPlayerSecure.GetInstance().GetString("EventSlot_4");

        if (state != "Y")
        {
            mButtonState = false;
            Invoke("ButtonStateUnLock", 3f);
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_starting");
        }
    }

    /// <summary>
    /// Same guard as ButtonActionSlot_4, keyed on EventSlot_5.
    /// </summary>
    public void ButtonActionSlot_5()
    {
        if (mButtonState == false)
            return;

        string state = csPlayerSecure.GetInstance().GetString("EventSlot_5");

        if (state != "Y")
        {
            mButtonState = false;
            Invoke("ButtonStateUnLock", 3f);
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_legend");
        }
    }

    /// <summary>
    /// S-rank package: resets RandomHeroAddHero to Hero_0, draws an S hero, and lets HeroKeySettig
    /// reroll until a hero can still take copies. The final key is saved under RandomHeroGetKey
    /// before the purchase starts.
    /// </summary>
    public void ButtonActionSlot_6()
    {
        csPlayerSecure.GetInstance().SetString("RandomHeroAddHero", "Hero_0");

        int rand = UnityEngine.Random.Range(0, mRandomSList.Count);

        mRandomHerokey = mRandomSList[rand].ToString();

        if (mRandomHerokey.Length == 1)
        {
            mRandomHerokey = "0" + mRandomHerokey;
        }

        mRandomHeroState = false;

        // HeroKeySettig may replace mRandomHerokey while rerolling, so the key is saved after the
        // call, not before.
        if (HeroKeySettig(mRandomSList, rand) == true)
        {
            csPlayerSecure.GetInstance().SetString("RandomHeroGetKey", mRandomHerokey.ToString());
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_s");
        }
        else
        {
            // When no hero in the pool qualifies, [VALUE] in the localized message is replaced
            // with the rank letter.
            string value = LO.UILabelString("Text_1_325");
            value = value.Replace("[VALUE]", "S");
            mShopController.mMainController.ShowSysMessage(value, 3.0f);
        }
    }

    /// <summary>
    /// Same draw as ButtonActionSlot_6, over the SS pool and with the SS product.
    /// </summary>
    public void ButtonActionSlot_7()
    {
        csPlayerSecure.GetInstance().SetString("RandomHeroAddHero", "Hero_0");

        int rand = UnityEngine.Random.Range(0, mRandomSSList.Count);


        mRandomHerokey = mRandomSSList[rand].ToString();

        if (mRandomHerokey.Length == 1)
        {
            mRandomHerokey = "0" + mRandomHerokey;
        }

        mRandomHeroState = false;

        if (HeroKeySettig(mRandomSSList, rand) == true)
        {
            csPlayerSecure.GetInstance().SetString("RandomHeroGetKey", mRandomHerokey.ToString());
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss");
        }
        else
        {
            string value = LO.UILabelString("Text_1_325");
            value = value.Replace("[VALUE]", "SS");
            mShopController.mMainController.ShowSysMessage(value, 3.0f);
        }
    }

    /// <summary>
    /// SS package with a bonus item, blocked by the tap lock and by EventSlot_13. The hero check
    /// runs with _sub set, so each candidate's needed copies are lowered by 3.
    /// </summary>
    public void ButtonActionSlot_12()
    {
        if (mButtonState == false)
            return;

        csPlayerSecure.GetInstance().SetString("RandomHeroAddHero", "Hero_0");

        string eventSlot13State = csPlayerSecure.GetInstance().GetString("EventSlot_13");

        if (eventSlot13State != "Y")
        {
            int rand = UnityEngine.Random.Range(0, mRandomSSList.Count);

            mRandomHerokey = mRandomSSList[rand].ToString();

            if (mRandomHerokey.Length == 1)
            {
                mRandomHerokey = "0" + mRandomHerokey;
            }

            mRandomHeroState = false;

            if (HeroKeySettig(mRandomSSList, rand, true) == true)
            {
                mButtonState = false;
                Invoke("ButtonStateUnLock", 3f);

                // Overwrites the Hero_0 written above, now that the hero pick has succeeded.
                csPlayerSecure.GetInstance().SetString("RandomHeroAddHero", "Hero_3");

                // Range's int overload excludes the upper bound, so rand2 is 3 to 38, and 25, 26
                // and 27 fold into 24. Example: 26 becomes 24 and is stored as Item_Type_24, while
                // 5 is padded to Item_Type_05.
                int rand2 = UnityEngine.Random.Range(3, 39);

                if (rand2 == 87)
                {
                    rand2 = 86;
                }
                else if (rand2 == 25 || rand2 == 26 || rand2 == 27)
                {
                    rand2 = 24;
                }

                string hero3_0 = rand2.ToString();

                if (hero3_0.Length == 1)
                {
                    hero3_0 = "0" + hero3_0;
                }

                csPlayerSecure.GetInstance().SetString("RandomHero_3_GetKey_0", mRandomHerokey.ToString());
                csPlayerSecure.GetInstance().SetString("RandomHeroGet_Item", "Item_Type_" + hero3_0);

                csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss3");
            }
            else
            {
                string value = LO.UILabelString("Text_1_325");
                value = value.Replace("[VALUE]", "SS");
                mShopController.mMainController.ShowSysMessage(value, 3.0f);
            }
        }
    }

    /// <summary>
    /// Six-hero SS package gated by EventSlot_14. Each successful pick stores a key under
    /// RandomHeroGetKey_0 to _3 and calls this method again, so one tap fills four keys before the
    /// purchase call.
    /// </summary>
    public void ButtonActionSlot_13()
    {
        if (mButtonState == false)
            return;

        string eventSlot13State = csPlayerSecure.GetInstance().GetString("EventSlot_14");

        if (eventSlot13State != "Y")
        {
            int rand = UnityEngine.Random.Range(0, mRandomSSList.Count);

            mRandomHerokey = mRandomSSList[rand].ToString();

            if (mRandomHerokey.Length == 1)
            {
                mRandomHerokey = "0" + mRandomHerokey;
            }

            mRandomHeroState = false;

            if (HeroKeySettig(mRandomSSList, rand, true) == true)
            {               
                csPlayerSecure.GetInstance().SetString("RandomHeroAddHero", "Hero_3");

                // Counts 0 to 2 store a key and recurse for the next draw. Count 3 stores the last
                // key, takes the tap lock and starts the purchase.
                if (mHeroRandomGetCount == 0)
                {
                    csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_0", mRandomHerokey.ToString());
                    mHeroRandomGetCount++;
                    ButtonActionSlot_13();
                }
                else if (mHeroRandomGetCount == 1)
                {
                    csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_1", mRandomHerokey.ToString());
                    mHeroRandomGetCount++;
                    ButtonActionSlot_13();
                }
                else if (mHeroRandomGetCount == 2)
                {
                    csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_2", mRandomHerokey.ToString());
                    mHeroRandomGetCount++;
                    ButtonActionSlot_13();
                }
                else if (mHeroRandomGetCount == 3)
                {
                    mButtonState = false;
                    Invoke("ButtonStateUnLock", 3f);

                    csPlayerSecure.GetInstance().SetString("RandomHeroGetKey_3", mRandomHerokey.ToString());
                    mHeroRandomGetCount++;
                    csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_rank_ss6");
                }
                
            }
            else
            {
                // A failed pick resets the counter, so the next tap starts again from
                // RandomHeroGetKey_0; keys already stored stay in place.
                mHeroRandomGetCount = 0;
                string value = LO.UILabelString("Text_1_325");
                value = value.Replace("[VALUE]", "SS");
                mShopController.mMainController.ShowSysMessage(value, 3.0f);
            }
        }
    }

    /// <summary>
    /// One-time dragon box package, guarded by DragonBoxPackage_State, the same flag RefreshList
    /// reads for index 14.
    /// </summary>
    public void ButtonActionDragonBox()
    {
        if (mButtonState == false)
            return;

        string state = csPlayerSecure.GetInstance().GetString("DragonBoxPackage_State");

        if (state != "Y")
        {
            mButtonState = false;
            Invoke("ButtonStateUnLock", 3f);
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_draon_item");
        }
    }

    

    /// <summary>
    /// Same one-time guard and tap lock, keyed on EventSlot_10.
    /// </summary>
    public void ButtonActionHonorPackage()
    {
        if (mButtonState == false)
            return;

        string state = csPlayerSecure.GetInstance().GetString("EventSlot_10");

        if (state != "Y")
        {
            mButtonState = false;
            Invoke("ButtonStateUnLock", 3f);
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_honor");
        }
    }

    /// <summary>
    /// Same one-time guard and tap lock, keyed on EventSlot_11.
    /// </summary>
    public void ButtonActionDevilBoxPackage()
    {
        if (mButtonState == false)
            return;

        string state = csPlayerSecure.GetInstance().GetString("EventSlot_11");

        if (state != "Y")
        {
            mButtonState = false;
            Invoke("ButtonStateUnLock", 3f);
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_devilbox");
        }
    }

    /// <summary>
    /// Invoked by name from the purchase buttons, so renaming it silently breaks those Invoke calls
    /// and leaves the lock on.
    /// </summary>
    private void ButtonStateUnLock()
    {
        mButtonState = true;
    }

    /// <summary>
    /// Checks EventSlot_12 but not the tap lock.
    /// </summary>
    public void ButtonActionAutoBoxOpen()
    {
        string state = csPlayerSecure.GetInstance().GetString("EventSlot_12");

        if (state != "Y")
        {
            csSolrofenInAppManager.GetInstance().PurchaseItem("salarywarrior_package_autoboxopen");
        }
    }

    /// <summary>
    /// Decides whether the hero at _index of _list can still gain copies, rerolling otherwise. It
    /// returns true when the hero is owned nowhere, or when the copies needed to reach its max
    /// grade exceed its HeroCount. Otherwise it drops that candidate from a working copy, picks
    /// another, updates mRandomHerokey and recurses, and it returns false once a rejection leaves
    /// fewer than two candidates. _sub lowers the needed count by 3.
    /// </summary>
    private bool HeroKeySettig(List<int> _list, int _index, bool _sub = false)
    {
        // Works on a copy, so removing rejected candidates never shrinks the shared pools.
        List<int> rankList = new List<int>(_list);

        bool houseCheck = false;
        bool housePopupCheck = false;

        string heroText = rankList[_index].ToString();

        if (heroText.Length == 1)
        {
            heroText = "0" + heroText;
        }

        // Owned heroes are searched in the main list, then the house, then the house popup; the
        // two flags record which store the index refers to.
        int index = csPlayerInfoManager.GetInstance().HaveHeroState("Hero_" + heroText);

        if(index == -1)
        {
            index = csPlayerInfoManager.GetInstance().HouseHaveHeroState("Hero_" + heroText);

            if(index != -1)
            {
                houseCheck = true;
            }
            else
            {
                index = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState("Hero_" + heroText);

                if (index != -1)
                {
                    housePopupCheck = true;
                }
            }
        }

        if (index != -1)
        {
            int maxCount = 0;
            int currentGrade = 0;

            if(houseCheck)
            {
                maxCount = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index, "HeroCount"));
                currentGrade = int.Parse(csPlayerInfoManager.GetInstance().GetHouseHeroInfo(index, "HeroUpGradeCount"));
            }
            else if (housePopupCheck)
            {
                maxCount = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index, "HeroCount"));
                currentGrade = int.Parse(csPlayerInfoManager.GetInstance().GetHousePopupInfo(index, "HeroUpGradeCount"));
            }
            else
            {
                maxCount = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index, "HeroCount"));
                currentGrade = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(index, "HeroUpGradeCount"));
            }
            
            // GradeMax and BuyPriceType come from the hero's XML row; the dictionary indexer
            // throws if either key is missing.
            Dictionary<string, string> heroXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", "Hero_" + heroText);

            int gradeMax = int.Parse(heroXml["GradeMax"]);

            int checkCount = 0;

            // Sums the copies needed from the current grade up to GradeMax. Grades below 9 cost
            // grade+1; from grade 9 up, HONOR heroes cost 9+(grade-8)*5 and others cost 10.
            // Example: grade 7 to max 10 for a non-HONOR hero gives 8+9+10 = 27, while an HONOR
            // hero pays 14 for grade 9, giving 31.
            for (int i = currentGrade; i < gradeMax; i++)
            {
                if (i < 9)
                {
                    checkCount += i + 1;
                }
                else
                {
                    if(heroXml["BuyPriceType"] == "HONOR")
                    {
                        checkCount += 9 + (i - 8) * 5;
                    }
                    else
                    {
                        checkCount += (10);
                    }
                }
            }

            if (_sub == true)
            {
                // With _sub, a hero needing 27 is checked as 24.
                checkCount -= 3;
            }

            // Strictly greater: a hero whose HeroCount already equals or exceeds the need is
            // rejected.
            if (checkCount > maxCount)
            {
                mRandomHeroState = true;
                return mRandomHeroState;
            }
            else
            {
                // Rejecting the last candidate ends the search with false.
                if (rankList.Count < 2)
                {
                    mRandomHeroState = false;
                    return mRandomHeroState;
                }

                rankList.RemoveAt(_index);
                _index = UnityEngine.Random.Range(0, rankList.Count);

                mRandomHerokey = rankList[_index].ToString();

                if (mRandomHerokey.Length == 1)
                {
                    mRandomHerokey = "0" + mRandomHerokey;
                }

                // The recursive result is not read here; the inner call's write to
                // mRandomHeroState is what this call returns at the end.
                HeroKeySettig(rankList, _index, _sub);
            }
        }
        else
        {
            // A hero owned nowhere is always eligible.
            mRandomHeroState = true;
            return mRandomHeroState;
        }

        return mRandomHeroState;
    }

    /// <summary>
    /// Shows the info panel for 4.5 seconds; FirstOff hides it through a name-based Invoke.
    /// </summary>
    public void ButtonActionFirstInfo()
    {
        mFirstInfoObj.SetActive(true);
        Invoke("FirstOff", 4.5f);
    }

    /// <summary>
    /// Same as ButtonActionFirstInfo, for the second panel and SecondOff.
    /// </summary>
    public void ButtonActionSecondInfo()
    {
        mSecondInfoObj.SetActive(true);
        Invoke("SecondOff", 4.5f);
    }

    private void FirstOff()
    {
        mFirstInfoObj.SetActive(false);
    }

    private void SecondOff()
    {
        mSecondInfoObj.SetActive(false);
    }
}
