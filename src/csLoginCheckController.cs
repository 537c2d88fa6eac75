/*
 * Shows a 28-slot daily login stamp board and gives that day's reward by local mail. Start fills
 * the hero pool and starts a coroutine that asks a server for the player's total login count and
 * returning-user flag. RefreshList folds that count into a 28-day cycle, stamps days already
 * rewarded, and calls ItemGet only when today's day is past the last rewarded day, which is stored
 * as "AgoRewardCount". mGetState links the pieces: ItemGet sets "Getting", ButtonActionClose then
 * plays the stamp animation instead of closing, and Listener's "CheckEnd" moves to "Exit". On
 * exit, the next pending popup is chosen from stored player flags.
 */
using System.Collections;
using System.Collections.Generic;
using Valvivel.JSON;
using UnityEngine;

public class csLoginCheckController : csPopupBase
{
    public UISprite mReturnItemSprite;

    public GameObject mReturnItemOffLabelObj;

    public UILabel mInfoLabel;

    public UILabel mTitleLabel;

    public List<UILabel> mCountLabel = new List<UILabel>();

    public List<GameObject> mStampObj = new List<GameObject>();

    /// <summary>
    /// Login day inside the current 28-day cycle once RefreshList has run, 1 to 28; before that it
    /// holds the raw server count.
    /// </summary>
    private int mCount;

    private int mTotalCount;

    /// <summary>
    /// Last day already rewarded, read from stored "AgoRewardCount". It is compared with mCount to
    /// decide whether a reward is due and which stamp to animate.
    /// </summary>
    private int mAgoCount;

    /// <summary>
    /// "Y" marks a returning user. That switches the board to reward table "6" and the return-item
    /// visuals.
    /// </summary>
    private string mReturnState = "N";

    /// <summary>
    /// Progress flag: "Ready" and "Getting" while a reward is handed out, "Exit" when closing is
    /// allowed. ButtonActionClose does nothing while it is still empty.
    /// </summary>
    private string mGetState = string.Empty;

    private string mXmlKey = string.Empty;

    /// <summary>
    /// False when no unique cloud key exists. The board is then shown for day 1 but no reward is
    /// given.
    /// </summary>
    private bool mUidState = true;

    private List<int> mRandomSSList = new List<int>();

    /// <summary>
    /// The hero pool holds the 26 values 59 through 84. ItemGet uses it to mail a random "Hero_N".
    /// </summary>
    private void Start()
    {
        for (int i = 59; i < 85; i++)
        {
            mRandomSSList.Add(i);
        }

        CheckLogin();
    }

    public void CheckLogin()
    {
        StartCoroutine(CCheckLoginFromServer());
    }

    /// <summary>
    /// The request goes out only when a unique key exists. A transport error, an unparsable body,
    /// or a "data" object without both CNT and COMBACK_USER_AT sets "Exit" and skips RefreshList,
    /// leaving the board unfilled.
    /// </summary>
    public IEnumerator CCheckLoginFromServer()
    {
        string Uid = csStringUtill.GetUniqueKeyCloud();
        if (Uid != string.Empty)
        {
            WWW www = null;
            www = new WWW("http://api.game.example:8888/check/connectReward?userId=" + Uid);
            yield return www;
            bool wwwError = !string.IsNullOrEmpty(www.error);
            string wwwText = wwwError ? string.Empty : www.text;
            www.Dispose();
            JSONObject JsonTemp = wwwError ? null : new JSONObject(wwwText, -2, false, false);
            JSONObject dataTemp = (JsonTemp == null) ? null : JsonTemp.GetField("data");
            Dictionary<string, string> Info = (dataTemp == null) ? null : dataTemp.ToDictionary();
            if (Info == null || !Info.ContainsKey("CNT") || !Info.ContainsKey("COMBACK_USER_AT"))
            {
                mGetState = "Exit";
                yield break;
            }
            // int.Parse throws if CNT is not numeric. mTotalCount keeps the raw count because
            // mCount is reduced by RefreshList.
            mCount = int.Parse(Info["CNT"]);
            mTotalCount = int.Parse(Info["CNT"]);
            mReturnState = Info["COMBACK_USER_AT"];
            Debug.Log((object)("Count == " + mCount.ToString()));
            RefreshList();
        }
        else
        {
            mUidState = false;
            mCount = 1;
            mTotalCount = 0;
            RefreshList();
        }
    }

