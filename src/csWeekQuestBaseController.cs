/*
 * Shows the weekly quest list and lets the player claim rewards. RefreshList collects the numbered
 * quests whose state is "Y" and hands them, in order, to the list rows after the fixed bonus row
 * 0. ShowInfo fills the detail panel for the selected key, and ButtonActionRewardGet pays out that
 * same key, marks it claimed and redraws the rows. Progress, targets and claim flags are stored in
 * csPlayerSecure under keys built from "WeekQuset_0" plus the quest key, and reward amounts come
 * from the "WeekQuest" table, chosen by salary tier.
 */
using UnityEngine;
using System.Collections.Generic;

public class csWeekQuestBaseController : MonoBehaviour
{
    public csQuestPopupController mQuestPopupController;
    public UISprite mInfoIcon;
    public UILabel mInfoLabel;
    public UISprite mRewardIcon;
    public UILabel mRewardLabel;

    public List <csWeekQuestList> mQuestList = new List<csWeekQuestList>();
    /// <summary>
    /// Index and key of the quest shown by ShowInfo; ButtonActionRewardGet claims this key, so
    /// ShowInfo must have run first.
    /// </summary>
    int mSelectQuestIndex;
    string mSelectKey = string.Empty;

    void OnEnabel()
    {
        RefreshList();
    }

    /// <summary>
    /// A true _first also selects the bonus row; after a claim the method is called with false so
    /// the current selection stays.
    /// </summary>
    public void RefreshList(bool _first = true)
    {
        List<string> dayInfo = new List<string>();

        // Scans quests 1 to 12 and keeps the numbers whose state is "Y"; for example, i = 3 reads
        // "WeekQuset_03_State".
        for (int i = 1; i < 13; i++)
        {
            string state = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + i.ToString() + "_State");

            if (state == "Y")
            {
                dayInfo.Add(i.ToString());
            }
        }

        mQuestList[0].ShowList("0", 0);     // WeekQuest_1 ~ _7 매주보상
        // Row i shows the i-th active quest, so there must be at least one fewer active quest than
        // rows, or dayInfo[i-1] is out of range.
        for (int i = 1; i < mQuestList.Count; i++)
        {
            mQuestList[i].ShowList(dayInfo[i-1], i);
        }

