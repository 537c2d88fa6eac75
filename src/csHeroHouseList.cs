/*
 * Drives one slot of the hero storage list, which RefreshSlot puts in one of three states: a
 * stored hero, an empty open slot, or a locked slot with a price to unlock it. The same slot
 * object handles its own buttons: moving the hero back into the team, buying the next slot through
 * a confirm popup whose answer returns through Listener, and starting, timing and collecting
 * dispatch missions. A dispatch countdown runs as a chain of one-second Invoke calls on
 * RefreshDispatchTime. The chain keeps mIngTime and the record's DispatchIngTime in step and sets
 * the state to End when the mission length is reached. Counters such as HousePopupCount and
 * DispatchCount are kept in csPlayerSecure as strings with a "Count_" prefix; every reader strips
 * the prefix and falls back to a default when the result is empty. After every change the parent
 * controller's RefreshList is called so that all slots redraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroHouseList : csEventReceiver
{
    /// <summary>
    /// The record of the hero in this slot. RefreshSlot stores the dictionary it receives, not a
    /// copy, so the DispatchState and DispatchIngTime writes below change that same object before
    /// it is saved with SetHousePopupInfo.
    /// </summary>
    public Dictionary<string, string> mHeroInfo = new Dictionary<string, string>();

    /// <summary>
    /// The parent list controller; every action uses its RefreshList and dispatch popups, and its
    /// mMainController for messages, popup anchoring and popup bookkeeping.
    /// </summary>
    public csHeroHousePopupController mController;
    /// <summary>
    /// Shown for a locked slot with its price; mOpenObj is shown for an unlocked slot, whether it
    /// is empty or filled.
    /// </summary>
    public GameObject mCloseObj;
    public GameObject mOpenObj;

    public GameObject mHeroObj;

    public UISprite mHeroSprite;
    public UILabel mLevelLabel;
    public UILabel mClassLabel;
    public UILabel mStrongLabel;
    public UISprite mTypeSprite;
    public UILabel mTypeLabel;

    public UISprite mPriceType;
    public UILabel mPriceLabel;
    public GameObject mDispatchObj;
    public UILabel mDispatchTimeLabel;
    public UIButton mDispatchButton;
    public UILabel mDispatchLabel;

    /// <summary>
    /// Storage slot position given to RefreshSlot; it identifies this slot to SetHousePopupInfo,
    /// ShowDispatchPopup and SellHousePopup.
    /// </summary>
    private int mIndex;
    /// <summary>
    /// Seconds elapsed on the current dispatch; DispatchTimeSetting sets it and each
    /// RefreshDispatchTime tick raises it by one.
    /// </summary>
    private int mIngTime;

    /// <summary>
    /// _state picks the view. "Hero" needs _info to hold Key, Level and HeroUpGradeCount, while
    /// "Open" and "Close" do not read _info. Any other state string only stores _info and _index.
    /// </summary>
    public void RefreshSlot(Dictionary<string,string> _info, int _index, string _state)
    {
        mHeroInfo = _info;
        mIndex = _index;

        if (_state == "Hero")
        {
            // An empty stored language falls back to "kr", which selects the Type_kr column of the
            // hero table below.
            string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if (language == string.Empty)
                language = "kr";

            Dictionary<string, string> DescDataTable = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mHeroInfo["Key"]);

            mCloseObj.SetActive(false);
            mOpenObj.SetActive(true);
            mHeroObj.SetActive(true);
            mHeroSprite.spriteName = DescDataTable["Icon"];

            // The cap shown is the table MaxLevel plus the owned count of the class's
            // max-level-plus item. For example, MaxLevel 30 with 5 such items gives "Lv. 12/35"
            // for a level 12 hero.
            int _maxLevel = int.Parse(DescDataTable["MaxLevel"]);            
            int _classUp = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + DescDataTable["Class"] + "_MaxLevelPlus"));
            _maxLevel += _classUp;

            mLevelLabel.text = "Lv. " + mHeroInfo["Level"] + "/" + _maxLevel.ToString();

            mTypeSprite.spriteName = "Ui_WeaponType_" + DescDataTable["AttackType"] + "2";
            mTypeLabel.text = DescDataTable["Type_" + language];

            mClassLabel.text = ConverterClass(DescDataTable["Class"]);
            mStrongLabel.text = "+" + mHeroInfo["HeroUpGradeCount"];

            // Dispatch state Y means a mission is running, and End means it has finished and waits
            // to be collected. Any other value, or no key at all, means the hero is idle and the
            // button offers a new dispatch.
            if (mHeroInfo.ContainsKey("DispatchState"))
            {
                if (mHeroInfo["DispatchState"] == "Y")
                {
                    mDispatchObj.SetActive(true);
                    mDispatchButton.normalSprite = "Ui_Button_Popup_01";
                    mDispatchLabel.text =  LO.UILabelString("Text_1_426");

                    // Starts or resumes the countdown; the IsInvoking check inside keeps repeated
                    // refreshes from stacking timers.
                    DispatchTimeSetting();
                }
                else if (mHeroInfo["DispatchState"] == "End")
                {
                    mDispatchObj.SetActive(true);
                    mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                    mDispatchLabel.text = LO.UILabelString("Text_1_428");

                    mDispatchTimeLabel.text = "00:00:00";
                }
                else
                {
                    mDispatchObj.SetActive(false);
                    mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                    mDispatchLabel.text = LO.UILabelString("Text_1_427");
                }
            }
            else
            {
                mDispatchObj.SetActive(false);
                mDispatchButton.normalSprite = "Ui_Button_Popup_02";
                mDispatchLabel.text = LO.UILabelString("Text_1_427");
            }            
        }
        else if (_state == "Open")
        {
            mDispatchObj.SetActive(false);
            mCloseObj.SetActive(false);
            mOpenObj.SetActive(true);
            // An open empty slot hides the hero details and shows the placeholder icon.
            mHeroObj.SetActive(false);
            mHeroSprite.spriteName = "Icon_Chara_None";
        }
        else if (_state == "Close")
        {
            mDispatchObj.SetActive(false);
            mCloseObj.SetActive(true);
            mOpenObj.SetActive(false);

            // HousePopupCount holds the number of owned slots, stored as "Count_N", and falls back
            // to 3 when empty. The next slot's price alternates by parity, and this formula must
            // match the one in ButtonActionSlotOpen and Listener.
            string yearMaxCount = csPlayerSecure.GetInstance().GetString("HousePopupCount");
            yearMaxCount = yearMaxCount.Replace("Count_", string.Empty);
            if (yearMaxCount == string.Empty)
                yearMaxCount = "3";

            int _yearMaxCount = int.Parse(yearMaxCount);
            int _priceCount = 0;

            // Odd counts cost gems: 20 + 10 × (N/2 − 1) with integer division, so N=3 costs 20 and
            // N=5 costs 30.
            float mod = _yearMaxCount % 2;
            if (mod > 0)
            {
                int count = _yearMaxCount / 2;
                count -= 1;
                _priceCount = 20 + (count * 10);

                mPriceType.spriteName = "Ui_Icon_Dia";
                mPriceLabel.text = _priceCount.ToString();
            }
            else
            {
                // Even counts cost badges: 2000 + 1000 × (N/2 − 2), so N=4 costs 2000 and N=6
                // costs 3000.
                int count = _yearMaxCount / 2;
                count -= 2;
                _priceCount = 2000 + (count * 1000);

                mPriceType.spriteName = "Ui_Icon_Badge";
                mPriceLabel.text = _priceCount.ToString();
            }
        }
    }

    /// <summary>
    /// Tapping the hero depends on its dispatch state. While it is dispatched, a popup asks whether
    /// to recall it, and the answer comes back to Listener as DispatchOutYes or DispatchOutNo. When
    /// the mission has ended, the tap collects the reward instead of moving the hero. Otherwise the
    /// hero moves straight to the team.
    /// </summary>
    public void ButtonActionMoveToSlot()
    {
        if (mHeroInfo.ContainsKey("DispatchState"))
        {
            if (mHeroInfo["DispatchState"] == "Y")
            {
                GameObject _object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                // The popup is parented under the main controller's center anchor and scaled back
                // to 1 so that it shows at normal size there.
                _object.transform.parent = mController.mMainController.mAnchor_Center;
                _object.transform.position = Vector3.zero;
                _object.transform.localScale = new Vector3(1, 1, 1);
                _object.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_425"), "DispatchOutYes", "DispatchOutNo");

                // The popup is recorded in the first empty one of the three popup base fields; if
                // all three are taken, it is not recorded.
                if (mController.mMainController.mPopupController.mPopupBase_1 == null)
                    mController.mMainController.mPopupController.mPopupBase_1 = _object.GetComponent<csSlotBuyPopup>();
                else if (mController.mMainController.mPopupController.mPopupBase_2 == null)
                    mController.mMainController.mPopupController.mPopupBase_2 = _object.GetComponent<csSlotBuyPopup>();
                else if (mController.mMainController.mPopupController.mPopupBase_3 == null)
                    mController.mMainController.mPopupController.mPopupBase_3 = _object.GetComponent<csSlotBuyPopup>();
            }
            else if (mHeroInfo["DispatchState"] == "End")
            {
                if (CheckNetwork())
                {
                    // Collecting marks the hero idle, saves the slot and frees one dispatch place
                    // by lowering DispatchCount. The count is clamped at 0, so an empty or zero
                    // counter stays 0.
                    mHeroInfo["DispatchState"] = "N";
                    csPlayerInfoManager.GetInstance().SetHousePopupInfo(mIndex, mHeroInfo, true);

                    string DispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
                    DispatchCount = DispatchCount.Replace("Count_", string.Empty);
                    if (DispatchCount == string.Empty)
                        DispatchCount = "0";

                    int _dispatchCount = int.Parse(DispatchCount);
                    _dispatchCount--;
                    if (_dispatchCount < 0)
                        _dispatchCount = 0;

                    csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_" + _dispatchCount.ToString());

                    // The result popup key joins the hero's Class and DispatchSelectTime with an
                    // underscore.
                    string _class = mHeroInfo["Class"];
                    _class = _class + "_" + mHeroInfo["DispatchSelectTime"];

                    mController.DispatchResultPopup(_class);
                    mController.RefreshList();
                }
                else
                {
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3);
                }
            }
            else
            {
                SlotToMove();
            }
        }
        else
        {
            SlotToMove();
        }
    }

    /// <summary>
    /// Moves the stored hero into the active team by building a fresh team record from mHeroInfo
    /// and the hero table, then removing the hero from storage. It only proceeds when the flag
    /// stored under OpenHeroButtonSlot_ plus the current hero count is "Y"; otherwise it shows a
    /// message. mHeroInfo must hold Key, Level, HeroUpGradeCount, DieTimeAddCount and HeroCount, or
    /// the lookups throw.
    /// </summary>
    void SlotToMove()
    {
        string speedUpState = csPlayerSecure.GetInstance().GetString("SpeedUpState");

        if (TeamSlotOpen())
        {
            string heroKey = mHeroInfo["Key"];
            Dictionary<string, string> DescDataTable = csPlayerInfoManager.GetInstance().GetXmlData("Hero", heroKey);

            // The new record starts ready for battle with its death timers cleared, both in the
            // record and in the secure DieTimeIng_ entry. Dispatch fields are not carried over, so
            // a moved hero arrives idle.
            Dictionary<string, string> _createInfo = new Dictionary<string, string>();
            _createInfo.Add("Key", heroKey);
            _createInfo.Add("Level", mHeroInfo["Level"]);         
            _createInfo.Add("BattleState", "Ready");
            _createInfo.Add("CurrentDieTimeIng", "0");
            csPlayerSecure.GetInstance().SetString("DieTimeIng_" + heroKey, "Time_" + "0");
            _createInfo.Add("DieServerTime", "0");
            _createInfo.Add("AttackType", DescDataTable["AttackType"]);
            _createInfo.Add("AttackCount", DescDataTable["AttackCount"]);

            if (mHeroInfo.ContainsKey("HeroLockState"))
                _createInfo.Add("HeroLockState", mHeroInfo["HeroLockState"]);
            else
                _createInfo.Add("HeroLockState", "UnLock");

            // When StatusCount exists, StatusHp, StatusGold, StatusAtk and StatusCri must also
            // exist, or the lookups throw.
            if (mHeroInfo.ContainsKey("StatusCount"))
            {
                _createInfo.Add("StatusCount", mHeroInfo["StatusCount"]);
                _createInfo.Add("StatusHp", mHeroInfo["StatusHp"]);
                _createInfo.Add("StatusGold", mHeroInfo["StatusGold"]);
                _createInfo.Add("StatusAtk", mHeroInfo["StatusAtk"]);
                _createInfo.Add("StatusCri", mHeroInfo["StatusCri"]);
            }

            if (mHeroInfo.ContainsKey("SkillKey_3"))
                _createInfo.Add("SkillKey_3", mHeroInfo["SkillKey_3"]);


            // The attack type picks the animation trigger and the base prefab. Short and Sturn use
            // Attack and Spear uses Degger, all on the base prefab. Gold has its own prefab. Long,
            // Magic and Bullet share the arrow prefab, each with its own trigger.
            if (DescDataTable["AttackType"] == "Short" || DescDataTable["AttackType"] == "Sturn" || DescDataTable["AttackType"] == "Spear")
            {
                if (DescDataTable["AttackType"] == "Short" || DescDataTable["AttackType"] == "Sturn")
                    _createInfo.Add("AttackTriger", "Attack");
                else if (DescDataTable["AttackType"] == "Spear")
                    _createInfo.Add("AttackTriger", "Degger");

                _createInfo.Add("HeroObjName", "char/Character_Base");
            }
            else if (DescDataTable["AttackType"] == "Gold")
            {
                _createInfo.Add("AttackTriger", "Attack");
                _createInfo.Add("HeroObjName", "char/CharacterGold_Base");
            }
            else
            {
                if (DescDataTable["AttackType"] == "Long")
                    _createInfo.Add("AttackTriger", "Arrow");
                else if (DescDataTable["AttackType"] == "Magic")
                    _createInfo.Add("AttackTriger", "Magic");
                else if (DescDataTable["AttackType"] == "Bullet")
                    _createInfo.Add("AttackTriger", "Bullet");

                _createInfo.Add("HeroObjName", "char/CharacterArrow_Base");
            }

            // The level bonus factor is (Level − 1) × 0.1, so level 1 adds nothing and level 5
            // gives 0.4. MultiplicationInfo then yields MaxHp + ceil(MaxHp × 0.4), so 100 becomes
            // 140.
            float _add = float.Parse(mHeroInfo["Level"]);
            _add--;
            _add = _add * 0.1f;

            int _att = int.Parse(DescDataTable["Att"]);
            int _maxHp = int.Parse(DescDataTable["MaxHp"]);

            if (_add != 0)
                _maxHp = MultiplicationInfo(_maxHp, _add);

            int _maxHpDontKnow = int.Parse(DescDataTable["MaxHp"]);

            // Upgrades add a share of the hero's HP at its full level cap. With MaxHp 100,
            // MaxLevel 11, no class items and 2 upgrades, the capped HP is 100 + ceil(100 × 1.0) =
            // 200 and the bonus is ceil(200 × 0.2) = 40. A level 5 hero then ends at 140 + 40 =
            // 180.
            int _upGradeCount = int.Parse(mHeroInfo["HeroUpGradeCount"]);
            if (_upGradeCount > 0)
            {
                float _upGrade = _upGradeCount * 0.1f;
                int _classUp = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_" + DescDataTable["Class"] + "_MaxLevelPlus"));
                float _maxLevel = float.Parse(DescDataTable["MaxLevel"]);
                _maxLevel += _classUp;
                _maxLevel--;
                _maxLevel = _maxLevel * 0.1f;

                int _maxHpKnow = int.Parse(DescDataTable["MaxHp"]);
                _maxHpKnow = MultiplicationInfo(_maxHpKnow, _maxLevel);
                _maxHpDontKnow = UpGradeValue(_maxHpKnow, _upGrade);

                _maxHp += _maxHpDontKnow;
            }

            // The hero enters the team at full health, stored as "Hp_" plus the computed value.
            csPlayerSecure.GetInstance().SetString("CurrentHp_" + heroKey, "Hp_" + _maxHp.ToString());

            _createInfo.Add("DieTimeAddCount", mHeroInfo["DieTimeAddCount"]);
            _createInfo.Add("CurrentDieTime", DescDataTable["DieTime"]);
            _createInfo.Add("HeroCount", mHeroInfo["HeroCount"]);
            _createInfo.Add("HeroUpGradeCount", mHeroInfo["HeroUpGradeCount"]);
            _createInfo.Add("Class", DescDataTable["Class"]);

            // The team record is added before SellHousePopup clears this storage index, and all
            // reads from mHeroInfo happen before both calls.
            csPlayerInfoManager.GetInstance().AddHeroInfoDic(_createInfo, false);

            csPlayerInfoManager.GetInstance().SellHousePopup(mIndex);

            mController.RefreshList();
        }
        else
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3);
    }

    /// <summary>
    /// The team takes one more hero only while the slot after its last hero is open.
    /// </summary>
    bool TeamSlotOpen()
    {
        int heroCount = csPlayerInfoManager.GetInstance().GetHeroCount();
        return csPlayerSecure.GetInstance().GetString("OpenHeroButtonSlot_" + heroCount.ToString()) == "Y";
    }

    /// <summary>
    /// Checks that the player can afford the next slot before asking for confirmation; the answer
    /// comes back to Listener as SlotOpenYes, which charges the price. The price rule is the same
    /// as in RefreshSlot. Gem or Honor selects the currency item, "CurrentGem" or "CurrentHonor".
    /// </summary>
    public void ButtonActionSlotOpen()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            string yearMaxCount = csPlayerSecure.GetInstance().GetString("HousePopupCount");
            yearMaxCount = yearMaxCount.Replace("Count_", string.Empty);
            if (yearMaxCount == string.Empty)
                yearMaxCount = "3";

            int _yearMaxCount = int.Parse(yearMaxCount);
            int _priceCount = 0;
            string isoCode = string.Empty;

            float mod = _yearMaxCount % 2;
            if (mod > 0)
            {
                int count = _yearMaxCount / 2;
                count -= 1;
                _priceCount = 20 + (count * 10);
                isoCode = "Gem";
            }
            else
            {
                int count = _yearMaxCount / 2;
                count -= 2;
                _priceCount = 2000 + (count * 1000);
                isoCode = "Honor";
            }

            // The balance is the owned count of the currency item. The popup opens only when the
            // balance covers the price; otherwise a currency-specific message is shown.
            int _havePrice = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Current" + isoCode));


            if (_havePrice >= _priceCount)
            {
                GameObject _object = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
                _object.transform.parent = mController.mMainController.mAnchor_Center;
                _object.transform.position = Vector3.zero;
                _object.transform.localScale = new Vector3(1, 1, 1);
                _object.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_372"), "SlotOpenYes", "SlotOpenNo");

                if (mController.mMainController.mPopupController.mPopupBase_1 == null)
                    mController.mMainController.mPopupController.mPopupBase_1 = _object.GetComponent<csSlotBuyPopup>();
                else if (mController.mMainController.mPopupController.mPopupBase_2 == null)
                    mController.mMainController.mPopupController.mPopupBase_2 = _object.GetComponent<csSlotBuyPopup>();
                else if (mController.mMainController.mPopupController.mPopupBase_3 == null)
                    mController.mMainController.mPopupController.mPopupBase_3 = _object.GetComponent<csSlotBuyPopup>();
            }
            else
            {
                if (isoCode == "Honor" )
                {
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_128"), 3);
                }
                else
                {
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3);
                }
            }

            // The list redraws whether or not the popup opened, but only when the network check
            // passed.
            mController.RefreshList();
        }


    }

    /// <summary>
    /// Receives popup answers by tag. SlotOpenYes recomputes the price from the same stored count
    /// that ButtonActionSlotOpen used, so the charge matches the amount that was checked, and then
    /// raises the count. DispatchOutYes ends a running dispatch early and moves the hero. Other
    /// tags, such as the No answers, do nothing.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "SlotOpenYes")
        {
            if (csTimerCheckedUtill.GetInstance().CheckNetwork())
            {

                string yearMaxCount = csPlayerSecure.GetInstance().GetString("HousePopupCount");
                yearMaxCount = yearMaxCount.Replace("Count_", string.Empty);
                if (yearMaxCount == string.Empty)
                    yearMaxCount = "3";

                int _yearMaxCount = int.Parse(yearMaxCount);
                int _priceCount = 0;
                string isoCode = string.Empty;

                float mod = _yearMaxCount % 2;
                if (mod > 0)
                {
                    int count = _yearMaxCount / 2;
                    count -= 1;
                    _priceCount = 20 + (count * 10);
                    isoCode = "Gem";
                }
                else
                {
                    int count = _yearMaxCount / 2;
                    count -= 2;
                    _priceCount = 2000 + (count * 1000);
                    isoCode = "Honor";
                }

                // Raising the count after the price is computed makes the next purchase switch
                // currency. For example, buying at count 3 for 20 gems makes the next offer 2000
                // badges at count 4. HousePopupCount and HousePopupMaxCount both get the new
                // value.
                _yearMaxCount++;

                csPlayerSecure.GetInstance().SetString("HousePopupCount", "Count_" + _yearMaxCount.ToString());
                csPlayerSecure.GetInstance().SetString("HousePopupMaxCount", "Count_" + _yearMaxCount.ToString());

                csCashItemInfoManager.GetInstance().SubItemCount("Current" + isoCode, _priceCount.ToString());

                mController.RefreshList();
            }
        }
        else if (_tag == "DispatchOutYes")
        {
            if (!TeamSlotOpen())
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_133"), 3);
                return;
            }

            // A recall frees a dispatch place the same way collecting does, clamped at 0.
            string DispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
            DispatchCount = DispatchCount.Replace("Count_", string.Empty);
            if (DispatchCount == string.Empty)
                DispatchCount = "0";

            int _dispatchCount = int.Parse(DispatchCount);
            _dispatchCount--;
            if (_dispatchCount < 0)
                _dispatchCount = 0;

            csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_" + _dispatchCount.ToString());

            // The countdown is cancelled before the hero leaves; otherwise the pending one-second
            // tick would keep advancing and rescheduling on this slot.
            if (IsInvoking("RefreshDispatchTime"))
                CancelInvoke("RefreshDispatchTime");

            SlotToMove();
            mController.RefreshList();
        }
    }

    /// <summary>
    /// Prefixes the class letter with an NGUI color tag so that the label is tinted per class.
    /// Unknown classes are returned unchanged and uncolored.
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
    /// Returns only the bonus, ceil(value × factor); for example, 200 with 0.2 gives 40.
    /// </summary>
    private int UpGradeValue(int _value, float _add)
    {
        float _calUpGrade = _value * _add;
        _calUpGrade = Mathf.Ceil(_calUpGrade);
        _value = (int)_calUpGrade;

        return _value;
    }

    /// <summary>
    /// Returns the value plus its rounded-up share, value + ceil(value × factor); for example, 100
    /// with 0.4 gives 140. Because of the rounding up, any positive share adds at least 1.
    /// </summary>
    private int MultiplicationInfo(int _value, float _add)
    {
        float _calLevel = _value * _add;
        _calLevel = Mathf.Ceil(_calLevel);
        _value += (int)_calLevel;

        return _value;
    }

    //-----------------------------------------------------------------------
    // 버튼
    //-----------------------------------------------------------------------
    public void ButtonActionDispatch()
    {
        // Handles the dispatch button. An idle hero may start a mission if the active dispatch
        // count is below a cap set by YearSalary. An ended mission is collected, and a running one
        // only shows a message.
        string state = string.Empty;
        if (mHeroInfo.ContainsKey("DispatchState"))
            state = mHeroInfo["DispatchState"];

        if (state == string.Empty || state == "N")
        {
            int _maxDispatchCount = 0; // 파견 최대 수    

            // The cap is set by salary tier: from 1,000,000 up to 100,000,000 allows 3, up to
            // 500,000,000 allows 6, and up to 1,200,000,000 allows 9. From 1,200,000,000 it
            // allows 10, and below 1,000,000 none.
            int _yearSalary = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("YearSalary"));
            if (_yearSalary >= 1000000 && _yearSalary < 100000000)
                _maxDispatchCount = 3;
            else if (_yearSalary >= 100000000 && _yearSalary < 500000000)
                _maxDispatchCount = 6;
            else if (_yearSalary >= 500000000 && _yearSalary < 1200000000)
                _maxDispatchCount = 9;
            else if (_yearSalary >= 1200000000)
                _maxDispatchCount = 10;

            if (_maxDispatchCount > 0)
            {
                string DispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
                DispatchCount = DispatchCount.Replace("Count_", string.Empty);
                if (DispatchCount == string.Empty)
                    DispatchCount = "0";

                // A place is free only while the stored count is strictly below the cap, so 3 of 3
                // is refused with a message.
                int _dispatchCount = int.Parse(DispatchCount);

                if (_dispatchCount < _maxDispatchCount)
                    mController.ShowDispatchPopup(mIndex);
                else
                    mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_431"), 3);
            }
            else
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_432"), 3);
            }
        }
        else if (state == "End")
        {
            if (CheckNetwork())
            {
                // Collects the same way as ButtonActionMoveToSlot, except that the save call omits
                // the extra true argument, the list refreshes before the result popup, and any
                // pending countdown tick is cancelled afterwards.
                mHeroInfo["DispatchState"] = "N";
                csPlayerInfoManager.GetInstance().SetHousePopupInfo(mIndex, mHeroInfo);

                string DispatchCount = csPlayerSecure.GetInstance().GetString("DispatchCount");
                DispatchCount = DispatchCount.Replace("Count_", string.Empty);
                if (DispatchCount == string.Empty)
                    DispatchCount = "0";

                int _dispatchCount = int.Parse(DispatchCount);
                _dispatchCount--;
                if (_dispatchCount < 0)
                    _dispatchCount = 0;

                csPlayerSecure.GetInstance().SetString("DispatchCount", "Count_" + _dispatchCount.ToString());

                mController.RefreshList();

                string _class = mHeroInfo["Class"];
                _class = _class + "_" + mHeroInfo["DispatchSelectTime"];

                mController.DispatchResultPopup(_class);

                if (IsInvoking("RefreshDispatchTime"))
                    CancelInvoke("RefreshDispatchTime");
            }
            else
            {
                mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3);
            }
        }
        else if (state == "Y")
        {
            mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_433"), 3);
        }
    }

    //-----------------------------------------------------------------------
    // 공통
    //-----------------------------------------------------------------------

    private void DispatchTimeSetting()
    {
        // A DispatchStartTime above zero means the elapsed time is rebuilt from the server clock;
        // for example, start 1000 and server time 1600 gives 600. Otherwise the stored
        // DispatchIngTime is used. A negative difference is taken as its absolute value.
        int _dispatchStTime = int.Parse(mHeroInfo["DispatchStartTime"]);
        int _serverTime = csTimerCheckedUtill.GetInstance().GetTime();

        mIngTime = int.Parse(mHeroInfo["DispatchIngTime"]);

        if (_dispatchStTime > 0)
        {
            mIngTime = _serverTime - _dispatchStTime;
            if (mIngTime < 0)
                mIngTime *= -1;
        }

        // The label is drawn at once, and then one tick is scheduled a second later.
        DispatchTimeLabel();

        if (!IsInvoking("RefreshDispatchTime"))
            Invoke("RefreshDispatchTime", 1);
    }

    /// <summary>
    /// Runs one countdown tick. It adds a second to mIngTime and writes the value back into the
    /// record. It then either finishes the mission or schedules the next tick, so the chain stops
    /// by itself at the end.
    /// </summary>
    private void RefreshDispatchTime()
    {
        mIngTime++;
        mHeroInfo["DispatchIngTime"] = mIngTime.ToString();

        // DispatchEndTime is compared against elapsed seconds, so it acts as the mission length
        // rather than as a clock time.
        int _dispatchEndTime = int.Parse(mHeroInfo["DispatchEndTime"]);

        if (_dispatchEndTime <= mIngTime)
        {
            // On completion the End state is saved and the list redraws; no further tick is
            // scheduled.
            mHeroInfo["DispatchState"] = "End";
            csPlayerInfoManager.GetInstance().SetHousePopupInfo(mIndex, mHeroInfo);
            mController.RefreshList();
        }
        else
        {
            if (!IsInvoking("RefreshDispatchTime"))
                Invoke("RefreshDispatchTime", 1);
        }

        DispatchTimeLabel();
    }

    /// <summary>
    /// Shows the remaining time, end minus elapsed, as hours, minutes and seconds. For example,
    /// 3725 remaining gives 1 hour, 2 minutes and 5 seconds, shown as "01:02:05", and 59 gives
    /// "00:00:59".
    /// </summary>
    private void DispatchTimeLabel()
    {
        int _pos = int.Parse(mHeroInfo["DispatchEndTime"]) - mIngTime;

        if (_pos >= 3600)
        {
            int _hour = _pos / 3600;
            _pos = _pos - (3600 * _hour);

            // 분
            int _minute = _pos / 60;
            // 초
            int _second = _pos % 60;

            // The length checks below pad single-digit minutes and seconds, so 5 becomes "05".
            string _curMin = string.Format("{0:D2}", _minute.ToString());
            string _curSec = string.Format("{0:D2}", _second.ToString());

            if (_curMin.Length == 1) _curMin = "0" + _curMin;
            if (_curSec.Length == 1) _curSec = "0" + _curSec;

            mDispatchTimeLabel.text = "0" + _hour.ToString() + ":" + _curMin + ":" + _curSec;
        }
        else
        {
            // An overrun counts as zero, so the label stops at 00:00:00.
            if (_pos < 0)
                _pos = 0;

            // 분
            int _minute = _pos / 60;
            // 초
            int _second = _pos % 60;

            string _curMin = string.Format("{0:D2}", _minute.ToString());
            string _curSec = string.Format("{0:D2}", _second.ToString());

            if (_curMin.Length == 1) _curMin = "0" + _curMin;
            if (_curSec.Length == 1) _curSec = "0" + _curSec;

            mDispatchTimeLabel.text = "00" + ":" + _curMin + ":" + _curSec;
        }
    }

    /// <summary>
    /// Reports network reachability from Unity: true on carrier data or a local network, false when
    /// not reachable.
    /// </summary>
    bool CheckNetwork()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
            default:
                return false;
        }
    }
}
