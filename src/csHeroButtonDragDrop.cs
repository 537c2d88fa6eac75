/*
 * Drives one slot of the hero roster: it reads the hero's saved record and table row, shows one of
 * four panels (info, dead, locked or empty), and turns taps and drags into spending, spawning and
 * moving the hero. RefreshInfo is the hub: the BattleState string in the record picks the panel
 * and starts the Invoke timers RefreshHp, RespawnTime or RefreshBattleReady, and each of these
 * calls RefreshInfo again once it sets the hero back to Ready. HeroBattle spawns the unit and runs
 * HeroValueSetting, then ItemValueAdd and SkillAllTypeSetting, to fill in its stats before the
 * unit joins the battle list. Current HP, elapsed revive seconds and slot counts live in
 * csPlayerSecure under string keys with the prefixes Hp_, Time_ and Count_, which every reader
 * strips before parsing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Its Listener override handles the ButtonActionYes and ButtonActionNo tags; ButtonActionSlotOpen
/// hands this slot to the purchase popup through SettingListener.
/// </summary>
public class csHeroButtonDragDrop : csEventReceiver
{
    public csHouseController mHouseController;
    public csDragonMapController mDragonMapController;
    public csMainGameController mMainController;
    public csDragArrowController mDragArrowController;
    public UIScrollView mScrollview;
    public GameObject mCharacterDrag;
    public Transform mHeroHpbarPanel;
    public Camera mUiCam;
    public Camera mMainCam;
    public UIGrid mGrid;
    public GameObject mBlackPanel;
    public UILabel mStateLabel;
    public GameObject mBattleCover;
    public GameObject mRefreshCover;
    public UILabel mUnderStateLabel;
    public GameObject mInfoObj;
    public UILabel mInfoNameLabel;
    public UILabel mInfoLevelLabel;
    public UILabel mInfoMaxLevelLabel;
    public UILabel mInfoAttLabel;
    public UILabel mInfoHpLabel;
    public UILabel mInfoMaxHpLabel;
    public UILabel mInfoLevelUpLabel;
    public UIButton mInfoCharacterSprite;
    public UISlider mInfoHpProgressbar;
    public GameObject mHealButtonObj;
    public UISprite mLevelUpTypeSprite;
    //die
    public GameObject mDieObj;
    public UILabel mNameLabel;
    public UILabel mDieClassLabel;
    public UILabel mTimeLabel;
    public UISlider mTimeSlider;
    //close
    public GameObject mCloseObj;
    public UISprite mTypeSprite;
    public UILabel mPriceLabel;
    //empty
    public GameObject mEmptyObj;
    /// <summary>
    /// Live battle unit spawned from this slot. It is null until HeroBattle runs; once set,
    /// RefreshInfo shows the unit's live HP instead of the saved value.
    /// </summary>
    public csHeroBase mHeroBase;
    /// <summary>
    /// Saved record of this hero from csPlayerInfoManager (Key, Level, BattleState,
    /// HeroUpGradeCount and more). Every method indexes it directly, so these keys must exist
    /// before RefreshInfo or HeroBattle runs.
    /// </summary>
    public Dictionary<string, string> mHeroInfo = new Dictionary<string, string>();
    /// <summary>
    /// Table row for the hero's Key, reloaded by RefreshInfo. RefreshHp, RespawnTime, AllRespawn
    /// and the level-up path read it without reloading, so RefreshInfo must have run first.
    /// </summary>
    public Dictionary<string, string> mXml = new Dictionary<string, string>();
    public string mHeroName = string.Empty;
    /// <summary>
    /// Prefab path used to spawn the unit. Wanted and dragon modes rewrite it to a variant path,
    /// and the next RefreshInfo sets it back to the record's value.
    /// </summary>
    public string mHeroObjName = string.Empty;
    public string mHeroBattleState = "Off";
    /// <summary>
    /// Position of the hero in csPlayerInfoManager, used for every GetHeroInfo and SetHeroInfo
    /// call.
    /// </summary>
    public int mIndex;
    /// <summary>
    /// Position of this slot in the list. It names the OpenHeroButtonSlot_ flag and is passed to
    /// the revive popup.
    /// </summary>
    public int mListIndex;
    /// <summary>
    /// Suffix of the per-hero csPlayerSecure keys CurrentHp_, HpRefreshTime_ and DieTimeIng_, and
    /// the value HeroValueSetting finally stores in the unit's mHeroKey.
    /// </summary>
    public string mKey = string.Empty;
    /// <summary>
    /// True while a drag holds the icon above the drop line; OnPress only drops the hero when this
    /// is set.
    /// </summary>
    bool mDragState;
    Vector3 mDropPos = Vector3.zero;
    /// <summary>
    /// True when the slot may be dragged or tapped into battle. Only the Ready state and a failed
    /// house move set it; spawning, Refresh, Die, Battle, and the locked or empty panels clear it.
    /// </summary>
    bool mBattleState = true;
    /// <summary>
    /// Set once RespawnTimeSetting has folded the server time into the saved elapsed seconds, so
    /// later calls do not add the gap again. Resume, revive and AllRespawn clear it.
    /// </summary>
    public bool mServerTimeState = false;
    /// <summary>
    /// Per-tick change of the HP bar fraction, computed by RefreshHp and applied in small steps by
    /// HpProgressBar.
    /// </summary>
    float mHpProgressValue = 0.0f;
    /// <summary>
    /// Bar fraction at the last refresh, kept so the next fraction can be turned into a change.
    /// </summary>
    float mHpPrgressAgoValue = 0.0f;
    /// <summary>
    /// Base HP restored per RefreshHp tick, before the heal item bonus and the offline multiplier.
    /// </summary>
    int mRefresHp = 3;
    /// <summary>
    /// Fraction of max HP to save on the next RefreshInfo. HeroBattle sets it to 1 so the saved HP
    /// becomes full, and RefreshInfo resets it to 0 after use.
    /// </summary>
    public float mCurrentHpValue = 0.0f;
    /// <summary>
    /// Wanted-mode flag set in Awake. It sends drops and battle taps through WantedHeroSelectState
    /// and the wanted prefab variants.
    /// </summary>
    public bool mIsWatedState = false;
    /// <summary>
    /// House-mode flag set in Awake. A drop moves the hero into the house instead of battle, and
    /// the level-up price label is left untouched.
    /// </summary>
    public bool mHouseState = false;
    /// <summary>
    /// Cached max HP for RefreshHp. A value of 0 forces a recompute on the next tick, and
    /// RefreshInfo sets 0 whenever the hero enters Refresh.
    /// </summary>
    public int mMaxHp = 0;
    /// <summary>
    /// Seconds left in the BattleReady countdown. RefreshInfo treats 0 as finished and moves the
    /// hero straight to Ready.
    /// </summary>
    public int mBattleReadyTime = 0;
    //test
    public int mTestLevel = 1;

    /// <summary>
    /// Reads three Y/N flags once and sets the mode: house plus wanted gives wanted mode, house
    /// alone gives house mode, wanted alone gives wanted mode, and dragon alone leaves both flags
    /// false. The local mHouseState hides the field, so the field is set through this.
    /// </summary>
    void Awake()
    {
        string mHouseState = csPlayerSecure.GetInstance().GetString("HouseState");
        string mWatedState = csPlayerSecure.GetInstance().GetString("WantedState");
        string mDragonState = csPlayerSecure.GetInstance().GetString("DragonState");

        if(mHouseState == "Y")//하우스
        {
            if(mWatedState == "Y")
                mIsWatedState = true;
            else
                this.mHouseState = true;
        }
        else
        {
            // Wanted wins over dragon when both are Y. When no flag is Y, neither branch assigns,
            // so the field defaults stay.
            if (mWatedState == "Y")
            {
                mIsWatedState = true;
                this.mHouseState = false;
            }
            else if (mDragonState == "Y")
            {
                mIsWatedState = false;
                this.mHouseState = false;
            }
        }
    }

    /// <summary>
    /// Receives the purchase popup's answer. Yes charges the gold, marks this slot open, raises the
    /// open-slot count and rebuilds the list; No only clears the main controller's popup flag.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "ButtonActionNo")
        {
            mMainController.mPopupState = false;
        }
        else if(_tag == "ButtonActionYes")
        {
            string mSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
            mSlotCount = mSlotCount.Replace("Count_" , string.Empty);
            int nCount = int.Parse(mSlotCount);
            // The price grows by 2500 for each slot opened past four; for example, Count_6 costs
            // 500 + 2500 × 2 = 5500. The count used here is read before the increment below, so it
            // matches the price SlotOpen showed.
            nCount -= 4;
            int nGold = 500;
            nGold += 2500 * nCount;

            // The balance was checked against this same price in ButtonActionSlotOpen before the
            // popup opened.
            csCashItemInfoManager.GetInstance().SubItemCount("CurrentGold", nGold.ToString(), false);
            mMainController.RefreshCharge();
            csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlot_" + mListIndex.ToString(), "Y");
            // The count is read again so that the stored value plus one is written back, keeping
            // the Count_ prefix that every reader strips.
            mSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
            mSlotCount = mSlotCount.Replace("Count_", string.Empty);
            nCount = int.Parse(mSlotCount);
            nCount++;
            csPlayerSecure.GetInstance().SetString("OpenHeroButtonSlotCount", "Count_" + nCount.ToString());

            mMainController.mHeroButtonController.RefreshList(true);
            mMainController.TapCountRefresh("Hero");

            mMainController.mPopupState = false;

        }
    }

    /// <summary>
    /// Returns the rounded-up share of a value, ceil(_value × _add); for example, 200 with 0.2
    /// gives 40. Upgrade bonuses use it, taking a share of the max-level stat.
    /// </summary>
    int UpGradeValue(int _value, float _add)
    {
        float mAdd = _value * _add;
        mAdd = Mathf.Ceil(mAdd);
        _value = (int)mAdd;
        
        return _value;
    }

    /// <summary>
    /// Returns the value plus its rounded-up share; for example, 100 with 0.5 gives 100 + 50 = 150.
    /// Level scaling passes (level − 1) × 0.1 as the share, so each level adds ten percent of the
    /// table stat.
    /// </summary>
    int MultiplicationInfo(int _value, float _add)
    {
        float mAdd = _value * _add;
        mAdd = Mathf.Ceil(mAdd);
        _value += (int)mAdd;

        return _value;
    }

    /// <summary>
    /// Scales a per-upgrade skill bonus: the full rate for the first nine upgrades, half the rate
    /// after that. With _add 2, level 5 gives 10, and level 11 gives 2 × 9 + 1 × 2 = 20.
    /// </summary>
    float AddSkillPer(int _level, float _add)
    {
        if (_level > 9)
        {
            float mHalf = _add / 2f;
            _add *= 9f;
            mHalf *= _level - 9;
            _add += mHalf;
        }
        else
        {
            _add *= _level;
        }

        return _add;
    }

    /// <summary>
    /// Stops all four timers. Each one re-arms itself with Invoke, so a slot reused for another
    /// hero keeps ticking until this is called.
    /// </summary>
    public void InvokeReset()
    {
        CancelInvoke("RefreshHp");
        CancelInvoke("RespawnTime");
        CancelInvoke("HpProgressBar");
        CancelInvoke("RefreshBattleReady");
    }

    /// <summary>
    /// 정보 세팅하기
    /// </summary>
    public void RefreshInfo()
    {
        // mHeroInfo must hold Key, Level, HeroObjName, HeroUpGradeCount and BattleState. All three
        // panels are hidden first so that only the panel of the state branch below shows; an
        // unknown state leaves all three hidden.
        if (mHeroInfo != null)
        {
            mInfoObj.SetActive(false);
            mDieObj.SetActive(false);
            mEmptyObj.SetActive(false);
           
            mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
            
            //Language
            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            // An unset language falls back to kr, so the table needs a Name_ column for every
            // stored language code.
            if (language == string.Empty) language = "kr";

            mHeroName = mXml["Name_" + language];
            mHeroObjName = mHeroInfo["HeroObjName"];
            mInfoNameLabel.text = mXml["Name_" + language];
            mInfoLevelLabel.text = mHeroInfo["Level"];

            //레벨업 타입
            if (mLevelUpTypeSprite != null)
            {
                // LevelUpType picks the currency icon, Gold or Honor; any other value keeps the
                // current sprite.
                string levelUpType = mXml["LevelUpType"];
                if (levelUpType == "Gold")
                {
                    mLevelUpTypeSprite.spriteName = "small_coin";
                }
                else if (levelUpType == "Honor")
                {
                    mLevelUpTypeSprite.spriteName = "Ui_Icon_Badge_Noline";
                }
            }

            //맥스 레벨 계산
            int nMaxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
            // The max level is the table cap plus a per-class bonus held in the item store under
            // Class_<class>_MaxLevelPlus.
            int nMaxLevel = int.Parse(mXml["MaxLevel"]);
            nMaxLevel += nMaxLevelPlus;

            mInfoMaxLevelLabel.text = "/" + nMaxLevel.ToString();
            //메인 공격력 계산

            float nLevel = float.Parse(mHeroInfo["Level"]);
            nLevel -= 1;
            // Level scaling share: level 6 gives (6 − 1) × 0.1 = 0.5, so a table Att of 100
            // becomes 150 below. Level 1 gives 0, and the stats stay at their table values.
            nLevel *= 0.1f;

            int attValue = int.Parse(mXml["Att"]);
            int maxhp_value = int.Parse(mXml["MaxHp"]);

            if (nLevel != 0)
            {
                attValue = MultiplicationInfo(attValue, nLevel);
                maxhp_value = MultiplicationInfo(maxhp_value, nLevel);
            }

            //레벨에 따른 단계 1올릴 때 마다  10%씩 증가
            int attTotalValue = int.Parse(mXml["Att"]);
            int maxhp_totalValue = int.Parse(mXml["MaxHp"]);
            int heropluscount = int.Parse(mHeroInfo["HeroUpGradeCount"]);
            int attUpTotalValue = 0;
            int maxhp_upTotalValue = 0;
            // Upgrades add a share of the stat the hero would have at max level, not at its
            // current level. With Att 100, max level 11 and two upgrades, the max-level Att is 100
            // + 100 × 1.0 = 200 and the bonus is ceil(200 × 0.2) = 40, so a level-6 hero shows 150
            // + 40 = 190.
            if (heropluscount > 0)
            {
                float mAdd = heropluscount * 0.1f;

                float maxlevel = float.Parse(mXml["MaxLevel"]);
                maxlevel += nMaxLevelPlus;
                maxlevel -= 1;
                maxlevel *= 0.1f;


                int attValue2 = int.Parse(mXml["Att"]);
                int maxhp_value2 = int.Parse(mXml["MaxHp"]);

                attValue2 = MultiplicationInfo(attValue2, maxlevel);
                maxhp_value2 = MultiplicationInfo(maxhp_value2, maxlevel);

                float allAtt = attValue2 * mAdd;
                allAtt = Mathf.Ceil(allAtt);
                attUpTotalValue = (int)allAtt;

                float mHpAddResult = maxhp_value2 * mAdd;
                mHpAddResult = Mathf.Ceil(mHpAddResult);
                maxhp_upTotalValue = (int)mHpAddResult;

                attValue += attUpTotalValue;
                maxhp_value += maxhp_upTotalValue;
            }
            
            mInfoAttLabel.text = attValue.ToString();

            float currentvalue = 0;
            // A nonzero mCurrentHpValue is a fraction of max HP left by HeroBattle. It is turned
            // into whole HP, saved and reset, so later refreshes read the saved number instead.
            if (mCurrentHpValue != 0)
            {
                float mHpResult = mCurrentHpValue * maxhp_value;
                mHpResult = Mathf.Ceil(mHpResult);
                currentvalue = mHpResult;

                // This value is saved without the Hp_ prefix. Readers strip Hp_ before parsing, so
                // both forms load the same.
                csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, currentvalue.ToString());
                mCurrentHpValue = 0;
            }
            else
            {
                string mCurrentHp = csPlayerSecure.GetInstance().GetString("CurrentHp_" + mKey);
                if (mCurrentHp != string.Empty)
                {
                    mCurrentHp = mCurrentHp.Replace("Hp_", string.Empty);
                    currentvalue = float.Parse(mCurrentHp);
                    // Saved HP above the current max is clamped to the max, and the clamped value
                    // is stored.
                    if (currentvalue > maxhp_value)
                    {
                        currentvalue = maxhp_value;
                        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, currentvalue.ToString());
                    }
                }
                else
                {
                    // With no saved entry, the hero is stored at full HP.
                    currentvalue = maxhp_value;
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, maxhp_value.ToString());
                }
            }

            // A hero on the field shows the live unit's HP instead of the saved value. Either way,
            // mHpPrgressAgoValue is reset to the shown fraction, and RefreshHp's first change is
            // measured from it.
            if (mHeroBase == null)
            {
                mInfoHpLabel.text = currentvalue.ToString();
                mInfoMaxHpLabel.text = "/" + maxhp_value.ToString();
                mHpPrgressAgoValue = currentvalue / (float)maxhp_value;
                mInfoHpProgressbar.value = mHpPrgressAgoValue;
            }
            else
            {
                mInfoHpLabel.text = mHeroBase.mCurrHp.ToString();
                mInfoMaxHpLabel.text = "/" + mHeroBase.mMaxHp.ToString();
                mHpPrgressAgoValue = ((float)mHeroBase.mCurrHp / (float)mHeroBase.mMaxHp);
                mInfoHpProgressbar.value = mHpPrgressAgoValue;
            }

            int nLevelUpGold = int.Parse(mXml["UpgradePrice"]);

            // The level-up price grows by ten percent of UpgradePrice per level: a price of 1000
            // at level 6 costs 1000 + ceil(1000 × 0.5) = 1500.
            float mUpGoldLevel = float.Parse(mHeroInfo["Level"]);
            mUpGoldLevel--;

            if (mUpGoldLevel > 0)
            {
                mUpGoldLevel *= 0.1f;
                float mGoldAdd = nLevelUpGold * mUpGoldLevel;
                mGoldAdd = Mathf.Ceil(mGoldAdd);
                nLevelUpGold += (int)mGoldAdd;
            }

            int nLevel2 = int.Parse(mHeroInfo["Level"]);
            
            // In house mode the price label is not written. ButtonActionHeroLevelUp later parses
            // this label as the cost, so it must hold a number whenever the hero is below max
            // level.
            if(!mHouseState)
            {
                if (mInfoLevelUpLabel != null)
                {
                    // The label reads Max only when the level equals the max exactly.
                    if (nLevel2 == nMaxLevel)
                    {
                        mInfoLevelUpLabel.text = "Max";
                    }
                    else
                    {
                        mInfoLevelUpLabel.text = nLevelUpGold.ToString();
                    }
                }
            }

            mUnderStateLabel.gameObject.SetActive(false);
            mBattleCover.SetActive(false);
            mRefreshCover.SetActive(false);

            string sIconName = mXml["SlotIcon"];
            mInfoCharacterSprite.normalSprite = sIconName;

            mHealButtonObj.SetActive(false);

            // BattleState picks the panel: Ready, Refresh, Die, Battle or BattleReady. Ready is
            // the only state that sets mBattleState and allows dragging or tapping into battle.
            if (mHeroInfo["BattleState"] == "Ready")
            {
                mInfoObj.SetActive(true);
                if(!mHouseState)
                {
                    mStateLabel.text = LO.UILabelString("Text_1_4");
                }
                else
                {
                    mStateLabel.text = LO.UILabelString("Text_1_231");
                }
                mBattleState = true;

                // A Ready hero is always full: any shortfall is written back as max HP with the
                // Hp_ prefix.
                if(currentvalue < maxhp_value)
                {
                    currentvalue = maxhp_value;
                    csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + currentvalue.ToString());
                    if (mHeroBase == null)
                    {
                        mInfoHpLabel.text = currentvalue.ToString();
                        mHpPrgressAgoValue = 1f;
                        mInfoHpProgressbar.value = mHpPrgressAgoValue;
                    }
                }
            }
            else if (mHeroInfo["BattleState"] == "Refresh")
            {
                // Zeroing mMaxHp makes the first RefreshHp tick recompute the max and the offline
                // catch-up.
                mMaxHp = 0;
                mHealButtonObj.SetActive(true);
                
                mInfoObj.SetActive(true);
                mRefreshCover.SetActive(true);
                mStateLabel.text = LO.UILabelString("Text_1_126");
                mUnderStateLabel.gameObject.SetActive(true);
                mUnderStateLabel.text = LO.UILabelString("Text_1_126");
                mBattleState = false;
                // The guard keeps repeated refreshes from starting a second chain of RefreshHp and
                // HpProgressBar timers.
                if (!IsInvoking("RefreshHp"))
                {
                    Invoke("RefreshHp", 1.0f);
                    Invoke("HpProgressBar", 1.0f);
                }
            }
            else if (mHeroInfo["BattleState"] == "Die")
            {
                mDieObj.SetActive(true);
                mNameLabel.text = mHeroName;
                mDieClassLabel.text = ConverterClass(mXml["Class"]);
                mBattleState = false;
                
                // Draws the revive countdown and starts its one-second tick, which re-arms itself
                // until the hero is revived.
                RespawnTimeSetting();//부활시간
            }
            else if (mHeroInfo["BattleState"] == "Battle")
            {
                mStateLabel.text = LO.UILabelString("Text_1_357");
                mInfoObj.SetActive(true);
                mBattleCover.SetActive(true);
                mUnderStateLabel.gameObject.SetActive(true);
                mUnderStateLabel.text = LO.UILabelString("Text_1_124");
                mBattleState = false;
            }
            else if(mHeroInfo["BattleState"] == "BattleReady")
            {
                // A nonzero countdown shows the seconds left and ticks through RefreshBattleReady.
                // At zero, the hero is switched to Ready, the record is reloaded, and this method
                // runs again to draw the Ready panel.
                if(mBattleReadyTime !=0)
                {
                    mInfoObj.SetActive(true);
                    mRefreshCover.SetActive(true);
                    mUnderStateLabel.gameObject.SetActive(true);
                    mUnderStateLabel.text = mBattleReadyTime.ToString() + LO.UILabelString("Text_1_349");
                    mBattleState = false;
                    Invoke("RefreshBattleReady", 1.0f);
                }
                else
                {
                    mBattleReadyTime = 0;
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready" , false);
                    mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
                    RefreshInfo();
                }
            }
        }
    }

    /// <summary>
    /// One-second tick of the BattleReady countdown. It re-arms itself until the count reaches 0,
    /// then stores Ready and redraws through RefreshInfo; a count of 3 shows 2 and 1, then switches
    /// on the third tick.
    /// </summary>
    void RefreshBattleReady()
    {
        mBattleReadyTime--;
        mUnderStateLabel.text = mBattleReadyTime.ToString() + LO.UILabelString("Text_1_349");

        if (mBattleReadyTime <= 0)
        {
            mBattleReadyTime = 0;
            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready", false);
            mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
            RefreshInfo();
        }
        else
        {
            Invoke("RefreshBattleReady", 1.0f);
        }
    }

    /// <summary>
    /// Puts an NGUI colour tag in front of the class letter so the die-panel label is tinted per
    /// class. A class not listed is returned unchanged.
    /// </summary>
    string ConverterClass(string _class)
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
    /// Shows this slot as locked, with the price to open it. The same price formula runs in
    /// Listener and ButtonActionSlotOpen, so the three must change together.
    /// </summary>
    public void SlotOpen()
    {
        mInfoObj.SetActive(false);
        mDieObj.SetActive(false);
        mEmptyObj.SetActive(false);

        mCloseObj.SetActive(true);
        // Clearing both flags keeps a locked slot from being dragged or tapped into battle.
        mBattleState = false;
        mDragState = false;

        string mSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        mSlotCount = mSlotCount.Replace("Count_", string.Empty);
        int nCount = int.Parse(mSlotCount);
        nCount -= 4;
        int nGold = 500;
        nGold += 2500 * nCount;

        mPriceLabel.text = nGold.ToString() + " G";
    }

    /// <summary>
    /// Shows the empty panel for an open slot with no hero, and turns off dragging and battle taps.
    /// </summary>
    public void EmptySlot()
    {
        mInfoObj.SetActive(false);
        mDieObj.SetActive(false);
        mEmptyObj.SetActive(true);

        mCloseObj.SetActive(false);
        mBattleState = false;
        mDragState = false;
    }

    /// <summary>
    /// Opens the purchase popup when the player can pay, with this slot as its listener so that
    /// Listener carries out the purchase. The count is compared as text, so a stored Count_12 is
    /// the cap and blocks further purchases with a message.
    /// </summary>
    public void ButtonActionSlotOpen()
    {
        int nMyGold = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGold"));
        string mSlotCount = csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlotCount");
        mSlotCount = mSlotCount.Replace("Count_", string.Empty);
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if(mSlotCount != "12")
        {
            int nCount = int.Parse(mSlotCount);
            nCount -= 4;
            int nGold = 500;
            nGold += 2500 * nCount;
            if (nMyGold >= nGold)
            {
                //구매창 띄우기
                GameObject mPopup = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                mPopup.transform.parent = mMainController.mAnchor_Center;
                mPopup.transform.position = Vector3.zero;
                mPopup.transform.localScale = new Vector3(1, 1, 1);
                mPopup.GetComponent<csSlotBuyPopup>().SettingListener(this);
                mMainController.mPopupState = true;
                // The popup goes into the first free one of the controller's three popup slots.
                // When all three are taken, it is shown but not registered.
                if(mMainController.mPopupController.mPopupBase_1 == null)
                {
                    mMainController.mPopupController.mPopupBase_1 = mPopup.GetComponent<csSlotBuyPopup>();
                }
                else
                {
                    if(mMainController.mPopupController.mPopupBase_2 == null)
                    {
                        mMainController.mPopupController.mPopupBase_2 = mPopup.GetComponent<csSlotBuyPopup>();
                    }
                    else
                    {
                        if (mMainController.mPopupController.mPopupBase_3 == null)
                        {
                            mMainController.mPopupController.mPopupBase_3 = mPopup.GetComponent<csSlotBuyPopup>();
                        }
                    }
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3);
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_123"), 3);
        }
    }

    /// <summary>
    /// Plays the click sound and passes the request to the main controller's hero purchase popup.
    /// </summary>
    public void ButtonActionHeroBuy()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mMainController.ShowHeroBuyPopup();
    }

    /// <summary>
    /// Raises the hero one level when the network check passes, the level is below max, and the
    /// player holds enough of the level-up currency. The cost is parsed from mInfoLevelUpLabel, so
    /// RefreshInfo must have written the current price there first.
    /// </summary>
    public void ButtonActionHeroLevelUp()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            
            // The max level again combines the table cap and the class bonus item; here the class
            // comes from the hero record, not the table row.
            int nLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));
            int nMaxLevel = int.Parse(mXml["MaxLevel"]);
            nMaxLevel += nLevelPlus;
            // The level is read from the store, not from mHeroInfo, so the check uses the saved
            // level.
            int nCurrentLevel = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "Level"));
            if (nMaxLevel > nCurrentLevel)
            {
                int nLevelCost = int.Parse(mInfoLevelUpLabel.text);
                string mTypeID = mXml["LevelUpType"];
                // LevelUpType names the currency: Gold reads CurrentGold, and Honor reads
                // CurrentHonor.
                int nCurrent__ = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + mTypeID));
                if (nCurrent__ >= nLevelCost)
                {
                    csBGMManager.PlayEffect("Sound_0_09_level_up");

                    csCashItemInfoManager.GetInstance().SubItemCount("Current" + mTypeID, nLevelCost.ToString(), false);
                    GameObject mLevelUp = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/Lvup");
                    mLevelUp.transform.position = transform.position;

                    nCurrentLevel += 1;
                    
                    csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "Level", nCurrentLevel.ToString(), false);
                    csWeekQuestController.GetInstance().SetQuestCount("5", 1);
                    mMainController.RefreshCharge();

                    // A hero on the field gets its stats rebuilt with _levelup true, which skips
                    // team skills so they are not added twice; this also resets the unit's current
                    // HP to the new max. The unit's HP, speed and money updates then run, and the
                    // slot is redrawn. A hero off the field goes through LevelUpHpMax instead.
                    if (mHeroBase != null)
                    {
                        HeroValueSetting(true);
                        mHeroBase.HeroHpItemAdd(true);
                        mHeroBase.HeroMoveSpeedAdd();
                        mHeroBase.HeroAttSpeedAdd();
                        mHeroBase.HeroMoneyAdd();                       
                        RefreshInfo();
                    }
                    else
                    {
                        //최대 hp 계산
                        LevelUpHpMax();
                    }
                }
                else
                {
                    csBGMManager.PlayEffect("Sound_0_01_button1");
                    // Only Gold and Honor have a shortfall message; any other currency gives only
                    // the click sound.
                    if(mTypeID == "Gold")
                    {
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_121"), 3);
                    }
                    else if(mTypeID == "Honor")
                    {
                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3);
                    }
                }
            }
            else
            {
                csBGMManager.PlayEffect("Sound_0_01_button1");
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_129"), 3);
            }
        }
    }

    /// <summary>
    /// Recomputes max HP for the hero's level and upgrades with the same formula as RefreshInfo and
    /// saves it as current HP, so levelling an idle hero also refills it. It reads Level from
    /// mHeroInfo, not from the store, and then redraws.
    /// </summary>
    void LevelUpHpMax()
    {
        //최대 hp 계산
        float nLevel = float.Parse(mHeroInfo["Level"]);
        nLevel -= 1;
        nLevel *= 0.1f;

        int attValue = int.Parse(mXml["Att"]);
        int maxhp_value = int.Parse(mXml["MaxHp"]);

        if (nLevel != 0)
        {
            attValue = MultiplicationInfo(attValue, nLevel);
            maxhp_value = MultiplicationInfo(maxhp_value, nLevel);
        }

        //레벨에 따른 단계 1올릴 때 마다  10%씩 증가
        int attTotalValue = int.Parse(mXml["Att"]);
        int maxhp_totalValue = int.Parse(mXml["MaxHp"]);
        int heropluscount = int.Parse(mHeroInfo["HeroUpGradeCount"]);
        int attUpTotalValue = 0;
        int maxhp_upTotalValue = 0;
        if (heropluscount > 0)
        {
            float mAdd = heropluscount * 0.1f;

            int nMaxLevelAddPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));
            float maxlevel = float.Parse(mXml["MaxLevel"]);
            maxlevel += nMaxLevelAddPlus;
            maxlevel -= 1;
            maxlevel *= 0.1f;


            int attValue2 = int.Parse(mXml["Att"]);
            int maxhp_value2 = int.Parse(mXml["MaxHp"]);
            
            attValue2 = MultiplicationInfo(attValue2, maxlevel);
            maxhp_value2 = MultiplicationInfo(maxhp_value2, maxlevel);

            float allAtt = attValue2 * mAdd;
            allAtt = Mathf.Ceil(allAtt);
            attUpTotalValue = (int)allAtt;

            float mHpAddResult = maxhp_value2 * mAdd;
            mHpAddResult = Mathf.Ceil(mHpAddResult);
            maxhp_upTotalValue = (int)mHpAddResult;

            attValue += attUpTotalValue;
            maxhp_value += maxhp_upTotalValue;
        }

        // Saved with the Hp_ prefix; RefreshInfo strips it and clamps the value to the max it
        // computes.
        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + maxhp_value.ToString());

        
        RefreshInfo();
    }

    /// <summary>
    /// Opens the main controller's detail view for this hero's index.
    /// </summary>
    public void ButtonActionShowInfo()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mMainController.ShowHeroInfo(mIndex);
    }

    /// <summary>
    /// Offers a paid full heal for a hero in Refresh: 1000 gold, or 2000 for class S or SS, through
    /// the revive popup with this slot as owner. Map numbers 7 and 12 show a message instead. With
    /// no enemy controller, the map number stays 0 and the heal is offered.
    /// </summary>
    public void ButtonActionHeal()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        int mMapNumber = 0;
        if (mMainController.mEnemyCreateController != null)
            mMapNumber = mMainController.mEnemyCreateController.mMapNumber;

        if (mMapNumber != 7 && mMapNumber != 12)
        {
            string sGem = "1000";
            if (mHeroInfo["Class"] == "S" || mHeroInfo["Class"] == "SS")
            {
                sGem = "2000";
            }
            GameObject mRespawn = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel");
            mRespawn.transform.parent = mMainController.mAnchor_Center;
            mRespawn.transform.localScale = new Vector3(1, 1, 1);
            mRespawn.transform.localPosition = Vector3.zero;
            // The popup always takes popup slot 1, replacing whatever was registered there.
            mMainController.mPopupController.mPopupBase_1 = mRespawn.GetComponent<csRespawnPopup>();
            mRespawn.GetComponent<csRespawnPopup>().ShowRespawnPopup(this, mListIndex.ToString(), "Gold", sGem);
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_384"), 3.0f);
        }
    }

    /// <summary>
    /// Offers a gem revive for a dead hero: 1 gem, or 2 for class S or SS. With an enemy controller
    /// present, it is refused on devil stages and while a wanted controller exists, and the message
    /// names the kind of stage.
    /// </summary>
    public void ButtonActionRespawn()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        if (mMainController.mEnemyCreateController != null)
        {
            if (!mMainController.mEnemyCreateController.mIsDavilStage && mMainController.mWantedController == null)
            {
                string sGem = "1";
                if (mHeroInfo["Class"] == "S" || mHeroInfo["Class"] == "SS")
                {
                    sGem = "2";
                }
                GameObject mRespawn = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel");
                mRespawn.transform.parent = mMainController.mAnchor_Center;
                mRespawn.transform.localScale = new Vector3(1, 1, 1);
                mRespawn.transform.localPosition = Vector3.zero;
                mMainController.mPopupController.mPopupBase_1 = mRespawn.GetComponent<csRespawnPopup>();
                mRespawn.GetComponent<csRespawnPopup>().ShowRespawnPopup(this, mListIndex.ToString(), "Gem", sGem);
            }
            else
            {
                string message = LO.UILabelString("Text_1_386");
                // The [VALUE] placeholder is filled by the first stage kind that matches, checked
                // in order: heaven, devil, then dragon.
                if(mMainController.mEnemyCreateController.mIsHeaven)
                {
                    message = message.Replace("[VALUE]", LO.UILabelString("Text_1_382"));
                }
                else if (mMainController.mEnemyCreateController.mIsDavilStage)
                {
                    message = message.Replace("[VALUE]", LO.UILabelString("Text_1_381"));
                }
                else if(mMainController.mDragonController != null)
                {
                    message = message.Replace("[VALUE]", LO.UILabelString("Text_1_598"));
                }

                mMainController.ShowSysMessage(message, 3.0f);
            }
        }
        else
        {
            // Without an enemy controller, the gem revive is always offered.
            string sGem = "1";
            if (mHeroInfo["Class"] == "S" || mHeroInfo["Class"] == "SS")
            {
                sGem = "2";
            }
            GameObject mRespawn = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RespawnPopupPanel");
            mRespawn.transform.parent = mMainController.mAnchor_Center;
            mRespawn.transform.localScale = new Vector3(1, 1, 1);
            mRespawn.transform.localPosition = Vector3.zero;
            csRespawnPopup mResu = mRespawn.GetComponentInChildren<csRespawnPopup>();
            mMainController.mPopupController.mPopupBase_1 = mRespawn.GetComponent<csRespawnPopup>();
            mRespawn.GetComponent<csRespawnPopup>().ShowRespawnPopup(this, mListIndex.ToString(), "Gem", sGem);

        }
    }

    /// <summary>
    /// NGUI drag callback. While the slot is ready for battle, the pointer's UI-camera height
    /// decides what happens: above y −0.2, the scroll view is frozen and the hero icon follows the
    /// pointer; at or below it, the list scrolls normally and the icon is hidden.
    /// </summary>
    void OnDrag(Vector2 _pos)
    {
        if (mBattleState)
        {
            Vector3 mPos = mUiCam.ScreenToWorldPoint(Input.mousePosition);
            if (mPos.y > -0.2f)
            {
                // Turning off the scroll view keeps the list from moving under the dragged icon.
                mScrollview.enabled = false;
                if(!mCharacterDrag.activeSelf)
                {
                    mCharacterDrag.SetActive(true);
                }

                mBlackPanel.SetActive(true);
                mCharacterDrag.transform.position = mPos;

                mCharacterDrag.GetComponent<UISprite>().spriteName = mXml["Icon"];

                mDragState = true;
            }
            else
            {
                mScrollview.enabled = true;
                mDragState = false;
                mGrid.Reposition();
                mBlackPanel.SetActive(false);
                mCharacterDrag.SetActive(false);
            }
        }
    }

    /// <summary>
    /// On release after a drag above the line, the drop goes where the mode says: battle in normal
    /// play, the house in house mode, battle after the type check in wanted mode, or battle with
    /// dragon prefabs in dragon mode. The scroll view is always turned back on at the end.
    /// </summary>
    void OnPress(bool _isDown)
    {
        if (!_isDown && mDragState)
        {
            // The icon's last position decides: released above −0.2, the hero is dropped; below
            // it, the drop is cancelled and the list restored.
            if (mCharacterDrag.transform.position.y > -0.2f)
            {
                if (!mHouseState && !mIsWatedState && !mMainController.mIsDragon)
                {
                    HeroBattle(mCharacterDrag.transform.position.x);
                }
                else if(mHouseState)
                {
                    // The drag flags are cleared before the house move; ButtonActionInHouse sets
                    // them back to true if the house is full.
                    mBattleState = false;
                    mDragState = false;
                    mGrid.Reposition();
                    mBlackPanel.SetActive(false);
                    mCharacterDrag.SetActive(false);

                    ButtonActionInHouse();
                }
                else if(mIsWatedState)
                {
                    if (WantedHeroSelectState())
                    {
                        // Only the two base prefab paths are swapped for wanted variants; any
                        // other path spawns as it is. The change stays in mHeroObjName until
                        // RefreshInfo reloads it.
                        if (mHeroObjName == "char/Character_Base")
                        {
                            mHeroObjName = "char/WantedCharacter_Base";
                        }
                        else if (mHeroObjName == "char/CharacterArrow_Base")
                        {
                            mHeroObjName = "char/WantedCharacterArrow_Base";
                        }
                        HeroBattle(mCharacterDrag.transform.position.x);
                    }
                    else
                    {
                        mGrid.Reposition();
                        mBlackPanel.SetActive(false);
                        mCharacterDrag.SetActive(false);

                        mMainController.ShowSysMessage(LO.UILabelString("Text_1_562"), 3);
                    }
                }
                else if(mMainController.mIsDragon)
                {
                    if (mHeroObjName == "char/Character_Base")
                    {
                        mHeroObjName = "char/DragonCharacter_Base";
                    }
                    else if (mHeroObjName == "char/CharacterArrow_Base")
                    {
                        mHeroObjName = "char/DragonCharacterArrow_Base";
                    }
                    // Passing true hides the money label on the spawned unit's HP bar.
                    HeroBattle(mCharacterDrag.transform.position.x, true);
                }
            }
            else
            {
                mGrid.Reposition();
                mBlackPanel.SetActive(false);
                mCharacterDrag.SetActive(false);
            }

            mScrollview.enabled = true;
        }
    }

    /// <summary>
    /// Decides whether this hero may join a wanted fight. Each wanted key maps to a hero type, and
    /// a hero whose Type_kr equals that type is refused. An unknown key leaves the type empty, so
    /// every hero with a non-empty Type_kr is allowed.
    /// </summary>
    bool WantedHeroSelectState()
    {
        string mWantedKey = csPlayerSecure.GetInstance().GetString("WantedKey");
        string mType = string.Empty;
        if(mWantedKey == "Hero_78")
        {
            mType = "공격형";
        }
        else if(mWantedKey == "Hero_81")
        {
            mType = "방어형";
        }
        else if (mWantedKey == "Hero_80")
        {
            mType = "만능형";
        }
        else if (mWantedKey == "Hero_77")
        {
            mType = "회복형";
        }
        else if(mWantedKey == "Hero_79")
        {
            mType = "부자형";
        }

        // A fresh table row is read here; this local mXml hides the field.
        Dictionary<string, string> mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
        
        if (mType != mXml["Type_kr"])
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves the hero from the roster into the house if there is room; the house count defaults to
    /// 0 and the cap to 2 when unset. The hero's record is copied into a new house entry with fresh
    /// Arbeit fields, a house unit is spawned and listed, and the roster hero is removed with
    /// SellHero.
    /// </summary>
    public void ButtonActionInHouse()
    {
        Debug.Log("InHouse");
        string sHouseCount = csPlayerSecure.GetInstance().GetString("HouseHeroCount");
        sHouseCount = sHouseCount.Replace("Count_", string.Empty);
        if (sHouseCount == string.Empty)
            sHouseCount = "0";

        int nCount = int.Parse(sHouseCount);
        string sMaxCount = csPlayerSecure.GetInstance().GetString("HouseMaxHeroCount");
        sMaxCount = sMaxCount.Replace("Count_", string.Empty);
        if (sMaxCount == string.Empty)
            sMaxCount = "2";
        int nMax = int.Parse(sMaxCount);

        if (nCount < nMax)
        {
            nCount++;
            
            csPlayerSecure.GetInstance().SetString("HouseHeroCount", "Count_" + nCount.ToString());

            Dictionary<string, string> dic = new Dictionary<string, string>();

            dic.Add("Key", mHeroInfo["Key"]);
            dic.Add("Level", mHeroInfo["Level"]);
            dic.Add("HeroCount", mHeroInfo["HeroCount"]);
            dic.Add("HeroUpGradeCount", mHeroInfo["HeroUpGradeCount"]);
            dic.Add("Class", mXml["Class"]);
            dic.Add("ImageIndex", mXml["ImageIndex"]);
            dic.Add("DieTimeAddCount", mHeroInfo["DieTimeAddCount"]);
            dic.Add("ArbeitIndex", "0");
            dic.Add("ArbeitState", "N");
            dic.Add("ArbeitServerStartTime", "0");
            dic.Add("ArbeitIngTime", "0");

            // Optional keys are handled one by one: HeroLockState defaults to UnLock, and the
            // Status set is copied only when StatusCount exists, on the understanding that the
            // other four Status keys come with it.
            if (mHeroInfo.ContainsKey("HeroLockState"))
            {
                dic.Add("HeroLockState", mHeroInfo["HeroLockState"]);
            }
            else
            {
                dic.Add("HeroLockState", "UnLock");
            }

            if (mHeroInfo.ContainsKey("StatusCount"))
            {
                dic.Add("StatusCount", mHeroInfo["StatusCount"]);
                dic.Add("StatusHp", mHeroInfo["StatusHp"]);
                dic.Add("StatusGold", mHeroInfo["StatusGold"]);
                dic.Add("StatusAtk", mHeroInfo["StatusAtk"]);
                dic.Add("StatusCri", mHeroInfo["StatusCri"]);
            }

            if(mHeroInfo.ContainsKey("SkillKey_3"))
            {
                dic.Add("SkillKey_3", mHeroInfo["SkillKey_3"]);
            }

            GameObject mHouseHeroBase = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/HouseHeroBase");
            csHouseHeroController mHouseHeroController = mHouseHeroBase.GetComponent<csHouseHeroController>();
            string mAniSeiryuImageIndex = mXml["ImageIndex"];
            // Image indexes are padded to two characters, so 7 becomes 07; HeroValueSetting
            // applies the same rule.
            if (mAniSeiryuImageIndex.Length == 1)
            {
                mAniSeiryuImageIndex = "0" + mAniSeiryuImageIndex;
            }
            mHouseHeroController.mClass = mXml["Class"];
            mHouseHeroController.mImageIndex = mAniSeiryuImageIndex;
            mHouseHeroController.mHouseContoller = mHouseController;
            mHouseHeroController.mIconName = mXml["Icon"];
            // The house index is read before AddHouseHeroInfoDic runs, so it is the house count
            // before this hero is added.
            mHouseHeroController.mHouseIndex = csPlayerInfoManager.GetInstance().GetHouseHeroCount();
            mHouseHeroController.mUiCam = mUiCam;
            mHouseHeroController.mMainCam = mMainCam;
            mHouseController.mHouseHeroList.Add(mHouseHeroBase);

            csPlayerInfoManager.GetInstance().AddHouseHeroInfoDic(dic);
            // The order matters: the house entry is stored before SellHero removes the roster
            // entry, and the list rebuild comes after both.
            csPlayerInfoManager.GetInstance().SellHero(mIndex);
            mMainController.mHeroButtonController.RefreshList(false);

            mMainController.mArbeitController.CheckArbeit(mHouseHeroController.mHouseIndex , mHouseHeroController);
        }
        else
        {
            // A full house restores both drag flags so the hero can still be dragged or tapped
            // into battle.
            mBattleState = true;
            mDragState = true;
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_257"), 3);
        }
    }

    /// <summary>
    /// Spawns the hero's unit at _posx if the battle cap allows it. The cap is 3 by default, or 5
    /// on a devil stage or, when there is no enemy controller, in wanted or dragon play. The unit
    /// is set up, its stats and team skills are computed, and it is added to the active battle
    /// list, given an HP bar and recorded as Battle.
    /// </summary>
    void HeroBattle(float _posx , bool _dragon = false)
    {
        string mHeroCount = csPlayerSecure.GetInstance().GetString("BattleHeroCount");
        mHeroCount = mHeroCount.Replace("Count_", string.Empty);
        if (mHeroCount == string.Empty)
            mHeroCount = "0";
        int battlecount = int.Parse(mHeroCount);
        int nMax_count = 3;

        //Max 값 체크
        if (mMainController.mEnemyCreateController != null)
        {
            if (mMainController.mEnemyCreateController.mIsDavilStage)
            {
                nMax_count = 5;
            }
        }
        else if (mMainController.mWantedController != null || mMainController.mIsDragon)
        {
            nMax_count = 5;
        }

        if (battlecount < nMax_count)
        {
            mBattleState = false;
            mDragState = false;
            mStateLabel.text = LO.UILabelString("Text_1_124");

            GameObject mCharObj = null;
            if (mIsWatedState)
            {
                mCharObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mHeroObjName);
            }
            else
            {
                mCharObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mHeroObjName);
            }

            // Scale and spawn height are fixed; dragon maps spawn the unit lower, at y −0.08
            // instead of 0.02.
            mCharObj.transform.localScale = new Vector3(0.26f, 0.26f, 1);
            if(mMainController.mIsDragon)
            {
                mCharObj.transform.position = new Vector3(_posx, -0.08f, 0);
            }
            else
            {
                mCharObj.transform.position = new Vector3( _posx, 0.02f, 0);
            }

            mHeroBase = mCharObj.GetComponent<csHeroBase>();
            mHeroBase.mUiCam = mUiCam;
            mHeroBase.mMainCam = mMainCam;
            mHeroBase.mMainController = mMainController;
            mHeroBase.mDragArrowController = mDragArrowController;
            mHeroBase.mHeroKey = mHeroInfo["Key"];

            // These three hero keys are marked Angel, which ItemValueAdd checks for item type 100.
            if(mHeroInfo["Key"] == "Hero_68" || mHeroInfo["Key"] == "Hero_72" || mHeroInfo["Key"] == "Hero_76")
            {
                mHeroBase.mHeroType = "Angel";
            }

            // Stats and team skills are applied before the unit joins its battle list below.
            // SkillAllTypeSetting therefore sees only the heroes already fighting, and it applies
            // this unit's share to the unit separately.
            string mMoney = HeroValueSetting(false);//능력치 세팅해주기
            
           
            mHeroBase.mAnimation.mPackerString = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"], "Packer");


            mHeroBase.Setting();
            // Only the first non-null container gets the unit, in the same order
            // SkillAllTypeSetting uses to pick its container.
            if (mMainController.mEnemyCreateController != null)
                mMainController.mEnemyCreateController.mHeroObj.Add(mCharObj);
            else if(mMainController.mWantedController != null)
                mMainController.mWantedController.mHeroObj.Add(mCharObj);
            else if(mDragonMapController != null)
                mDragonMapController.mHeroList.Add(mCharObj);

            mGrid.Reposition();
            mBlackPanel.SetActive(false);
            mCharacterDrag.SetActive(false);
            // The store now records Battle, so the next RefreshInfo shows the battle cover.
            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Battle" , false);
            GameObject mHpBar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroHpBar");
            mHpBar.transform.parent = mHeroHpbarPanel;
            mHpBar.transform.localScale = new Vector3(1, 1, 1);
            mHpBar.transform.position = Vector3.zero;
            mHpBar.GetComponent<csHeroProgressBarController>().target = mCharObj.transform;
            mHpBar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
            mHpBar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;
            if(!_dragon)
            {
                // The money label shows the value HeroValueSetting returned; dragon battles hide
                // it.
                mHpBar.GetComponent<csHeroProgressBarController>().SetMoneyLabel(mMoney, "0");
            }
            else
            {
                mHpBar.GetComponent<csHeroProgressBarController>().mMoneyObj.SetActive(false);
            }
            mHeroBase.mProgressController = mHpBar.GetComponent<csHeroProgressBarController>();
            mHeroBase.HeroMoneyAdd();
            mHeroBase.HeroHpItemAdd(true);

            mMainController.mHeroButtonController.RefreshList(true);

            mInfoHpLabel.text = mHeroBase.mMaxHp.ToString();
            mInfoMaxHpLabel.text = "/" + mHeroBase.mMaxHp.ToString();
            // A value of 1 tells the next RefreshInfo to save full HP for this hero.
            mCurrentHpValue = 1;
            mInfoHpProgressbar.value = mCurrentHpValue;

            if (mDragonMapController != null)
            {
                // On dragon maps, the unit joins the right list when dropped to the right of x
                // 0.1, and the left list otherwise; taps spawn at 0, so they go left.
                if(_posx > 0.1f)
                {
                    mDragonMapController.mRightCharacter.Add(mHeroBase);
                }
                else
                {
                    mDragonMapController.mLeftCharacter.Add(mHeroBase);
                }

                // A unit that arrives during the dragon's skill starts with its attack stopped.
                if (mDragonMapController.mIsDragonSkillState)
                {
                    mHeroBase.AttackStop();
                }
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_125"), 3);
            mGrid.Reposition();
            mBlackPanel.SetActive(false);
            mCharacterDrag.SetActive(false);
        }
    }

    /// <summary>
    /// Computes the unit's stats from the table row, level, upgrades and status bonuses, writes
    /// them into mHeroBase, and returns the max money as text. It sets current HP to the new max,
    /// applies item bonuses through ItemValueAdd, and adds team skills only when _levelup is false.
    /// </summary>
    string HeroValueSetting(bool _levelup)
    {
        Dictionary<string, string> mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);
        
        float nLevel = float.Parse(mHeroInfo["Level"]);
        nLevel -= 1;
        nLevel *= 0.1f;

        int attValue = int.Parse(mXml["Att"]);
        int maxhp_value = int.Parse(mXml["MaxHp"]);
        // Each stat starts at its table value; the upvalue copies are overwritten when the hero
        // has upgrades.
        int h_money = int.Parse(mXml["Money"]);
        int maxhp_upvalue = int.Parse(mXml["MaxHp"]);
        int attupvalue = int.Parse(mXml["Att"]);
        int money_upvalue = int.Parse(mXml["Money"]);

        int maxHpStatus = 0;
        int moneyStatus = 0;
        int attStatus = 0;

        float mCri = 0;

        //레벨에 따른 단계 1올릴 때 마다  10%씩 증가
        int heropluscount = int.Parse(mHeroInfo["HeroUpGradeCount"]);

        if (nLevel != 0)
        {
            attValue = MultiplicationInfo(attValue, nLevel);
            maxhp_value = MultiplicationInfo(maxhp_value, nLevel);
        }

        // Upgrades and status bonuses both scale from the max-level stats. Money has no level
        // scaling; each upgrade adds half the table money, using integer division, so Money 25
        // with 2 upgrades gives 12 × 2 = 24.
        if (heropluscount > 0)
        {
            float mAdd = heropluscount * 0.1f;

            int nMaxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mHeroInfo["Class"] + "_MaxLevelPlus"));

            float maxlevel = float.Parse(this.mXml["MaxLevel"]);
            maxlevel += nMaxLevelPlus;
            maxlevel -= 1;
            maxlevel *= 0.1f;

            int attValue_2 = int.Parse(this.mXml["Att"]);
            int maxhp_value_2 = int.Parse(this.mXml["MaxHp"]);
            int money_2 = int.Parse(this.mXml["Money"]);

            attValue_2 = MultiplicationInfo(attValue_2, maxlevel);
            maxhp_value_2 = MultiplicationInfo(maxhp_value_2, maxlevel);

            attupvalue = UpGradeValue(attValue_2, mAdd);
            maxhp_upvalue = UpGradeValue(maxhp_value_2, mAdd);
            money_upvalue = money_2 / 2 * heropluscount;
            
            // Status values are shares: StatusHp and StatusAtk multiply the max-level HP and Att,
            // and StatusGold multiplies the table money; StatusCri is added raw to crit. Because
            // this block sits inside the upgrade branch, status bonuses apply only to heroes with
            // at least one upgrade.
            if(mHeroInfo.ContainsKey("StatusCount"))
            {
                int mStatusCount = int.Parse(mHeroInfo["StatusCount"]);
                if(mStatusCount > 0)
                {
                    float mStatusHp = float.Parse(mHeroInfo["StatusHp"]);
                    float mStatusGold = float.Parse(mHeroInfo["StatusGold"]);
                    float mStatusAtk = float.Parse(mHeroInfo["StatusAtk"]);
                    mCri = float.Parse(mHeroInfo["StatusCri"]);

                    if(mStatusHp > 0)
                    {
                        maxHpStatus = (int)Mathf.Ceil(maxhp_value_2 * mStatusHp);
                    }

                    if(mStatusGold > 0)
                    {
                        moneyStatus = (int)Mathf.Ceil(h_money * mStatusGold);
                    }

                    if(mStatusAtk > 0)
                    {
                        attStatus = (int)Mathf.Ceil(attValue_2 * mStatusAtk);
                    }
                }
            }

            attValue += attupvalue + attStatus;
            maxhp_value += maxhp_upvalue + maxHpStatus;
            h_money += money_upvalue + moneyStatus;
        }

        // Current HP is set to the new max, so rebuilding stats on level-up also refills the unit.
        mHeroBase.mMaxHp = maxhp_value;
        mHeroBase.mCurrHp = maxhp_value;
        mHeroBase.mItemMaxHp = maxhp_value;
        // Crit is the table value plus the raw StatusCri, which stays 0 without status bonuses.
        mHeroBase.mCri = float.Parse(mXml["Cri"]);
        mHeroBase.mCri += mCri;
        mHeroBase.mAttack = attValue;
        mHeroBase.mAttackSpeed = float.Parse(mXml["AttSpeed"]);
        mHeroBase.mItemAttackSpeed = float.Parse(mXml["AttSpeed"]);
        mHeroBase.mRange = float.Parse(mXml["Range"]);
        mHeroBase.mIndex = mIndex;
        mHeroBase.mCharDragObj = mCharacterDrag;
        mHeroBase.mIconName = mXml["Icon"];
        mHeroBase.mClass = mXml["Class"];
        mHeroBase.mMaxMoney = h_money;
        mHeroBase.mItemMaxMoney = h_money;
        mHeroBase.mMoveSpeed = float.Parse(mXml["MoveSpeed"]);
        mHeroBase.mItemMoveSpeed = float.Parse(mXml["MoveSpeed"]);

        mHeroBase.mSkillKey = mXml["SkillType"];

        // The second and third skills unlock when their key is not NULL and the hero's level
        // reaches the skill's OpenLevel; an OpenLevel of NULL unlocks at once.
        string mSkill13key = mXml["SkillType2"];
        bool mSkill1State13 = false;
        if(mSkill13key != "NULL")
        {
            string mOpenLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkill13key, "OpenLevel");
            if(mOpenLevel != "NULL")
            {
                int nSkillOpenLevel = int.Parse(mOpenLevel);
                int nMyHeroLevel = int.Parse(mHeroInfo["Level"]);
                if (nMyHeroLevel >= nSkillOpenLevel)
                {
                    mSkill1State13 = true;
                }
            }
            else
            {
                mSkill1State13 = true;
            }
        }

        string mSkill132key = mXml["SkillType3"];
        bool mSkill1State132 = false;
        if (mSkill132key != "NULL")
        {
            string mOpenLevel = csGameInfoController.GetInstance().GetItemXmlInfo("Skill", mSkill132key, "OpenLevel");
            if (mOpenLevel != "NULL")
            {
                int nSkillOpenLevel = int.Parse(mOpenLevel);
                int nMyHeroLevel = int.Parse(mHeroInfo["Level"]);
                if (nMyHeroLevel >= nSkillOpenLevel)
                {
                    mSkill1State132 = true;
                }
            }
            else
            {
                mSkill1State132 = true;
            }
        }
        mHeroBase.mAttackType = mXml["AttackType"];

        // The attack trigger comes from the hero record unless AttackCount is 8, 10, 12 or 21,
        // which select the matching Attack_ trigger.
        string mAniSeiryuAnimationTriger = mHeroInfo["AttackTriger"];
        int mAttackCount = int.Parse(mXml["AttackCount"]); ;
        if (mAttackCount == 10)
        {
            mAniSeiryuAnimationTriger = "Attack_10";
        }
        else if (mAttackCount == 8)
        {
            mAniSeiryuAnimationTriger = "Attack_8";
        }
        else if (mAttackCount == 12)
        {
            mAniSeiryuAnimationTriger = "Attack_12";
        }
        else if(mAttackCount == 21)
        {
            mAniSeiryuAnimationTriger = "Attack_21";
        }
        mHeroBase.mAnimation.mAttackType = mAniSeiryuAnimationTriger;
        mHeroBase.mAnimation.mAttackCount = mAttackCount;
        // mHeroKey is overwritten with this slot's mKey, after HeroBattle set it from the record's
        // Key; SkillAllTypeSetting compares it against hero keys.
        mHeroBase.mHeroKey = mKey;
        mHeroBase.mHeroButton = this;

        // Skill chance grows with upgrades through AddSkillPer: SkillPer 10 with SkillPerAdd 2 and
        // 11 upgrades gives 10 + 20 = 30.
        if(mXml["SkillType"] != "NULL")
        {
            float mSkillPer = float.Parse(mXml["SkillPer"]);
            float mSkillPerMultiple = float.Parse(mXml["SkillPerAdd"]);
            if (heropluscount > 0)
            {
                mSkillPerMultiple = AddSkillPer(heropluscount, mSkillPerMultiple);
                mSkillPer += mSkillPerMultiple;
            }

            mHeroBase.mSkillPer = mSkillPer;
        }

        if (mSkill1State13)
            mHeroBase.mSkillKey_1 = mXml["SkillType2"];

        if (mSkill1State132)
            mHeroBase.mSkillKey_2 = mXml["SkillType3"];

        // The third skill comes from the hero record, not the table, so only heroes whose record
        // holds SkillKey_3 have it.
        if(mHeroInfo.ContainsKey("SkillKey_3"))
        {
            mHeroBase.mSkillKey_3 = mHeroInfo["SkillKey_3"];
        }

        string mAniSeiryuImageIndex = mXml["ImageIndex"];
        if (mAniSeiryuImageIndex.Length == 1)
        {
            mAniSeiryuImageIndex = "0" + mAniSeiryuImageIndex;
        }
        mHeroBase.mImageIndex = mAniSeiryuImageIndex;

        //GameItem 레벨업으로 추가되는 값
        ItemValueAdd(mHeroBase);

        //누적스킬이 적용될 경우
        if (!_levelup)
        {
            // Team skills are skipped on level-up because they were already added when the unit
            // spawned; adding them again would stack the shared bonuses.
            SkillAllTypeSetting(mSkill1State13 , mSkill1State132);
        }

        return h_money.ToString();
    }

    /// <summary>
    /// Applies team and stage skills when a unit spawns. It scans the heroes already in the battle
    /// list for team buffs and adds those to the new unit, then pushes the new unit's own team
    /// buffs onto every listed hero and onto itself. Stage-wide skills go to the skill or enemy
    /// controllers. Most values turn a SkillPer percentage into a share rounded up to hundredths.
    /// </summary>
    void SkillAllTypeSetting(bool _skill_1_state , bool _skill_2_state)
    {
        Dictionary<string, string> mXml = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

        #region 새로 생성될 경우 누적해서 계산하는 스킬들의 변수 확인 용도
        bool mTimeKiller_25_Skill = false;
        bool mEvasionConfusion_34_Skill = false;
        bool mCriRateUp_43_Skill = false;
        bool mCriAtkUp_50_Skill = false;
        bool mBigHealer_54_Skill = false;
        bool mSkill68State = false;
        bool mSkill80State = false;
        bool mOtherHero71State = false;
        bool mHero71State = false;
        bool mOtherHero63State = false;
        bool mHero63State = false;
        bool mOtherHero67State = false;
        bool mHero67State = false;
        bool mSkill41State = false;
        bool mSkill69KillState = false;
        bool mSkill45State = false;
        #endregion

        #region 계산
        // Flags for special heroes. Hero_69, here or in the list, turns on the Skill_45 bonus
        // further down.
        if (mHeroBase.mHeroKey == "Hero_71")
        {
            mHero71State = true;
        }

        if (mHeroBase.mHeroKey == "Hero_63")
        {
            mHero63State = true;
        }

        if (mHeroBase.mHeroKey == "Hero_67")
        {
            mHero67State = true;
        }

        if (mHeroBase.mHeroKey == "Hero_69")
        {
            mSkill69KillState = true;
        }

        // The list starts empty, so a map with no controller has no listed heroes; otherwise it is
        // the controller's own list, chosen in the same order HeroBattle adds to.
        List<GameObject> mHeroContainer = new List<GameObject>();
        if (mMainController.mEnemyCreateController != null)
            mHeroContainer = mMainController.mEnemyCreateController.mHeroObj;
        else if (mMainController.mWantedController != null)
            mHeroContainer = mMainController.mWantedController.mHeroObj;
        else if (mDragonMapController != null)
            mHeroContainer = mDragonMapController.mHeroList;

        if (mHeroContainer.Count > 0)
        {
            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mHero = mHeroContainer[i].GetComponent<csHeroBase>();
                if (mHero.mSkillKey_1 == "Skill_25" || mHero.mSkillKey_2 == "Skill_25")
                {
                    mTimeKiller_25_Skill = true;
                }

                if (mHero.mSkillKey_1 == "Skill_34" || mHero.mSkillKey_2 == "Skill_34")
                {
                    mEvasionConfusion_34_Skill = true;
                }

                if (mHero.mSkillKey_1 == "Skill_43" || mHero.mSkillKey_2 == "Skill_43")
                {
                    mCriRateUp_43_Skill = true;
                }

                if (mHero.mSkillKey_1 == "Skill_50" || mHero.mSkillKey_2 == "Skill_50")
                {
                    mCriAtkUp_50_Skill = true;
                }


                if (mHero.mSkillKey_1 == "Skill_54" || mHero.mSkillKey_2 == "Skill_54")
                {
                    mBigHealer_54_Skill = true;
                }

                if (mHero.mSkillKey_1 == "Skill_68" || mHero.mSkillKey_2 == "Skill_68")
                {
                    mSkill68State = true;
                }

                if(mHero.mSkillKey_3 == "Skill_80")
                {
                    mSkill80State = true;
                }

                // Skills 36, 38 and 39 pair with heroes 71, 63 and 67. When the new unit is the
                // paired hero, each listed holder of the matching skill has mDamageUpSkill raised
                // to that skill's bonus, and never lowered, since the larger value is kept.
                if (mHero.mSkillKey_1 == "Skill_36" || mHero.mSkillKey_2 == "Skill_36")
                {
                    if (mHero71State)
                    {
                        float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
                        mResult *= 0.01f;
                        mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
                        if (mHero.mDamageUpSkill < mResult)
                        {
                            mHero.mDamageUpSkill = mResult;
                        }
                    }
                }

                if (mHero.mSkillKey_1 == "Skill_41" || mHero.mSkillKey_2 == "Skill_41")
                {
                    mSkill41State = true;
                }

                if (mHero.mSkillKey_1 == "Skill_45" || mHero.mSkillKey_2 == "Skill_45")
                {
                    mSkill45State = true;
                }

                if(mHero.mHeroKey == "Hero_69")
                {
                    mSkill69KillState = true;
                }

                // A listed Hero_71 other than this unit lets the new unit's own Skill_36 take
                // effect further down; heroes 63 and 67 work the same way for skills 38 and 39.
                if(mHero.mHeroKey == "Hero_71")
                {
                    if (mHero != mHeroBase)
                    {
                        mOtherHero71State = true;
                    }
                }

                if (mHero.mSkillKey_1 == "Skill_38" || mHero.mSkillKey_2 == "Skill_38")
                {
                    if (mHero63State)
                    {
                        float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
                        mResult *= 0.01f;
                        mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
                        if (mHero.mDamageUpSkill < mResult)
                        {
                            mHero.mDamageUpSkill = mResult;
                        }
                    }
                }

                if(mHero.mHeroKey == "Hero_63")
                {
                    if (mHero != mHeroBase)
                    {
                        mOtherHero63State = true;
                    }
                }

                if (mHero.mSkillKey_1 == "Skill_39" || mHero.mSkillKey_2 == "Skill_39")
                {
                    if (mHero67State)
                    {
                        float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
                        mResult *= 0.01f;
                        mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
                        if (mHero.mDamageUpSkill < mResult)
                        {
                            mHero.mDamageUpSkill = mResult;
                        }
                    }
                }

                if (mHero.mHeroKey == "Hero_67")
                {
                    if (mHero != mHeroBase)
                    {
                        mOtherHero67State = true;
                    }
                }
            }
        }

        //#region 타임킬러
        if (mHeroBase.mSkillKey_1 == "Skill_25" || mHeroBase.mSkillKey_2 == "Skill_25")
        {
            // The pattern for shared buffs: a SkillPer of 15 becomes a share of about 0.15, and
            // Ceil(x / 0.01) × 0.01 rounds it up to the next hundredth. The share is added to
            // every listed hero and to the new unit, since the new unit is not in the list yet.
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mSTATE_CHECK_2 = mHeroContainer[i].GetComponent<csHeroBase>();
                mSTATE_CHECK_2.mFriendAttAdd += mResult;
            }

            mHeroBase.mFriendAttAdd += mResult;
        }


        // A listed holder of Skill_25 gives the new unit one share. The flag is a bool, so several
        // holders still add it only once.
        if(mTimeKiller_25_Skill)
        {
            float result2 = 0.0f;
            result2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_25", "SkillPer"));
            result2 *= 0.01f;
            result2 = Mathf.Ceil(result2 / 0.01f) * 0.01f;

            mHeroBase.mFriendAttAdd += result2;
        }
        //#endregion

        //#region 반감홍차등
        if (mHeroBase.mSkillKey_1 == "Skill_34" || mHeroBase.mSkillKey_2 == "Skill_34")
        {
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mSTATE_CHECK_2 = mHeroContainer[i].GetComponent<csHeroBase>();
                mSTATE_CHECK_2.mAllDamageDown += mResult;
            }

            mHeroBase.mAllDamageDown += mResult;
        }


        // The same two-way rule as Skill_25, applied to mAllDamageDown.
        if (mEvasionConfusion_34_Skill)
        {
            float result2 = 0.0f;
            result2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_34", "SkillPer"));
            result2 *= 0.01f;
            result2 = Mathf.Ceil(result2 / 0.01f) * 0.01f;

            mHeroBase.mAllDamageDown += result2;
        }
        //#endregion

        //#region 일확천금
        if (mHeroBase.mSkillKey_1 == "Skill_35" || mHeroBase.mSkillKey_2 == "Skill_35")
        {
            // Skills 35, 53 and 44 add to the first skill controller that exists, checked in
            // order: normal, wanted, then dragon. With none, the value is dropped.
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_35", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd += mResult;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mSkillAdd += mResult;
            }
            else if(mMainController.mDragonSkillController != null)
            {
                mMainController.mDragonSkillController.mSkillAdd += mResult;
            }
        }
        //#endregion
        
        //#region 블랙홀
        if (mHeroBase.mSkillKey_1 == "Skill_53" || mHeroBase.mSkillKey_2 == "Skill_53")
        {
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_53", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd += mResult;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mSkillAdd += mResult;
            }
            else if (mMainController.mDragonSkillController != null)
            {
                mMainController.mDragonSkillController.mSkillAdd += mResult;
            }
        }
        //#endregion
       
        //#region 함박쿵
        if (mHeroBase.mSkillKey_1 == "Skill_44" || mHeroBase.mSkillKey_2 == "Skill_44")
        {
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_44", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;

            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mSkillAdd += mResult;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mSkillAdd += mResult;
            }
            else if (mMainController.mDragonSkillController != null)
            {
                mMainController.mDragonSkillController.mSkillAdd += mResult;
            }
        }
        //#endregion

        //#region 치작치명
        if (mHeroBase.mSkillKey_1 == "Skill_43" || mHeroBase.mSkillKey_2 == "Skill_43")
        {
            // Skills 43 and 50 add the raw SkillPer, not a share, to every listed hero and to the
            // new unit.
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));

            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mSTATE_CHECK = mHeroContainer[i].GetComponent<csHeroBase>();
                mSTATE_CHECK.mAllCriAddSkill += mResult;
            }

            mHeroBase.mAllCriAddSkill += mResult;
        }


        if (mCriRateUp_43_Skill)
        {
            // Parsed as an int here, so Skill_43's SkillPer must be a whole number; the owner's
            // branch above reads the same value as a float.
            int result = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_43", "SkillPer"));

            mHeroBase.mAllCriAddSkill += result;
        }
        //#endregion

        //#region 어린왕자
        if (mHeroBase.mSkillKey_1 == "Skill_50" || mHeroBase.mSkillKey_2 == "Skill_50")
        {
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));

            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mSTATE_CHECK = mHeroContainer[i].GetComponent<csHeroBase>();
                mSTATE_CHECK.mSkill_50_CriAtkAdd += mResult;
            }

            mHeroBase.mSkill_50_CriAtkAdd += mResult;
        }


        if (mCriAtkUp_50_Skill)
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_50", "SkillPer"));

            mHeroBase.mSkill_50_CriAtkAdd += result;
        }
        //#endregion
        
        //#region HP집중
        if (mHeroBase.mSkillKey_1 == "Skill_58" || mHeroBase.mSkillKey_2 == "Skill_58")
        {
            // Skill_58 buffs only its own unit.
            float result2 = 0.0f;
            result2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_58", "SkillPer"));
            result2 *= 0.01f;
            result2 = Mathf.Ceil(result2 / 0.01f) * 0.01f;
            
            mHeroBase.mSkillHpAdd += result2;
        }
        //#endregion

        #region 마력침투
        if (mHeroBase.mSkillKey_1 == "Skill_41" || mHeroBase.mSkillKey_2 == "Skill_41")
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase target = mHeroContainer[i].GetComponent<csHeroBase>();
                target.mEnemyResistDown += result;
            }

            mHeroBase.mEnemyResistDown += result;

            // Resist-down also goes to the normal or wanted skill controller; dragon play has no
            // controller branch here.
            if (mMainController.mSkillController != null)
            {
                mMainController.mSkillController.mResistDown += result;
            }
            else if (mMainController.mWantedSkillController != null)
            {
                mMainController.mWantedSkillController.mResistDown += result;
            }
        }


        if (mSkill41State)
        {
            float result2 = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_41", "SkillPer"));
            result2 *= 0.01f;
            result2 = Mathf.Ceil(result2 / 0.01f) * 0.01f;

            mHeroBase.mEnemyResistDown += result2;
        }
        #endregion

        //#region 아군힐
        if (mHeroBase.mSkillKey_1 == "Skill_54" || mHeroBase.mSkillKey_2 == "Skill_54")
        {
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
            
            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mSTATE_CHECK = mHeroContainer[i].GetComponent<csHeroBase>();
                mSTATE_CHECK.mSkillPerAdd += mResult;
            }

            mHeroBase.mSkillPerAdd += mResult;
        }



        // Unlike the owner's branch above, which adds the raw SkillPer, a listed holder of
        // Skill_54 gives the new unit a share.
        if (mBigHealer_54_Skill)
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_54", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;

            mHeroBase.mSkillPerAdd += result;
        }
        //#endregion

        #region 전체화합
        if (mHeroBase.mSkillKey_1 == "Skill_68" || mHeroBase.mSkillKey_2 == "Skill_68")
        {
            // Skill_68 assigns its share instead of adding it, so several holders give the same
            // value; RefreshHeroHpAdd is called on each hero so the value takes effect.
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;

            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mHero = mHeroContainer[i].GetComponent<csHeroBase>();
                mHero.mSkill_68_Value = mResult;
                mHero.mSkill_68_State = true;
                mHero.RefreshHeroHpAdd();
            }
            mHeroBase.mSkill_68_Value = mResult;
            mHeroBase.mSkill_68_State = true;
            mHeroBase.RefreshHeroHpAdd();
        }


        if (mSkill68State)
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_68", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            mHeroBase.mSkill_68_Value = result;
            mHeroBase.mSkill_68_State = true;
            mHeroBase.RefreshHeroHpAdd();
        }
        #endregion

        #region 다중분열도핑
        // Skill_80 and the other third-slot skills are checked only in mSkillKey_3.
        if(mHeroBase.mSkillKey_3 == "Skill_80")
        {
            float mResult = 0.0f;
            mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
            
            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase mHero = mHeroContainer[i].GetComponent<csHeroBase>();
                mHero.mSkill80HealAdd += mResult;
            }
            mHeroBase.mSkill80HealAdd += mResult;
        }


        if (mSkill80State)
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_80", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            mHeroBase.mSkill80HealAdd += result;
        }
        #endregion

        #region 공속저하
        // Skill_81 turns on the attack-speed reduction in the enemy or wanted controller.
        if(mHeroBase.mSkillKey_3 == "Skill_81")
        {
            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.EnemyAttSpdDonwSetting(true);
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.EnemyAttSpdDonwSetting(true);
            }
        }
        #endregion

        #region 일당백스킬
        // Skills 30, 47 and 67 each add a share to this unit's mDamageDown, so they stack when a
        // unit has two of them.
        if (mHeroBase.mSkillKey_1 == "Skill_30" || mHeroBase.mSkillKey_2 == "Skill_30")
        {
            float result = 0.0f;
            result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_30", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;

            mHeroBase.mDamageDown += result;
        }


        if (mHeroBase.mSkillKey_1 == "Skill_47" || mHeroBase.mSkillKey_2 == "Skill_47")
        {
            float result = 0.0f;
            result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_47", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;

            mHeroBase.mDamageDown += result;
        }
        #endregion

        //#region 광역마법
        if (mHeroBase.mSkillKey_1 == "Skill_31" || mHeroBase.mSkillKey_2 == "Skill_31")
        {
            int damage = mHeroBase.mAttack;
            float result = 0.0f;
            result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_31", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            // Skill_31 and Skill_60 both assign mDamageUp, so a unit with both ends with
            // Skill_60's value, which is set later.
            mHeroBase.mDamageUp = result;
        }

        // The new unit's own Skill_36, 38 or 39 needs its paired hero already in the list, and the
        // bonus can only raise mDamageUpSkill.
        if (mHeroBase.mSkillKey_1 == "Skill_36" || mHeroBase.mSkillKey_2 == "Skill_36")
        {
            if(mOtherHero71State)
            {
                float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_36", "SkillPer"));
                mResult *= 0.01f;
                mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
                if (mHeroBase.mDamageUpSkill < mResult)
                {
                    mHeroBase.mDamageUpSkill = mResult;
                }
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_38" || mHeroBase.mSkillKey_2 == "Skill_38")
        {
            if (mOtherHero63State)
            {
                float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_38", "SkillPer"));
                mResult *= 0.01f;
                mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
                if (mHeroBase.mDamageUpSkill < mResult)
                {
                    mHeroBase.mDamageUpSkill = mResult;
                }
            }
        }

        if (mHeroBase.mSkillKey_1 == "Skill_39" || mHeroBase.mSkillKey_2 == "Skill_39")
        {
            if (mOtherHero67State)
            {
                float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_39", "SkillPer"));
                mResult *= 0.01f;
                mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
                if (mHeroBase.mDamageUpSkill < mResult)
                {
                    mHeroBase.mDamageUpSkill = mResult;
                }
            }
        }
        
        if(mHeroBase.mSkillKey_1 == "Skill_45" || mHeroBase.mSkillKey_2 == "Skill_45")
        {
            mSkill45State = true;
        }
        #endregion
        //#region 약점 공략
        if (mHeroBase.mSkillKey_1 == "Skill_48" || mHeroBase.mSkillKey_2 == "Skill_48")
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_48", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            mHeroBase.mBossDamageAdd = result;
        }        
        //#endregion

        if(mSkill45State && mSkill69KillState)
        {
  
            // The Skill_45 bonus needs both a Skill_45 holder and Hero_69, each either listed or
            // the new unit. Listed heroes already flagged with mSkill45State are skipped, so each
            // one receives the share once, however many units spawn later.
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_45", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            for (int i = 0; i < mHeroContainer.Count; i++)
            {
                csHeroBase MY = mHeroContainer[i].GetComponent<csHeroBase>();
                if(!MY.mSkill45State)
                {
                    MY.mFriendAttAdd += result;
                    MY.mSkill45State = true;
                }
            }
            mHeroBase.mFriendAttAdd += result;
            mHeroBase.mSkill45State = true;
        }

        #region 보검
        if (mHeroBase.mSkillKey_1 == "Skill_51" || mHeroBase.mSkillKey_2 == "Skill_51")
        {
            // Skill_51 turns max money into attack at 0.0003 per unit of money: 10000 money gives
            // 3.0.
            float mGold = mHeroBase.mMaxMoney;
            float mAdd = mGold * 0.0003f;
            mHeroBase.mSkill_51_AtkAdd = mAdd;
        }
        #endregion

        #region HP회복우선
        if (mHeroBase.mSkillKey_1 == "Skill_59" || mHeroBase.mSkillKey_2 == "Skill_59")
        {
            // Skill_59 sets the controller's hero HP refresh interval to 1.
            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.mHeroRefreshHpTime = 1f;
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.mHeroRefreshHpTime = 1f;
            }
        }
        #endregion
        #region 이숭행성
        if(mHeroBase.mSkillKey_1 == "Skill_56" || mHeroBase.mSkillKey_2 == "Skill_56")
        {
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_56", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;

            if(mMainController.mEnemyCreateController != null)
            {
                mMainController.mEnemyCreateController.mHeroRefreshHpAdd += result;
            }
            else if(mMainController.mWantedController != null)
            {
                mMainController.mWantedController.mHeroRefreshHpAdd += result;
            }
        }
        #endregion
        //#region 전역스킬

        if (mHeroBase.mSkillKey_1 == "Skill_60" || mHeroBase.mSkillKey_2 == "Skill_60")
        {
            int damage = mHeroBase.mAttack;
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_60", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            mHeroBase.mDamageUp = result;
        }

        if (mHeroBase.mSkillKey_1 == "Skill_61" || mHeroBase.mSkillKey_2 == "Skill_61")
        {
            int damage = mHeroBase.mAttack;
            float result = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_61", "SkillPer"));
            result *= 0.01f;
            result = Mathf.Ceil(result / 0.01f) * 0.01f;
            mHeroBase.mHpMaxAtkAdd = result;
        }
        //#endregion

        #region 최소화
        if (mHeroBase.mSkillKey_1 == "Skill_63" || mHeroBase.mSkillKey_2 == "Skill_63")
        {
            // Skill_63 halves the skill chance of every enemy in a normal stage, or of the wanted
            // target's csHeroBase; null entries are skipped. Each later spawn of a holder halves
            // it again.
            List<GameObject> mObj = new List<GameObject>();
            if (mMainController.mEnemyCreateController != null)
            {
                mObj = mMainController.mEnemyCreateController.mEnemyContainer;
            }
            else if (mMainController.mWantedController != null)
            {
                mObj.Add(mMainController.mWantedController.mWantedObj);
            }

            for (int i = 0; i < mObj.Count; i++)
            {
                if (mObj[i] != null)
                {
                    if (mMainController.mEnemyCreateController != null)
                    {
                        mObj[i].GetComponent<csEnemyBase>().mSkillPer /= 2;
                    }
                    else
                    {
                        mObj[i].GetComponent<csHeroBase>().mSkillPer /= 2;
                    }
                }
            }

        }
        #endregion

        #region 차단스킬
        if (mHeroBase.mSkillKey_1 == "Skill_64" || mHeroBase.mSkillKey_2 == "Skill_64")
        {
            mHeroBase.mSilenceState = true;
        }
        #endregion

        #region 마력분산
        if (mHeroBase.mSkillKey_1 == "Skill_67" || mHeroBase.mSkillKey_2 == "Skill_67")
        {
            float mResult = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_67", "SkillPer"));
            mResult *= 0.01f;
            mResult = Mathf.Ceil(mResult / 0.01f) * 0.01f;
            mHeroBase.mDamageDown += mResult;
        }
        #endregion

        #region 스킬반복
        if (mHeroBase.mSkillKey_3 == "Skill_82")
        {
            mHeroBase.mSkill82DoubleSkill = true;
        }
        #endregion

        #region 크리확률스킬
        if (mHeroBase.mSkillKey_3 == "Skill_83")
        {
            mHeroBase.mSkill83SkillCri = true;
        }
        #endregion

        #region 공격력장비 옵션
        // Skill_84 flags the unit and applies its attack bonus at once through HeroAttUpSKill.
        if(mHeroBase.mSkillKey_3 == "Skill_84")
        {
            mHeroBase.mSkill84AttackUp = true;
            mHeroBase.HeroAttUpSKill();
        }
        #endregion
        // Runs last, after every HP-related skill field above has been set.
        mHeroBase.HeroHpItemAdd(true);
    }
   
    /// <summary>
    /// Tap version of the drag drop. A ready slot spawns its hero at x 0 under the same mode rules
    /// as OnPress, except that house mode is not a separate case here. A slot whose unit is on the
    /// field calls InBottomSlot on it, provided the unit is alive or not flagged dead.
    /// </summary>
    public void ButtonActionBattle()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        if (mBattleState)
        {
            if (mIsWatedState)
            {
                if (WantedHeroSelectState())
                {
                    if (mHeroObjName == "char/Character_Base")
                    {
                        mHeroObjName = "char/WantedCharacter_Base";
                    }
                    else if (mHeroObjName == "char/CharacterArrow_Base")
                    {
                        mHeroObjName = "char/WantedCharacterArrow_Base";
                    }
                    HeroBattle(0.0f);
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_562"), 3);
                }
            }
            else if(mMainController.mIsDragon)
            {
                if (mHeroObjName == "char/Character_Base")
                {
                    mHeroObjName = "char/DragonCharacter_Base";
                }
                else if (mHeroObjName == "char/CharacterArrow_Base")
                {
                    mHeroObjName = "char/DragonCharacterArrow_Base";
                }
                HeroBattle(0.0f , true);
            }
            else
            {
                HeroBattle(0.0f);
            }
        }
        else
        {
            if (mHeroBase != null)
            {
                if (mHeroBase.mCurrHp > 0 || !mHeroBase.mDie)
                {
                    mHeroBase.InBottomSlot();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the unit's item bonuses from scratch: ResetAddValue clears them, then each owned
    /// item adds its value to the field for its type number. Types 103 to 113 keep only the highest
    /// value per type, and damage-absorb values combine by multiplying at the end.
    /// </summary>
    void ItemValueAdd(csHeroBase _hero)
    {
        List<Dictionary<string, string>> nItemList = csGameInfoController.GetInstance().GetItemTypeList("Item");
        List<float> nMultipleList = new List<float>();
        _hero.ResetAddValue();

        float m_Item103 = 0.0f;
        float m_Item104 = 0.0f;
        float m_Item105 = 0.0f;
        float m_Item106 = 0.0f;
        float m_Item107 = 0.0f;
        float m_Item108 = 0.0f;
        float m_Item109 = 0.0f;
        float m_Item110 = 0.0f;
        float m_Item111 = 0.0f;
        float m_Item112 = 0.0f;
        float m_Item113 = 0.0f;
        
        for (int i = 0; i < nItemList.Count; i++)
        {
            Dictionary<string, string> mItemXml = csGameInfoController.GetInstance().GetItemXmlInfo("Item", nItemList[i]["Key"]);

            int nLevel = int.Parse(nItemList[i]["Level"]);

            float value = float.Parse(mItemXml["Value"]);
            float multipleValue = 0.0f;

            // A ValueAdd containing - means the item's growth comes from its own UpgradeValue,
            // which is set to 0 in the list entry when missing. Otherwise growth is linear: Value
            // 5, ValueAdd 1 and level 4 give 5 + 3 = 8.
            if(mItemXml["ValueAdd"].Contains("-"))
            {
                if (!nItemList[i].ContainsKey("UpgradeValue"))
                {
                    nItemList[i]["UpgradeValue"] = "0" ;
                }

                multipleValue = float.Parse(nItemList[i]["UpgradeValue"]) ;
                value += multipleValue ;
            }
            else
            {
                multipleValue = float.Parse(mItemXml["ValueAdd"]);
                if (nLevel > 1)
                {
                    multipleValue *= nLevel - 1;
                    value += multipleValue;
                }
            }

            // The type number comes from the key: Item_Type_12 gives 12.
            int mType = int.Parse(nItemList[i]["Key"].Replace("Item_Type_"  , string.Empty));
            // Types not in this list are scaled by 0.01 and rounded up to hundredths, so 8 becomes
            // about 0.08; listed types keep their raw values.
            if(mType != 7 && mType != 8 && mType != 9 && mType != 52 && mType != 53 && mType != 54 && mType != 43 && mType != 44 && mType != 45 && mType != 70 && mType != 71 && mType != 72 && mType != 16 && mType != 17 && mType != 18 && mType != 84 && mType != 86 && mType != 97 && mType != 102 && mType != 105 && mType != 110)
            {
                value *= 0.01f;
                value = Mathf.Ceil(value / 0.01f) * 0.01f;
            }

            if (mType >= 1 && mType <= 3 || mType == 98)//공격력 증가
            {
                _hero.mAllAttAdd += value;
            }
            else if (mType >= 4 && mType <= 6 || mType == 101)//치명타 피해
            {
                _hero.mAllCriValueAdd += value;
            }
            else if (mType >= 7 && mType <= 9 || mType == 102)//치명타 확률
            {
                _hero.mAllCriAdd += value;
            }
            else if (mType >= 10 && mType <= 12 || mType == 99)//체력 증가
            {
                _hero.mAllHpAdd += value;
            }
            else if (mType >= 13 && mType <= 15)//체력회복
            {
                _hero.mAllHealAdd += value;
            }
            else if (mType >= 16 && mType <= 18)//스킬 확률 증가
            {
                _hero.mAllSkillPerAdd += value;
            }
            else if (mType >= 19 && mType <= 21)//보스 추가피해 증가
            {
                _hero.mAllBossAttAdd += value;
            }
            else if (mType >= 22 && mType <= 24)//이동속도
            {
                _hero.mAllSpeedAdd += value;
            }
            else if (mType >= 28 && mType <= 30)//공격속도
            {
                _hero.mAllSpeedAdd += value;
            }
            else if (mType >= 31 && mType <= 33)
            {
                _hero.mAllGoldMaxAttAdd += value;
            }
            else if (mType >= 34 && mType <= 36)//피해 흡수
            {
                // Damage-absorb values are collected rather than summed; they combine after the
                // loop.
                nMultipleList.Add(value);
            }
            else if (mType == 83)//처치시 골드 획득 증가
            {

                _hero.mGetGoldAdd += value;
            }
            else if (mType == 90)
            {
                _hero.mGoldMaxMoveSpeed = true;
            }
            else if (mType == 91)
            {
                _hero.mLightSwordAuraAdd += value;
            }
            else if (mType == 92)
            {
                _hero.mAgainSwordAuraAdd += value;
            }
            else if (mType == 93)
            {
                _hero.mDarkThunderAdd += value;
            }
            else if (mType == 94)
            {
                _hero.mHellBoomAdd += value;
            }
            else if (mType == 95)
            {
                _hero.mMeteorAdd += value;
            }
            else if(mType == 96)
            {
                _hero.mDarkSwordAuraAdd += value;
            }
            else if(mType == 97)
            {
                _hero.mArrowPassAdd += value;
            }
            else if(mType == 100)
            {
                if(_hero.mHeroType == "Angel")
                {
                    _hero.mAngelSkillOff = true;
                    _hero.mAngelSkillOffValue += value;
                }
            }
            else if (mType == 103)
            {
                // Types 103 to 113 do not stack: only the largest value per type is kept, and it
                // is applied after the loop.
                if (m_Item103 < value)
                {
                    m_Item103 = value;
                }
            }
            else if (mType == 104)
            {
                if (m_Item104 < value)
                {
                    m_Item104 = value;
                }
            }
            else if (mType == 105)
            {
                if (m_Item105 < value)
                {
                    m_Item105 = value;
                }
            }
            else if (mType == 106)
            {
                if (m_Item106 < value)
                {
                    m_Item106 = value;
                }
            }
            else if (mType == 107)
            {
                if (m_Item107 < value)
                {
                    m_Item107 = value;
                }
            }
            else if (mType == 108)
            {
                if (m_Item108 < value)
                {
                    m_Item108 = value;
                }
            }
            else if (mType == 109)
            {
                if (m_Item109 < value)
                {
                    m_Item109 = value;
                }
            }
            else if(mType == 110)
            {
                if (m_Item110 < value)
                {
                    m_Item110 = value;
                }
            }
            else if(mType == 111)
            {
                if (m_Item111 < value)
                {
                    m_Item111 = value;
                }
            }
            else if(mType == 112)
            {
                if (m_Item112 < value)
                {
                    m_Item112 = value;
                }
            }
            else if(mType == 113)
            {
                if (m_Item113 < value)
                {
                    m_Item113 = value;
                }
            }

            // Type-specific items apply only when the hero's Type_kr matches; each type owns a
            // block of three item numbers per stat.
            if (mXml["Type_kr"] == "만능형")
            {
                if(mType >= 37 && mType <= 39)
                {
                    _hero.mAllAttAdd += value;                    
                }
                else if(mType >= 40 && mType <= 42)
                {
                    _hero.mAllCriValueAdd += value;                    
                }
                else if(mType >= 43 && mType <= 45)
                {
                    _hero.mAllCriAdd += value;                    
                }
            }
            else if(mXml["Type_kr"] == "공격형")
            {
                if(mType >= 46 && mType <= 48)
                {
                    _hero.mAllAttAdd += value;                    
                }
                else if(mType >= 49 && mType <= 51)
                {
                    _hero.mAllCriValueAdd += value;                    
                }
                else if(mType >= 52 && mType <= 54)
                {
                    _hero.mAllCriAdd += value;                    
                }
            }
            else if(mXml["Type_kr"] == "방어형")
            {
                if(mType >= 55 && mType <= 57)
                {
                    _hero.mAllAttAdd += value;                    
                }
                else if(mType >= 58 && mType <= 60)
                {
                    _hero.mAllHpAdd += value;                    
                }
                else if(mType >= 61 && mType <= 63)
                {
                    _hero.mAllHealAdd += value;                    
                }
            }
            else if(mXml["Type_kr"] == "회복형")
            {
                if(mType >= 64 && mType <= 66)
                {
                    _hero.mAllAttAdd += value;                    
                }
                else if(mType >= 67 && mType <= 69)
                {
                    _hero.mHealerHealAdd += value;                    
                }
                else if(mType >= 70 && mType <= 72)
                {
                    _hero.mAllCriAdd += value;                    
                }
            }
            else if(mXml["Type_kr"] == "부자형")
            {
                if(mType >= 73 && mType <= 75)
                {
                    _hero.mRichMoneyAdd += value;                    
                }
                else if(mType >= 76 && mType <= 78)
                {
                    _hero.mAllHpAdd += value;                    
                }
                else if(mType >= 79 && mType <= 81)
                {
                    _hero.mAllHealAdd += value;                    
                }
            }



            //스테이터스
            if (nItemList[i].ContainsKey("StatusType"))
            {
                // Status values are percentages turned into shares, except Cri and SkillPer, which
                // are added raw.
                string mStatuType = nItemList[i]["StatusType"];
                float mStatus = float.Parse(nItemList[i]["StatusValue"]);
                if(mStatuType != "Cri" && mStatuType != "SkillPer")
                {
                    mStatus *= 0.01f;
                    mStatus = Mathf.Ceil(mStatus / 0.01f) * 0.01f;
                }
                if (mStatuType == "Atk")
                {
                    _hero.mAllAttAdd += mStatus;
                }
                else if (mStatuType == "Cri")
                {
                    _hero.mAllCriAdd += mStatus;
                }
                else if (mStatuType == "Hp")
                {
                    _hero.mAllHpAdd += mStatus;
                }
                else if (mStatuType == "AtkSpeed")
                {
                    _hero.mAllSpeedAdd += mStatus;
                }
                else if (mStatuType == "SkillPer")
                {
                    _hero.mSkillPer += mStatus;
                }
            }

            // Types 84, 85, 86, 88 and 89 apply only to matching heroes: class S, or AttackType
            // Sturn, Long, Short or Magic.
            if (mType == 85)//신수 공격 증대
            {
                if (mXml["Class"] == "S")
                {
                    _hero.mAllAttAdd += value;
                }
            }
            else if (mType == 86)//원거리 전열 정비
            {
                if (mXml["AttackType"] == "Long")
                {
                    _hero.mRange += value;
                }
            }
            else if (mType == 84)//스턴피해 증가
            {
                if (mXml["AttackType"] == "Sturn")
                {
                    _hero.mStunPerAdd += value;
                }
            }
            else if (mType == 88)
            {
                if (mXml["AttackType"] == "Short")//근거리의 경우
                {
                    _hero.mSwordSplashDamage = true;
                }
            }
            else if (mType == 89)
            {
                if (mXml["AttackType"] == "Magic")
                {
                    _hero.mMagicSplashDamage = true;
                }
            }
        }

        if (m_Item103 > 0)
        {
            _hero.mAllAttAdd += m_Item103;
        }
        if (m_Item104 > 0)
        {
            _hero.mAllCriValueAdd += m_Item104;
        }
        if (m_Item105 > 0)
        {
            _hero.mAllCriAdd += m_Item105;
        }
        if (m_Item106 > 0)
        {
            _hero.mAllHpAdd += m_Item106;
        }
        if (m_Item107 > 0)
        {
            nMultipleList.Add(m_Item107);
        }
        if (m_Item108 > 0)
        {
            _hero.mAllAttAdd += m_Item108;
        }
        if (m_Item109 > 0)
        {
            _hero.mAllCriValueAdd += m_Item109;
        }
        if (m_Item110 > 0)
        {
            _hero.mAllCriAdd += m_Item110;
        }
        if (m_Item111 > 0)
        {
            _hero.mAllHpAdd += m_Item111;
        }
        if (m_Item112 > 0)
        {
            nMultipleList.Add(m_Item112);
        }
        if (m_Item113 > 0)
        {
            // Type 113 is assigned, not added.
            _hero.mDragonAttAdd = m_Item113;
        }


        // Absorb values combine as 1 − Π(1 − v), so 0.2 and 0.1 give 1 − 0.8 × 0.9 = 0.28 instead
        // of 0.3.
        if (nMultipleList.Count > 0)
        {
            float nTotalMultiple = 0;
            for (int i = 0; i < nMultipleList.Count; i++)
            {
                float multipleValue = 1 - nMultipleList[i];
                if (nTotalMultiple == 0)
                {
                    nTotalMultiple = multipleValue;
                }
                else
                {
                    nTotalMultiple = nTotalMultiple * multipleValue;
                }
            }

            nTotalMultiple = 1 - nTotalMultiple;
            _hero.mAllHitDamageSub = nTotalMultiple;
        }

        // The speed updates run after all items are added, so they use the final sums.
        _hero.HeroMoveSpeedAdd();
        _hero.HeroAttSpeedAdd();
    }

    /// <summary>
    /// Switches the slot to the die panel and stops dragging when the unit dies in battle.
    /// </summary>
    public void HeroDie()
    {
        mInfoObj.SetActive(false);
        mDieObj.SetActive(true);
        mDragState = false;

        mStateLabel.text = LO.UILabelString("Text_1_126");
    }

    /// <summary>
    /// Revives this hero at once: stores Ready, saves full HP for its level and upgrades, clears
    /// the elapsed revive seconds, and rebuilds the list. It clears mServerTimeState first so that
    /// a later death starts a fresh server-time catch-up.
    /// </summary>
    public void AllRespawn()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");
        mServerTimeState = false;
        csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready", false);

        string sCurrentHp = string.Empty;
        float nLevel = float.Parse(mHeroInfo["Level"]);
        nLevel -= 1;
        nLevel *= 0.1f;

        int attValue = int.Parse(mXml["Att"]);
        int maxhp_value = int.Parse(mXml["MaxHp"]);
        int maxhp_upTotalValue = maxhp_value;
        float mHeroUpGradeCount = float.Parse(mHeroInfo["HeroUpGradeCount"]);
        if (nLevel != 0)
        {
            maxhp_value = MultiplicationInfo(maxhp_value, nLevel);
        }

        if (mHeroUpGradeCount > 0)
        {
            float mAdd = mHeroUpGradeCount * 0.1f;

            int nMaxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
            float maxlevel = float.Parse(mXml["MaxLevel"]);
            maxlevel += nMaxLevelPlus;
            maxlevel -= 1;
            maxlevel *= 0.1f;

            int maxhp_value2 = int.Parse(mXml["MaxHp"]);
            maxhp_value2 = MultiplicationInfo(maxhp_value2, maxlevel);

            maxhp_upTotalValue = UpGradeValue(maxhp_value2, mAdd);
            maxhp_value += maxhp_upTotalValue;
        }

        sCurrentHp = maxhp_value.ToString();
        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + sCurrentHp);
        csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_0");
        mMainController.mHeroButtonController.RefreshList(false);
    }

    /// <summary>
    /// One-second heal tick for a hero in Refresh. It adds the base 3 HP plus the heal item bonus,
    /// multiplied for time the slot was not ticking, then saves the HP and the tick time. It
    /// re-arms itself until HP reaches max, then stores Ready and redraws.
    /// </summary>
    void RefreshHp()
    {
        string mCurrentHpString = csPlayerSecure.GetInstance().GetString("CurrentHp_" + mKey);
        mCurrentHpString = mCurrentHpString.Replace("Hp_", string.Empty);
        int mCurrentHpValue = int.Parse(mCurrentHpString);

        int nRestoreValue = 0;
        int nNowTime = csTimerCheckedUtill.GetInstance().GetTime();
        // With mMaxHp at 0, as RefreshInfo sets it, the max is recomputed and the offline gap
        // measured once: a saved tick time more than 5 seconds old counts every second since then.
        if(mMaxHp == 0)
        {
            string mLastCheckTime = csPlayerSecure.GetInstance().GetString("HpRefreshTime_" + mKey);
            mLastCheckTime = mLastCheckTime.Replace("Time_", string.Empty);
            if (mLastCheckTime == string.Empty)
                mLastCheckTime = "0";

            nRestoreValue = int.Parse(mLastCheckTime);
            // For example, a last tick at 1000 and a current time of 1100 give a gap of 100; a
            // saved time of 0 means there was no earlier tick and no catch-up.
            if (nRestoreValue > 0 && (nRestoreValue + 5) < nNowTime)
            {
                nRestoreValue = nNowTime - nRestoreValue;
            }
            else
            {
                nRestoreValue = 0;
            }

            int nMax_values = int.Parse(mXml["MaxHp"]);

            float nLevel =float.Parse(mHeroInfo["Level"]);
            nLevel -= 1;
            nLevel *= 0.1f;

            int attValue = int.Parse(mXml["Att"]);
            int maxhp_value = int.Parse(mXml["MaxHp"]);
            int maxhp_upTotalValue = 0;
            if (nLevel != 0)
            {
                maxhp_value  = MultiplicationInfo(maxhp_value, nLevel);
            }

            float heroupgradecount = float.Parse(mHeroInfo["HeroUpGradeCount"]);
            if (heroupgradecount > 0)
            {
                float mAdd =  heroupgradecount * 0.1f ;

                int maxhp_upTotalValue2 = 0;

                int nMaxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
                float maxlevel = float.Parse(mXml["MaxLevel"]);
                maxlevel += nMaxLevelPlus;
                maxlevel -= 1;
                maxlevel *= 0.1f;

                int maxhp_value3 = int.Parse(mXml["MaxHp"]);
                maxhp_value3 = MultiplicationInfo(maxhp_value3, maxlevel);

                float mHpAddResult = maxhp_value3 * mAdd;
                mHpAddResult = Mathf.Ceil(mHpAddResult);
                maxhp_upTotalValue2 = (int)mHpAddResult;

                maxhp_value += maxhp_upTotalValue2;
            }

            nMax_values = maxhp_value;
            mMaxHp = nMax_values;
        }

        int mCalcalateHp = mRefresHp;
        // The heal item's level raises the amount per tick: with Value 2 and level 3, the bonus is
        // 2 + 2 × 2 = 6, so a tick heals 3 + 6 = 9.
        int healpercount = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_02_Level"));
        if(healpercount > 0)
        {
            int healPercentage = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_02", "Value"));
            int healPercentageMultiple = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_02", "Value"));
            healPercentage += (healpercount - 1) * healPercentageMultiple;

            mCalcalateHp += healPercentage;
        }
        // The gap multiplies the tick: 9 per tick over a 100-second gap heals 9 + 900 = 909 at
        // once, then the result is clamped to max.
        if(nRestoreValue > 0)
        {
            mCalcalateHp += (mCalcalateHp * nRestoreValue);
        }

        mCurrentHpValue += mCalcalateHp;
        if(mCurrentHpValue >= mMaxHp)
        {
            mCurrentHpValue = mMaxHp;
        }

        mInfoHpLabel.text = mCurrentHpValue.ToString();
        mInfoMaxHpLabel.text = "/" + mMaxHp.ToString();

        // The bar change for this tick is stored for HpProgressBar, and the current fraction
        // becomes the base for the next tick.
        float mValue = (float)mCurrentHpValue / (float)mMaxHp;
        mValue -= mHpPrgressAgoValue;
        mHpProgressValue = mValue;
        mHpPrgressAgoValue = (float)mCurrentHpValue / (float)mMaxHp;

        csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + mCurrentHpValue.ToString());
        // The tick time is saved every tick so that the next session can measure how long the slot
        // was away.
        csPlayerSecure.GetInstance().SetString("HpRefreshTime_" + mKey, "Time_" + nNowTime.ToString());   
        

        if(mCurrentHpValue < mMaxHp)
        {
            Invoke("RefreshHp", 1);
        }
        else
        {
            // At full HP, the tick time is reset to 0 so a later Refresh starts without catch-up.
            csPlayerSecure.GetInstance().SetString("HpRefreshTime_" + mKey, "Time_0");
            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndex, "BattleState", "Ready" , false);
            mHeroInfo = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex);
            RefreshInfo();
        }
    }

    /// <summary>
    /// Moves the bar toward the latest HP: every 0.1 seconds it adds a tenth of mHpProgressValue,
    /// so the bar rises at the same rate as the HP ticks. It stops once the bar reaches 1.
    /// </summary>
    void HpProgressBar()
    {
        if(mInfoHpProgressbar.value < 1)
        {
            float mValue = mHpProgressValue;
        
            mValue *= 0.1f;
            mInfoHpProgressbar.value += mValue;
            Invoke("HpProgressBar", 0.1f);
        }
    }

    /// <summary>
    /// On resume, a running revive countdown is restarted with mServerTimeState cleared, so
    /// RespawnTimeSetting again adds the server time that passed while the game was paused.
    /// </summary>
    void OnApplicationPause(bool _pause)
    {
        if (_pause)
        {

        }
        else
        {
            //Time에러상태
            if(IsInvoking("RespawnTime"))
            {
                CancelInvoke("RespawnTime");
                mServerTimeState = false;
                RespawnTimeSetting();
            }
        }
    }

    /// <summary>
    /// Draws the revive countdown and starts its one-second tick. DieTimeIng_ holds the elapsed
    /// seconds, CurrentDieTime the total wait, and DieServerTime the server time of death. On the
    /// first call, elapsed is raised to now minus the death time when that is larger.
    /// </summary>
    void RespawnTimeSetting()
    {
        string mDieTime = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + mKey);
        mDieTime = mDieTime.Replace("Time_", string.Empty);
        if (mDieTime == string.Empty)
            mDieTime = "0";
        int mTimer = int.Parse(mDieTime);

        int mCurrentDieTimer = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex , "CurrentDieTime"));
        if (!mServerTimeState)
        {
            string mServerTimeValue = csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "DieServerTime");
            if (mServerTimeValue != "0")
            {
                int mThisTimeValue = csTimerCheckedUtill.GetInstance().GetTime();
                mServerTimeState = true;
                int mServerTime = int.Parse(mServerTimeValue);
                // For example, with death at 1000, 30 seconds saved and a current time of 1100:
                // 1100 − 1000 − 30 = 70, so elapsed becomes 100.
                mThisTimeValue -= mServerTime;
                mThisTimeValue -= mTimer;
                if (mThisTimeValue > 0)
                {
                    mTimer += mThisTimeValue;
                }

                csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_" + mTimer.ToString());
            }
        }

        // The remaining time is clamped at 0: a 300-second wait with 100 elapsed leaves 200, shown
        // as 03:20 with the slider at 200 / 300.
        mCurrentDieTimer -= mTimer;
        if (mCurrentDieTimer < 0)
            mCurrentDieTimer = 0;
        int mMin = mCurrentDieTimer / 60;
        int mSec = mCurrentDieTimer % 60;
        string m_RemainMin = string.Format("{0:D2}", mMin.ToString());
        string mRemainSec = string.Format("{0:D2}", mSec.ToString());
        // The length checks pad single digits with a leading zero, so 5 seconds shows as 05.
        if(m_RemainMin.Length == 1)
        {
            m_RemainMin = "0" + m_RemainMin;
        }
        if(mRemainSec.Length == 1)
        {
            mRemainSec = "0" + mRemainSec;
        }
        mTimeLabel.text = m_RemainMin + ":" + mRemainSec;

        float mDieTimeValue = float.Parse(mHeroInfo["CurrentDieTime"]);
        mTimeSlider.value = mCurrentDieTimer / mDieTimeValue;
        // The guard keeps a second tick chain from starting when this method runs again.
        if (!IsInvoking("RespawnTime"))
        {
            Invoke("RespawnTime", 1);
        }
    }

    /// <summary>
    /// One-second revive tick: it adds a second to the saved elapsed time and redraws, re-arming
    /// itself while time remains. When the wait is over, it stores Ready and DieServerTime 0 in one
    /// batch, saves full HP, clears the elapsed seconds, and rebuilds the list.
    /// </summary>
    void RespawnTime()
    {
        string mDieTime = csPlayerSecure.GetInstance().GetString("DieTimeIng_" + mKey);
        mDieTime = mDieTime.Replace("Time_", string.Empty);
        if (mDieTime == string.Empty)
            mDieTime = "0";

        int mTimer = int.Parse(mDieTime);
        mTimer++;

        csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey , "Time_" + mTimer.ToString());

        int mCurrentDieTimer = int.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(mIndex, "CurrentDieTime"));
        mCurrentDieTimer -= mTimer;
        if (mCurrentDieTimer > 0)
        {
            int mMin = mCurrentDieTimer / 60;
            int mSec = mCurrentDieTimer % 60;
            string m_RemainMin = string.Format("{0:D2}", mMin.ToString());
            string mRemainSec = string.Format("{0:D2}", mSec.ToString());
            if (m_RemainMin.Length == 1)
            {
                m_RemainMin = "0" + m_RemainMin;
            }
            if (mRemainSec.Length == 1)
            {
                mRemainSec = "0" + mRemainSec;
            }
            mTimeLabel.text = m_RemainMin + ":" + mRemainSec;
            float mDieTimeValue = float.Parse(mHeroInfo["CurrentDieTime"]);
            mTimeSlider.value = mCurrentDieTimer / mDieTimeValue;
            Invoke("RespawnTime", 1);
        }
        else
        {
            mServerTimeState = false;
            // SetHeroInfo takes parallel lists with one entry per change, so the index is added
            // once for each key.
            List<int> mIndexList = new List<int>();
            List<string> mKeyList = new List<string>();
            List<string> mValueList = new List<string>();
            mIndexList.Add(mIndex);
            mKeyList.Add("BattleState");
            mValueList.Add("Ready");

            string mCurrentHpValue = string.Empty;
            float nLevel = float.Parse(mHeroInfo["Level"]);
            nLevel -= 1;
            nLevel *= 0.1f;

            int attValue = int.Parse(mXml["Att"]);
            int maxhp_value = int.Parse(mXml["MaxHp"]);
            int maxhp_totalValue = maxhp_value;
            float mHeroUpGradeCount = float.Parse(mHeroInfo["HeroUpGradeCount"]);
            if (nLevel != 0)
            {
                maxhp_value = MultiplicationInfo(maxhp_value, nLevel);
            }

            //레벨에 따른 단계 1올릴 때 마다  10%씩 증가
            int maxhp_upTotalValue = 0;
            if (mHeroUpGradeCount > 0)
            {
       
                float mAdd = mHeroUpGradeCount * 0.1f;

                int nMaxLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + mXml["Class"] + "_MaxLevelPlus"));
                float maxlevel = float.Parse(mXml["MaxLevel"]);
                maxlevel += nMaxLevelPlus;
                maxlevel -= 1;
                maxlevel *= 0.1f;

                int maxhp_value2 = int.Parse(mXml["MaxHp"]);
                maxhp_value2 = MultiplicationInfo(maxhp_value2, maxlevel);

                float mHpAddResult = maxhp_value2 * mAdd;
                mHpAddResult = Mathf.Ceil(mHpAddResult);
                maxhp_upTotalValue = (int)mHpAddResult;

                maxhp_value += maxhp_upTotalValue;
            }

            mCurrentHpValue = maxhp_value.ToString();
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + mKey, "Hp_" + mCurrentHpValue);
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + mKey, "Time_0");
            mIndexList.Add(mIndex);
            mKeyList.Add("DieServerTime");
            mValueList.Add("0");
            csPlayerInfoManager.GetInstance().SetHeroInfo(mIndexList, mKeyList, mValueList , false);
            mMainController.mHeroButtonController.RefreshList(true);
        }
    }
}