        if(_first)
        {
            ShowInfo("0", 0);
        }
    }

    /// <summary>
    /// Key "0" is the bonus row, built from localized strings; any other key pulls its title, name
    /// and reward from the "WeekQuest" table in the player's language.
    /// </summary>
    public void ShowInfo(string _key, int _index)
    {
        mSelectQuestIndex = _index;

        string currentLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
        if (currentLanguage == string.Empty)
        {
            // Default when no language is stored, so columns such as "Title_kr" are read.
            currentLanguage = "kr";
        }

        mSelectKey = _key;
        mInfoIcon.spriteName = "Icon_Week_" + mSelectKey;
        if (mSelectKey != "0")
        {
            string title = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Title_" + currentLanguage);
            string subTitle = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Name_" + currentLanguage);
            string maxCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_MaxCount");
            maxCount = maxCount.Replace("Count_", string.Empty);

            // The stored target count replaces the [VALUE] placeholder in the name.
            subTitle = subTitle.Replace("[VALUE]", maxCount);
            title = title + " " + subTitle;
            mInfoLabel.text = title;

            string RewardType = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_Type");
            // A reward type not listed below keeps whatever icon was set before.
            if (RewardType == "Gold")
            {
                mRewardIcon.spriteName = "Ui_Icon_Gold";
            }
            else if (RewardType == "Honor")
            {
                mRewardIcon.spriteName = "Ui_Icon_Badge";
            }
            else if (RewardType == "Gem")
            {
                mRewardIcon.spriteName = "Ui_Icon_Dia";
            }
            else if (RewardType == "RainBow")
            {
                mRewardIcon.spriteName = "Ui_Icon_RainDia";
            }

            string strSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
            int salary = int.Parse(strSalary);

            string rewad = string.Empty;
            // Salary tiers pick the reward column: under 5,000,000 reads Reward_0, up to
            // 19,999,999 reads Reward_500, up to 59,999,999 reads Reward_2000, and anything higher
            // reads Reward_6000. For example, 25,000,000 reads Reward_2000.
            if (salary < 5000000)
            {
                rewad = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_0");
            }
            else if (salary >= 5000000 && salary < 20000000)
            {
                rewad = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_500");
            }
            else if (salary >= 20000000 && salary < 60000000)
            {
                rewad = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_2000");
            }
            else
            {
                rewad = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_6000");
            }

            mRewardLabel.text = rewad;
        }
        else
        {
            string title = LO.UILabelString("Text_1_572");
            title = title.Replace("\n", " ");
            mInfoLabel.text = title + "7 " + LO.UILabelString("Text_1_578");
            mRewardIcon.spriteName = "Ui_Icon_Item0";
            mRewardLabel.text = LO.UILabelString("Text_1_596");
        }        
    }

    public void ButtonActionRewardGet()
    {
        // A stored "Y" claim flag blocks any further claim of this key and shows a message
        // instead.
        string getBool = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + mSelectKey + "_RewardGet");

        if (getBool != "Y")
        {
            if (mSelectKey != "0")
            {
                string maxCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + mSelectKey + "_MaxCount");
                maxCount = maxCount.Replace("Count_", string.Empty);

                string currentCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + mSelectKey + "_Count");
                currentCount = currentCount.Replace("Count_", string.Empty);
                // No stored progress counts as 0.
                if (currentCount == string.Empty)
                    currentCount = "0";

                int need = int.Parse(maxCount);
                int current = int.Parse(currentCount);

                // Claimable once progress reaches the target; the amount uses the same salary
                // tiers as ShowInfo, so the shown and paid values match.
                if (current >= need)
                {
                    #region 보상 지급하기
                    string rewardtype = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_Type");

                    string strSalary = csCashItemInfoManager.GetInstance().GetItemCount("YearSalary");
                    int salary = int.Parse(strSalary);

                    string value = string.Empty;
                    if (salary < 5000000)
                    {
                        value = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_0");
                    }
                    else if (salary >= 5000000 && salary < 20000000)
                    {
                        value = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_500");
                    }
                    else if (salary >= 20000000 && salary < 60000000)
                    {
                        value = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_2000");
                    }
                    else
                    {
                        value = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mSelectKey, "Reward_6000");
                    }                    
                    // The currency name is "Current" plus the reward type, e.g. type "Gold"
                    // credits "CurrentGold".
                    csCashItemInfoManager.GetInstance().AddItemCount("Current" + rewardtype, value);
                    #endregion

                    // 상태 변경
                    csPlayerSecure.GetInstance().SetString("WeekQuset_0" + mSelectKey + "_RewardGet", "Y");

                    // Passing false keeps the current selection while the rows redraw their claim
                    // state.
                    RefreshList(false);

                    mQuestPopupController.mMainController.RefreshCharge();
                }
                else
                {
                    mQuestPopupController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_574"), 3.0f);
                }
            }
            else
            {
                int getCount = 0;

                // The bonus row unlocks once at least 7 of quests 1 to 12 have been claimed.
                for (int i = 1; i < 13; i++)
                {
                    string getBool2 = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + i.ToString() + "_RewardGet");
                    if (getBool2 == "Y")
                    {
                        getCount++;
                    }
                }

                if (getCount >= 7)
                {
                    #region 보상 지급
                    // About 90% of draws pick from the first range, under 9.8% from the second and
                    // the rest from the third; the number is then appended to "Item_Type_".
                    float random = Random.Range(0f, 100f);
                    string itype = string.Empty;
                    int type = 0;
                    if(random < 90f)
                    {
                        // The integer Range excludes its top, giving 3 to 38. 3 is kept, 4 to 29
                        // become 3*type - 6 (6, 9 ... 81), and 30 to 38 become 82 to 90. Type 11
                        // yields 27, which is folded to 24, and 87 is folded to 86.
                        type = Random.Range(3, 39);

                        if (type > 3)
                        {
                            if(type >= 30)
                            {
                                type = type + 52;
                            }
                            else
                            {
                                int plusValue = type - 3;
                                type = type + (plusValue * 2);
                            }
                        }

                        if(type == 87)
                        {
                            type = 86;
                        }
                        else if(type == 25 || type == 26 || type == 27)
                        {
                            type = 24;
                        }

                        itype = type.ToString();

                        // Results 3, 6 and 9 are single digits and get padded, e.g. to "06".
                        if (itype.Length == 1)
                        {
                            itype = "0" + itype;
                        }
                    }
                    else if (random >= 90f && random < 99.8f)
                    {
                        // Gives 91 to 106; values from 103 up are shifted by 10 to 113 through
                        // 116.
                        type = Random.Range(91, 107);
                        if (type >= 103)
                        {
                            type = type + 10;
                        }
                        itype = type.ToString();
                    }
                    else
                    {
                        // Gives 103 to 112.
                        type = Random.Range(103, 113);
                        itype = type.ToString();
                    }

                    string strItemKey = "Item_Type_" + itype;
                    // The item is delivered as a local mail rather than added to the inventory
                    // here.
                    csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_592"), LO.UILabelString("Text_1_593"), "Item", strItemKey, "1");
                    #endregion

                    // 상태 변경
                    csPlayerSecure.GetInstance().SetString("WeekQuset_0" + mSelectKey + "_RewardGet", "Y");

                    RefreshList(false);
                }
                else
                {
                    mQuestPopupController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_574"), 3.0f);
                }
            }
        }
        else
        {
            mQuestPopupController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_575"), 3.0f);
        }
    }
}