    /// <summary>
    /// Each cycle spans 28 days and cycles cap at 5. Example: a count of 30 falls in cycle 1,
    /// mCount becomes 30 - 28 = 2, and the reward key is "1_2". A count of 150 gives cycle 5 and
    /// day 10.
    /// </summary>
    private void RefreshList()
    {
        int cycle = 0;
        if (mCount <= 28)
        {
            cycle = 0;
        }
        else if (mCount >= 29 && mCount <= 56)
        {
            cycle = 1;
        }
        else if (mCount >= 57 && mCount <= 84)
        {
            cycle = 2;
        }
        else if (mCount >= 85 && mCount <= 112)
        {
            cycle = 3;
        }
        else if (mCount >= 113 && mCount <= 140)
        {
            cycle = 4;
        }
        else if (mCount >= 141)
        {
            cycle = 5;
        }
        mCount -= cycle * 28;
        string cycleKey = cycle.ToString();
        string infoText = string.Empty;
        // For returning users the cycle is replaced by table "6" and the shown cycle value is "0".
        // Because of this, mXmlKey and the per-day count labels both read the "6_N" rows.
        if (mReturnState.Equals("Y"))
        {
            mTitleLabel.text = LO.UILabelString("Text_1_665");
            infoText = LO.UILabelString("Text_1_662");
            infoText = infoText.Replace("[VALUE]", "0");
            mReturnItemOffLabelObj.SetActive(false);
            mReturnItemSprite.spriteName = "Ui_Icon_RandomS";
            cycleKey = "6";
        }
        else
        {
            mTitleLabel.text = LO.UILabelString("Text_1_661");
            infoText = LO.UILabelString("Text_1_662");
            infoText = infoText.Replace("[VALUE]", cycleKey);
        }
        mInfoLabel.text = infoText;
        mXmlKey = cycleKey + "_" + mCount;
        // Stored as "Count_N"; an absent value is treated as 0, so every day of the cycle is still
        // unrewarded.
        string agoCountText = csPlayerSecure.GetInstance().GetString("AgoRewardCount");
        agoCountText = agoCountText.Replace("Count_", string.Empty);
        if (agoCountText == string.Empty)
        {
            agoCountText = "0";
        }
        mAgoCount = int.Parse(agoCountText);
        Debug.Log((object)("AgoCount == " + mAgoCount));
        // When a new cycle starts at day 1, a stored value from the previous cycle (such as 28) is
        // reset to 0. Any other value more than one ahead is pulled back to mCount - 1. Example:
        // mCount 5 with a stored 9 becomes 4, so day 5 is rewarded again.
        if (mCount == 1 && mAgoCount > mCount)
        {
            mAgoCount = 0;
        }
        if (mAgoCount > mCount + 1)
        {
            mAgoCount = mCount - 1;
        }
        // Slot i stands for day i + 1. A slot is stamped only when that day is both reached and
        // already rewarded. Every slot's label shows the "Count" field of its "cycle_day" row.
        for (int i = 0; i < 28; i++)
        {
            if (i < mCount && mAgoCount > i)
            {
                mStampObj[i].SetActive(true);
            }
            string itemXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LogIn", cycleKey + "_" + (i + 1), "Count");
            mCountLabel[i].text = itemXmlInfo;
        }
        // A reward is due only when today is past the last rewarded day. ItemGet stores today's
        // day, so reopening the board on the same day gives nothing.
        if (mCount > mAgoCount)
        {
            if (mUidState)
            {
                mGetState = "Ready";
                ItemGet();
            }
            else
            {
                mGetState = "Exit";
            }
        }
        else
        {
            mGetState = "Exit";
        }
    }

