/*
 * Drives the dungeon selection popup. It shows the wanted-hero and dragon entries, opens the
 * wanted, dragon, PvP and rank panels, and runs a ticket counter that refills over time. Ticket
 * state is stored in csPlayerSecure as prefixed strings ("Count_n", "Time_n"), and TicketSetting,
 * TicketCountAdd, TicketTimeSetting and TimeRefresh all share it. On enable, TicketMaxSetting
 * works out the cap first, then TicketSetting decides whether a refill timer runs.
 * TicketTimeSetting turns elapsed server time into whole tickets and hands the remainder to a
 * one-second Invoke loop in TimeRefresh, while buying a ticket goes through a confirm popup that
 * calls back into Listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class csDungeonPopupController : csPopupBase
{
    public csWantedEnterController mWantedController;
    public GameObject mSelectBaseObj;
    public GameObject mDragonBaseObj;
    public UILabel mTimeLabel;
    public UILabel mCountLabel;
    public GameObject mWantedClearObj;
    public UILabel mWantedTypeLabel;
    public UISprite mWantedSprite;
    public UISprite mDragonSprite;
    public GameObject mPvpBaseObj;
    public UILabel mGemLabel;

    /// <summary>
    /// Seconds elapsed in the current refill cycle; TimeRefresh counts it up and TicketTimeSetting
    /// rebuilds it from server time.
    /// </summary>
    int mIngTime;
    /// <summary>
    /// Length of one refill cycle, and each full cycle grants one ticket; TimeLabelSetting shows
    /// what is left of it as hh:mm:ss.
    /// </summary>
    int mEndTime = 7200;

    /// <summary>
    /// String copy of mTicketMax kept in step by TicketMaxSetting; TicketSetting parses it back to
    /// compare with the stored count.
    /// </summary>
    string mStrTicketMax = "3";
    int mTicketMax = 3;

    /// <summary>
    /// Hero row key read from csPlayerSecure on enable; WantedSetting uses it to look up the icon
    /// and type label.
    /// </summary>
    string mWantedKey = string.Empty;

    /// <summary>
    /// Shows the current gem count, then asks the main controller, when one is set, to refresh its
    /// own currency display.
    /// </summary>
    public void RefreshCharge()
    {
        mGemLabel.text = csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem");

        if(mMainController != null)
        {
            mMainController.RefreshCharge();
        }
    }

    /// <summary>
    /// Runs on every activation, so TicketMaxSetting recomputes mTicketMax from the base cap each
    /// time the popup is re-enabled without being recreated.
    /// </summary>
    public void OnEnable()
    {
        string key = csPlayerSecure.GetInstance().GetString("DragonDungeonType");
        // The sprite name is built from the stored dungeon type, e.g. a stored type "2" selects
        // "Ui_Dragon_2".
        mDragonSprite.spriteName = "Ui_Dragon_" + key;

        mWantedKey = csPlayerSecure.GetInstance().GetString("WantedKey");
        WantedSetting();

        // Must come before any other ticket work, because it resets mTicketMax and then calls
        // TicketSetting, which starts or clears the refill timer against that cap.
        TicketMaxSetting();

        RefreshCharge();
    }

    void WantedSetting()
    {
        // Row from the "Hero" table for the stored key; its "Icon" column supplies the portrait
        // sprite.
        Dictionary<string, string> info =  csPlayerInfoManager.GetInstance().GetXmlData("Hero", mWantedKey);
        mWantedSprite.spriteName = info["Icon"];

        // Only the five keys below get a type label; any other key leaves the label empty.
        string type = string.Empty;
        if (mWantedKey == "Hero_78")
        {
            type = LO.UILabelString("Text_1_559");
        }
        else if (mWantedKey == "Hero_81")
        {
            type = LO.UILabelString("Text_1_557");
        }
        else if (mWantedKey == "Hero_80")
        {
            type = LO.UILabelString("Text_1_560");
        }
        else if (mWantedKey == "Hero_77")
        {
            type = LO.UILabelString("Text_1_561");
        }
        else if (mWantedKey == "Hero_79")
        {
            type = LO.UILabelString("Text_1_558");
        }

        mWantedTypeLabel.text = type;
    }

    public void ButtonActionWantedEnter()
    {
        // Handed over before SetActive(true) so the reference is already in place when the
        // object's activation callbacks run.
        mWantedController.mMainController = mMainController;
        mWantedController.gameObject.SetActive(true);
        mSelectBaseObj.SetActive(false);
    }

    public void ButtonActionDragonEnter()
    {
        mDragonBaseObj.SetActive(true);
        mSelectBaseObj.SetActive(false);
    }

    public void ButtonActionPvpEnter()
    {
        // Entry happens only when this stored flag is not "Y" and a cloud unique key exists;
        // otherwise the button does nothing and shows no message.
        string mSelectGameMode = csPlayerSecure.GetInstance().GetString("EVENT_PVPENTER");

        if (mSelectGameMode != "Y")
        {
            string mUserUniqueKey = csStringUtill.GetUniqueKeyCloud();

            if (mUserUniqueKey != string.Empty)
            {
                mPvpBaseObj.GetComponent<csPvpEnterController>().mMainController = mMainController;
                mPvpBaseObj.SetActive(true);
                mSelectBaseObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Callback from the confirm popup opened by ButtonActionChargeTicket; only the
    /// "TicketChargeYes" tag acts, and only while csTimerCheckedUtill reports a network.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "TicketChargeYes")
        {
            if (csTimerCheckedUtill.GetInstance().CheckNetwork())
            {
                // The running timer is stopped and both stored times are zeroed, so the ticket
                // added below starts a fresh cycle instead of continuing the old one.
                if (IsInvoking("TimeRefresh"))
                {
                    CancelInvoke("TimeRefresh");
                }

                csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
                csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_0");

                // Deducts the same 30 gems that ButtonActionChargeTicket checked for before
                // opening the popup.
                csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "30");
                RefreshCharge();

                // Adds one ticket, clamped to mTicketMax; if the count is still under the cap,
                // this restarts timing from zero through TicketTimeSetting.
                TicketCountAdd();

                mMainController.RefreshCharge();
            }
        }
    }

    /// <summary>
    /// Opens a purchase confirmation only when there is a network, at least 30 gems and fewer
    /// tickets than the cap; each failing check shows its own system message instead.
    /// </summary>
    public void ButtonActionChargeTicket()
    {
        if (csTimerCheckedUtill.GetInstance().CheckNetwork())
        {
            csBGMManager.PlayEffect("Sound_0_01_button1");

            int dia = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
            int need = 30;

            if (dia >= need)
            {
                string countString = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
                countString = countString.Replace("Count_", string.Empty);
                int count = int.Parse(countString);

                if (count < mTicketMax)
                {
                    // The confirm popup reports back to Listener with "TicketChargeYes" or
                    // "TicketChargeNo".
                    GameObject noticePrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel");
                    noticePrefab.transform.parent = mMainController.mAnchor_Center;

                    noticePrefab.transform.position = Vector3.zero;
                    noticePrefab.transform.localScale = new Vector3(1f, 1f, 1f);

                    noticePrefab.GetComponent<csSlotBuyPopup>().SettingListener(this, LO.UILabelString("Text_1_360"), "TicketChargeYes", "TicketChargeNo");

                    // Registered in the first empty one of the popup controller's three slots;
                    // when all three are taken, the popup is shown but not registered.
                    if(mMainController.mPopupController.mPopupBase_1 == null)
                    {
                        mMainController.mPopupController.mPopupBase_1 = noticePrefab.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_2 == null)
                    {
                        mMainController.mPopupController.mPopupBase_2 = noticePrefab.GetComponent<csSlotBuyPopup>();
                    }
                    else if (mMainController.mPopupController.mPopupBase_3 == null)
                    {
                        mMainController.mPopupController.mPopupBase_3 = noticePrefab.GetComponent<csSlotBuyPopup>();
                    }
                }
                else
                {
                    mMainController.ShowSysMessage(LO.UILabelString("Text_1_568"), 3.0f);
                }
            }
            else
            {
                mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3.0f);
            }
        }
    }

    /// <summary>
    /// The cap is 3, plus a bonus when item "Item_2_06" has a level other than "0": bonus = Value +
    /// (level - Value_Add). With Value 1, Value_Add 1 and level 3, the bonus is 3 and the cap is 6.
    /// </summary>
    void TicketMaxSetting()
    {
        string slevel = csCashItemInfoManager.GetInstance().GetItemCount("Item_2_06_Level");

        // Reset to the base on each call, so re-enabling the popup does not stack the bonus.
        mTicketMax = 3;
        mStrTicketMax = "3";

        if(slevel != "0")
        {
            int itemMax = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_06", "Value"));
            int level = int.Parse(slevel);
            int add = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_06", "Value_Add"));

            itemMax = itemMax + (level - add);

            mTicketMax = mTicketMax + itemMax;

            mStrTicketMax = mTicketMax.ToString();
        }

        TicketSetting();
    }

    /// <summary>
    /// Zeroes both stored cycle times; TicketTimeSetting treats a start of "0" as no cycle
    /// recorded.
    /// </summary>
    void TicketTimeReset()
    {
        csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
        csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_0");
    }

    /// <summary>
    /// Reads the stored count, creating it as "Count_3" when missing. Below the cap it runs the
    /// refill timer; at the cap it shows 00:00:00 and clears the cycle.
    /// </summary>
    public void TicketSetting()
    {
        string countString = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
        countString = countString.Replace("Count_", string.Empty);
        if(countString == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_3");
            countString = "3";
        }

        int count = int.Parse(countString);
        int max = int.Parse(mStrTicketMax);

        if(count < max)
        {
            TicketTimeSetting();
        }
        else
        {
            mTimeLabel.text = "00:00:00";
            TicketTimeReset();
        }

        mCountLabel.text = countString + "/" + mTicketMax;
    }

    /// <summary>
    /// Adds _count tickets, clamps at mTicketMax, stores the result, and then either continues
    /// timing or clears the cycle. TicketTimeSetting passes counts above 1 when several cycles have
    /// passed.
    /// </summary>
    void TicketCountAdd(int _count = 1)
    {
        string countString = csPlayerSecure.GetInstance().GetString("DungeonTicketCount");
        countString = countString.Replace("Count_", string.Empty);
        if (countString == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_3");
            countString = "3";
        }

        int count = int.Parse(countString);

        count = count + _count;

        // Example: count 5, _count 3 and cap 6 give 8, which is stored as 6, and the timer is
        // cleared.
        if (count > mTicketMax)
        {
            count = mTicketMax;
        }

        csPlayerSecure.GetInstance().SetString("DungeonTicketCount", "Count_" + count);

        // Calls TicketTimeSetting again, so a leftover elapsed time stored by the caller becomes
        // the start of the next cycle.
        if (count < mTicketMax)
        {
            TicketTimeSetting();
        }
        else
        {
            mTimeLabel.text = "00:00:00";
            TicketTimeReset();
        }

        mCountLabel.text = count.ToString() + "/" + mTicketMax;
    }

    /// <summary>
    /// Works out how far into the current cycle the player is. It prefers server time (currentTime)
    /// over the locally saved elapsed seconds when both exist, then either pays out finished cycles
    /// or starts the one-second loop.
    /// </summary>
    void TicketTimeSetting()
    {
        string ingTime = csPlayerSecure.GetInstance().GetString("DungeonTicketIngTime");
        ingTime = ingTime.Replace("Time_", string.Empty);

        string startTime = csPlayerSecure.GetInstance().GetString("DungeonTicketStartServerTime");
        startTime = startTime.Replace("Time_", string.Empty);

        // A value of zero or less is treated as no server time; the stored start is then left
        // alone and only the saved elapsed seconds are used.
        int currentTime = csTimerCheckedUtill.GetInstance().GetTime();

        if(ingTime != string.Empty)
        {
            mIngTime = int.Parse(ingTime);
        }
        else
        {
            mIngTime = 0;
        }

        if(mIngTime < 0)
        {
            mIngTime = 0;
            csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
        }

        int ticketAddCount = 1;

        // With no cycle start recorded, one is stored by backdating the current time by the saved
        // elapsed seconds. For example, current 100000 with 1000 saved stores start 99000, so
        // earlier progress is kept.
        if (startTime == string.Empty || startTime == "0")
        {
            if (currentTime > 0)
            {
                int steTime = currentTime;

                if (mIngTime != 0 && mIngTime < mEndTime)
                {
                    steTime = steTime - mIngTime;
                }

                csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_" + steTime.ToString());
            }
        }
        else if (currentTime > 0)
        {
            int start = int.Parse(startTime);
            // A negative start, or one later than now, cannot be measured from, so the cycle
            // restarts at zero.
            if(start < 0 || start > currentTime)
            {
                start = 0;
                mIngTime = 0;
                csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
                csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_0");
            }
            else
            {
                // Elapsed time now comes from server time, and past one cycle it counts whole
                // cycles. For example, start 90000 and current 105000 give 15000 elapsed and 2
                // tickets.
                mIngTime = currentTime - start;

                if (mIngTime > 7200)
                {
                    ticketAddCount = mIngTime /mEndTime;
                }
            }
        }

        // Finished cycles are paid out and the leftover is kept: 15000 elapsed with 2 tickets
        // stores 600, and exactly 7200 keeps the count at 1 and stores 0. The cleared start lets
        // TicketCountAdd's next TicketTimeSetting call backdate from that leftover.
        if(mIngTime >= mEndTime)
        {
            int addTime = 0;
            if (mIngTime > mEndTime)
            {
                addTime = mIngTime - (mEndTime * ticketAddCount);
            }

            csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_" + addTime.ToString());
            csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_0");

            TicketCountAdd(ticketAddCount);
        }
        else
        {
            // Invoke fires only once, so the loop reschedules itself on every tick; the IsInvoking
            // check keeps a second chain from starting in parallel.
            if (!IsInvoking("TimeRefresh"))
            {
                Invoke("TimeRefresh", 1.0f);
            }

            TimeLabelSetting(mIngTime);
        }
    }

    /// <summary>
    /// One tick of the refill loop: it adds a second, then at the cycle end clears the stored times
    /// and adds one ticket. Otherwise it saves progress and schedules the next tick.
    /// </summary>
    void TimeRefresh()
    {
        mIngTime = mIngTime + 1;

        if (mIngTime >= mEndTime)
        {
            csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("DungeonTicketStartServerTime", "Time_0");

            TicketCountAdd();
        }
        else
        {
            if (!IsInvoking("TimeRefresh"))
            {
                Invoke("TimeRefresh", 1.0f);
            }

            csPlayerSecure.GetInstance().SetString("DungeonTicketIngTime", "Time_" + mIngTime);
            TimeLabelSetting(mIngTime);
        }
    }

    /// <summary>
    /// Shows the time left in the cycle as hh:mm:ss for at most two hours. Example: _time 1000
    /// leaves 6200 seconds, which gives "01:" and 2600 seconds, so the label reads "01:43:20".
    /// </summary>
    void TimeLabelSetting(int _time)
    {
        int sec = mEndTime - _time;

        // Clamped so that an overrun shows 00:00:00 instead of negative values.
        if (sec < 0)
        {
            sec = 0;
        }

        if (sec >= 3600)
        {
            if(sec >= 7200)
            {
                sec = sec - 7200;
                mTimeLabel.text = "02:";
            }
            else
            {
                sec = sec - 3600;
                mTimeLabel.text = "01:";
            }
        }
        else
        {
            mTimeLabel.text =  "00:";
        }

        int min = sec / 60;
        int secTime = sec % 60;

        string hour_ = string.Format("{0:D2}", min.ToString());
        string min_ = string.Format("{0:D2}", secTime.ToString());

        // Single digits are padded here, e.g. 5 becomes "05".
        if(hour_.Length == 1)
        {
            hour_ = "0" + hour_;
        }
        if (min_.Length == 1)
        {
            min_ = "0" + min_;
        }

        mTimeLabel.text = mTimeLabel.text + hour_ + ":" + min_;
    }

    /// <summary>
    /// Clears the popup controller's state and the popup flag before the object is destroyed; the
    /// null check covers a popup opened without a main controller.
    /// </summary>
    public override void ButtonActionClose()
    {
        if (mMainController != null)
        {
            mMainController.mPopupController.ResetState();
            mMainController.mPopupState = false;
        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// When there is a network, opens the nickname panel if no usable nickname exists, and the rank
    /// panel in mode "D" otherwise. An empty nickname with no cloud unique key goes straight to the
    /// rank panel, and "-" and "NoName" count as no nickname.
    /// </summary>
    public void ButtonActionRankPopup()
    {
        if (CheckNetwork())
        {
            string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
            if (nickName == string.Empty)
            {
                string mUserUniqueKey = csStringUtill.GetUniqueKeyCloud();

                if (mUserUniqueKey != string.Empty)
                {
                    GameObject noticePrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
                    noticePrefab.transform.parent = mMainController.mAnchor_Center;

                    noticePrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                    noticePrefab.transform.localPosition = Vector3.zero;

                    noticePrefab.GetComponent<csNickNameCreateController>().mMainController = mMainController;
                    noticePrefab.GetComponent<csNickNameCreateController>().mPopupSate = true;
                }
                else
                {
                    GameObject noticePrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
                    noticePrefab.transform.parent = mMainController.mAnchor_Center;

                    noticePrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                    noticePrefab.transform.localPosition = Vector3.zero;

                    // Overwrites slot 1 whatever it held, unlike the charge popup, which searches
                    // for a free slot.
                    mMainController.mPopupController.mPopupBase_1 = noticePrefab.GetComponent<csRankPopupController>();
                    noticePrefab.GetComponent<csRankPopupController>().ShowRankPopup("D");
                }
            }
            else if (nickName == "-" || nickName == "NoName")
            {
                GameObject noticePrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
                noticePrefab.transform.parent = mMainController.mAnchor_Center;

                noticePrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                noticePrefab.transform.localPosition = Vector3.zero;

                noticePrefab.GetComponent<csNickNameCreateController>().mMainController = mMainController;
                noticePrefab.GetComponent<csNickNameCreateController>().mPopupSate = true;
            }
            else
            {
                GameObject noticePrefab = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankPanel");
                noticePrefab.transform.parent = mMainController.mAnchor_Center;

                noticePrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                noticePrefab.transform.localPosition = Vector3.zero;

                mMainController.mPopupController.mPopupBase_1 = noticePrefab.GetComponent<csRankPopupController>();
                noticePrefab.GetComponent<csRankPopupController>().ShowRankPopup("D");
            }
        }
        else
        {
            mMainController.ShowSysMessage(LO.UILabelString("Text_1_388"), 3.0f);
        }
    }

    /// <summary>
    /// Uses Unity's reachability, which only reports an available connection type (mobile data or
    /// LAN), not that a server answers.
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
