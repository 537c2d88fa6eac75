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

    private int mCount;

    private int mTotalCount;

    private int mAgoCount;

    private string mReturnState = "N";

    private string mGetState = string.Empty;

    private string mXmlKey = string.Empty;

    private bool mUidState = true;

    private List<int> mRandomSSList = new List<int>();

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

    private void RefreshList()
    {
        int num = 0;
        if (mCount <= 28)
        {
            num = 0;
        }
        else if (mCount >= 29 && mCount <= 56)
        {
            num = 1;
        }
        else if (mCount >= 57 && mCount <= 84)
        {
            num = 2;
        }
        else if (mCount >= 85 && mCount <= 112)
        {
            num = 3;
        }
        else if (mCount >= 113 && mCount <= 140)
        {
            num = 4;
        }
        else if (mCount >= 141)
        {
            num = 5;
        }
        mCount -= num * 28;
        string text = num.ToString();
        string empty = string.Empty;
        if (mReturnState.Equals("Y"))
        {
            mTitleLabel.text = LO.UILabelString("Text_1_665");
            empty = LO.UILabelString("Text_1_662");
            empty = empty.Replace("[VALUE]", "0");
            mReturnItemOffLabelObj.SetActive(false);
            mReturnItemSprite.spriteName = "Ui_Icon_RandomS";
            text = "6";
        }
        else
        {
            mTitleLabel.text = LO.UILabelString("Text_1_661");
            empty = LO.UILabelString("Text_1_662");
            empty = empty.Replace("[VALUE]", text);
        }
        mInfoLabel.text = empty;
        mXmlKey = text + "_" + mCount;
        string text2 = csPlayerSecure.GetInstance().GetString("AgoRewardCount");
        text2 = text2.Replace("Count_", string.Empty);
        if (text2 == string.Empty)
        {
            text2 = "0";
        }
        mAgoCount = int.Parse(text2);
        Debug.Log((object)("AgoCount == " + mAgoCount));
        if (mCount == 1 && mAgoCount > mCount)
        {
            mAgoCount = 0;
        }
        if (mAgoCount > mCount + 1)
        {
            mAgoCount = mCount - 1;
        }
        for (int i = 0; i < 28; i++)
        {
            if (i < mCount && mAgoCount > i)
            {
                mStampObj[i].SetActive(true);
            }
            string itemXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LogIn", text + "_" + (i + 1), "Count");
            mCountLabel[i].text = itemXmlInfo;
        }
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

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "CheckEnd")
        {
            mGetState = "Exit";
        }
    }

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
            int num = int.Parse(itemXmlInfo["Count"]);
            for (int i = 0; i < num; i++)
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
            if (mReturnState.Equals("Y"))
            {
                int num2 = int.Parse(itemXmlInfo["Count"]);
                if (mCount != 24)
                {
                    for (int j = 0; j < num2; j++)
                    {
                        string text = GetItem(grade);
                        csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], text, "1");
                    }
                    return;
                }
                for (int k = 0; k < num2; k++)
                {
                    string text2 = GetItem("SSS");
                    csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], text2, "1");
                }
                return;
            }
            int num3 = int.Parse(itemXmlInfo["Count"]);
            for (int l = 0; l < num3; l++)
            {
                string text3 = GetItem(grade);
                csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_659"), LO.UILabelString("Text_1_660"), itemXmlInfo["Type"], text3, "1");
            }
        }
    }

    public override void ButtonActionClose()
    {
        if (mGetState == "Getting")
        {
            mStampObj[mAgoCount].SetActive(true);
            mStampObj[mAgoCount].GetComponent<Animator>().SetTrigger("Check");
            return;
        }
        if (mGetState == "Exit")
        {
            string @string = csPlayerSecure.GetInstance().GetString("NewPlayerState");
            if (@string != "Y")
            {
                string string2 = csPlayerSecure.GetInstance().GetString("OneDayRewardState");
                if (string2 != "Y")
                {
                    mMainController.ShowOneDayReward();
                    mMainController.mPopupState = false;
                }
                else
                {
                    string string3 = csPlayerSecure.GetInstance().GetString("QuitRewardState");
                    if (string3 == "Y")
                    {
                        GameObject gameObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel");
                        gameObject.transform.parent = mMainController.mAnchor_Center;
                        gameObject.transform.position = Vector3.zero;
                        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        gameObject.GetComponent<csTimeRewardPopup>().mMainController = mMainController;
                    }
                    else
                    {
                        string uniqueKeyCloud = csStringUtill.GetUniqueKeyCloud();
                        if (uniqueKeyCloud != string.Empty)
                        {
                            string string4 = csPlayerSecure.GetInstance().GetString("UserNickName");
                            if (string4 == string.Empty || string4 == "-" || string4 == "NoName")
                            {
                                mMainController.mPopupState = true;
                                GameObject gameObject2 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel");
                                gameObject2.transform.parent = mMainController.mAnchor_Center;
                                gameObject2.transform.localScale = new Vector3(1f, 1f, 1f);
                                gameObject2.transform.localPosition = Vector3.zero;
                                gameObject2.GetComponent<csNickNameCreateController>().mMainController = mMainController;
                            }
                            else
                            {
                                string string5 = csPlayerSecure.GetInstance().GetString("RankEndState");
                                if (string5 == "Y")
                                {
                                    mMainController.mPopupState = true;
                                    GameObject gameObject3 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel");
                                    gameObject3.transform.parent = mMainController.mAnchor_Center;
                                    gameObject3.transform.localScale = new Vector3(1f, 1f, 1f);
                                    gameObject3.transform.localPosition = Vector3.zero;
                                    gameObject3.GetComponent<csRankRewardController>().mMainController = mMainController;
                                    gameObject3.GetComponent<csRankRewardController>().ShowRankReward();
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
                GameObject gameObject4 = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NewUserCheckPopupPanel");
                gameObject4.transform.parent = mMainController.mAnchor_Center;
                gameObject4.transform.localScale = new Vector3(1f, 1f, 1f);
                gameObject4.transform.localPosition = Vector3.zero;
                gameObject4.GetComponent<csNewPlayerRewardController>().mMainController = mMainController;
            }
            Object.Destroy(base.gameObject);
        }
    }

    private string GetItem(string _grade)
    {
        string text = "Item_Type_";
        if (_grade == "A")
        {
            int num = Random.Range(1, 28);
            num = ((num <= 1) ? 2 : (num * 3 - 1));
            if (num == 87)
            {
                num = 86;
            }
            else if (num == 25 || num == 26 || num == 27)
            {
                num = 23;
            }
            string text2 = num.ToString();
            if (text2.Length == 1)
            {
                text2 = "0" + text2;
            }
            text += text2;
        }
        else if (_grade == "S")
        {
            int num2 = Random.Range(3, 39);
            if (num2 > 3)
            {
                if (num2 >= 30)
                {
                    num2 += 52;
                }
                else
                {
                    num2 += num2 * 2;
                }
            }
            if (num2 == 87)
            {
                num2 = 86;
            }
            else if (num2 == 25 || num2 == 26 || num2 == 27)
            {
                num2 = 24;
            }
            string text3 = num2.ToString();
            if (text3.Length == 1)
            {
                text3 = "0" + text3;
            }
            text += text3;
        }
        else if (_grade == "SS")
        {
            int num4 = Random.Range(91, 107);
            if (num4 >= 103)
            {
                num4 += 10;
            }
            string text4 = num4.ToString();
            if (text4.Length == 1)
            {
                text4 = "0" + text4;
            }
            text += text4;
            Debug.Log((object)("Item Key === " + text));
        }
        else if (_grade == "SSS")
        {
            int num5 = Random.Range(91, 117);
            string text5 = num5.ToString();
            if (text5.Length == 1)
            {
                text5 = "0" + text5;
            }
            text += text5;
        }
        return text;
    }
}