    /// <summary>
    /// The "CheckEnd" tag arrives from elsewhere. After it, the next close press takes the exit
    /// path instead of replaying the stamp.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "CheckEnd")
        {
            mGetState = "Exit";
        }
    }

    /// <summary>
    /// Today's day is recorded as rewarded before any mail is built, so a failure below does not
    /// lead to a second grant. Currency rewards send one mail with the full count. Hero and item
    /// rewards send one mail per unit, each holding a separate random roll.
    /// </summary>
    private void ItemGet()
    {
        mGetState = "Getting";
        csPlayerSecure.GetInstance().SetString("AgoRewardCount", "Count_" + mCount);
        Dictionary<string, string> itemXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LogIn", mXmlKey);
        if (itemXmlInfo["Type"] == "Honor" || itemXmlInfo["Type"] == "Gem" || itemXmlInfo["Type"] == "Gold" || itemXmlInfo["Type"] == "RainBow")
        {
            csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], "C", itemXmlInfo["Count"]);
        }
        else if (itemXmlInfo["Type"] == "Hero")
        {
            int heroCount = int.Parse(itemXmlInfo["Count"]);
            for (int i = 0; i < heroCount; i++)
            {
                int index = Random.Range(0, mRandomSSList.Count);
                index = mRandomSSList[index];
                string subject = "Hero_" + index;
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], subject, "1");
            }
        }
        else
        {
            string grade = itemXmlInfo["Grade"];
            // Returning users on day 24 roll from the "SSS" range instead of the table's grade.
            // Both returning-user branches return early and skip the normal loop.
            if (mReturnState.Equals("Y"))
            {
                int returnItemCount = int.Parse(itemXmlInfo["Count"]);
                if (mCount != 24)
                {
                    for (int j = 0; j < returnItemCount; j++)
                    {
                        string itemKey = GetItem(grade);
                        csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], itemKey, "1");
                    }
                    return;
                }
                for (int k = 0; k < returnItemCount; k++)
                {
                    string itemKey = GetItem("SSS");
                    csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], itemKey, "1");
                }
                return;
            }
            int itemCount = int.Parse(itemXmlInfo["Count"]);
            for (int l = 0; l < itemCount; l++)
            {
                string itemKey = GetItem(grade);
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], itemKey, "1");
            }
        }
    }

    /// <summary>
    /// While "Getting", the first press stamps slot mAgoCount, which still holds the previous
    /// rewarded day and is therefore today's zero-based slot, plays its "Check" animation, and
    /// keeps the board open. With an empty state nothing happens.
    /// </summary>
    public override void ButtonActionClose()
    {
        if (mGetState == "Getting")
        {
            mStampObj[mAgoCount].SetActive(true);
            mStampObj[mAgoCount].GetComponent<Animator>().SetTrigger("Check");
            return;
        }
        // Only one follow-up popup opens, checked in this order: new-player panel, one-day reward,
        // time reward, nickname creation (only with a cloud key and a missing, "-" or "NoName"
        // nickname), then rank reward. If none applies, the main popup flag is cleared.
        if (mGetState == "Exit")
        {
            string newPlayerState = csPlayerSecure.GetInstance().GetString("NewPlayerState");
            if (newPlayerState != "Y")
            {
                string oneDayRewardState = csPlayerSecure.GetInstance().GetString("OneDayRewardState");
                if (oneDayRewardState != "Y")
                {
                    mMainController.ShowOneDayReward();
                    mMainController.mPopupState = false;
                }
                else
                {
                    string quitRewardState = csPlayerSecure.GetInstance().GetString("QuitRewardState");
                    if (quitRewardState == "Y")
                    {
                        GameObject timeRewardPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel");
                        timeRewardPanel.transform.parent = mMainController.mAnchor_Center;
                        timeRewardPanel.transform.position = Vector3.zero;
                        timeRewardPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                        timeRewardPanel.GetComponent<csTimeRewardPopup>().mMainController = mMainController;
                    }
                    else
                    {
                        string uniqueKeyCloud = csStringUtill.GetUniqueKeyCloud();
                        if (uniqueKeyCloud != string.Empty)
                        {
                            string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
                            if (nickName == string.Empty || nickName == "-" || nickName == "NoName")
                            {
                                mMainController.mPopupState = true;
                                GameObject nickNamePanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
                                nickNamePanel.transform.parent = mMainController.mAnchor_Center;
                                nickNamePanel.transform.localScale = new Vector3(1f, 1f, 1f);
                                nickNamePanel.transform.localPosition = Vector3.zero;
                                nickNamePanel.GetComponent<csNickNameCreateController>().mMainController = mMainController;
                            }
                            else
                            {
                                string rankEndState = csPlayerSecure.GetInstance().GetString("RankEndState");
                                if (rankEndState == "Y")
                                {
                                    mMainController.mPopupState = true;
                                    GameObject rankRewardPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel");
                                    rankRewardPanel.transform.parent = mMainController.mAnchor_Center;
                                    rankRewardPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                                    rankRewardPanel.transform.localPosition = Vector3.zero;
                                    rankRewardPanel.GetComponent<csRankRewardController>().mMainController = mMainController;
                                    rankRewardPanel.GetComponent<csRankRewardController>().ShowRankReward();
                                }
                                else
                                {
                                    mMainController.mPopupState = false;
                                }
                            }
                        }
                        else
                        {
                            mMainController.mPopupState = false;
                        }
                    }
                }
            }
            else
            {
                mMainController.mPopupState = true;
                GameObject newUserPanel = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NewUserCheckPopupPanel");
                newUserPanel.transform.parent = mMainController.mAnchor_Center;
                newUserPanel.transform.localScale = new Vector3(1f, 1f, 1f);
                newUserPanel.transform.localPosition = Vector3.zero;
                newUserPanel.GetComponent<csNewPlayerRewardController>().mMainController = mMainController;
            }
            Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Builds "Item_Type_" plus a two-digit random number for the grade. Unity's integer
    /// Random.Range excludes its upper bound. Any other grade returns the bare prefix.
    /// </summary>
    private string GetItem(string _grade)
    {
        string itemKey = "Item_Type_";
        if (_grade == "A")
        {
            // Rolls 1 to 27. A roll of 1 maps to 2, and any other roll n maps to 3n - 1. Example:
            // 1 gives "Item_Type_02", 4 gives 11, 27 gives 80, and 9 gives 26, which is replaced
            // by 23.
            int itemNumber = Random.Range(1, 28);
            itemNumber = ((itemNumber <= 1) ? 2 : (itemNumber * 3 - 1));
            if (itemNumber == 87)
            {
                itemNumber = 86;
            }
            else if (itemNumber == 25 || itemNumber == 26 || itemNumber == 27)
            {
                itemNumber = 23;
            }
            string itemNumberText = itemNumber.ToString();
            if (itemNumberText.Length == 1)
            {
                itemNumberText = "0" + itemNumberText;
            }
            itemKey += itemNumberText;
        }
        else if (_grade == "S")
        {
            // Rolls 3 to 38. A roll of 3 stays 3 ("03"). Rolls 4 to 29 are tripled (n + 2n), so 4
            // gives 12 and 9 gives 27, which is replaced by 24. Rolls 30 to 38 add 52, giving 82
            // to 90, and 35 gives 87, which becomes 86.
            int itemNumber = Random.Range(3, 39);
            if (itemNumber > 3)
            {
                if (itemNumber >= 30)
                {
                    itemNumber += 52;
                }
                else
                {
                    itemNumber += itemNumber * 2;
                }
            }
            if (itemNumber == 87)
            {
                itemNumber = 86;
            }
            else if (itemNumber == 25 || itemNumber == 26 || itemNumber == 27)
            {
                itemNumber = 24;
            }
            string itemNumberText = itemNumber.ToString();
            if (itemNumberText.Length == 1)
            {
                itemNumberText = "0" + itemNumberText;
            }
            itemKey += itemNumberText;
        }
        else if (_grade == "SS")
        {
            // Rolls 91 to 106, and 103 or higher shifts up by 10, so results are 91 to 102 or 113
            // to 116. Example: 104 gives "Item_Type_114".
            int itemNumber = Random.Range(91, 107);
            if (itemNumber >= 103)
            {
                itemNumber += 10;
            }
            string itemNumberText = itemNumber.ToString();
            if (itemNumberText.Length == 1)
            {
                itemNumberText = "0" + itemNumberText;
            }
            itemKey += itemNumberText;
            Debug.Log((object)("Item Key === " + itemKey));
        }
        else if (_grade == "SSS")
        {
            // Rolls straight from 91 to 116, covering the whole SS range including 103 to 112.
            int itemNumber = Random.Range(91, 117);
            string itemNumberText = itemNumber.ToString();
            if (itemNumberText.Length == 1)
            {
                itemNumberText = "0" + itemNumberText;
            }
            itemKey += itemNumberText;
        }
        return itemKey;
    }
}
