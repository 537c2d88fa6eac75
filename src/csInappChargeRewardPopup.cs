/*
 * Shows the player's progress in a cumulative in-app purchase reward event and lets them claim the
 * next tier. On Start, CustomStart reads the cloud user key: with no key a cover object blocks the
 * popup, otherwise InappRewardInfo asks the server for the event state. That response fills the
 * charge bar and label and enables claiming when the tier computed from total points is above the
 * server's next tier. RefreshInfo then shows the current and following rewards. A successful claim
 * in InappRewardGetItem calls CustomStart again to reload. The info popup marks stamps for the
 * tiers already passed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Valvivel.JSON;

public class csInappChargeRewardPopup : MonoBehaviour
{
    public csShopController mShopController = null;
    public Transform mBaseTransform = null;
    public UIGrid mGrid = null;
    public GameObject mCoverObj = null;
    public GameObject mInfoPopup = null;
    public List<GameObject> mInfoStampObj = new List<GameObject>();
    public List<GameObject> mRewardList = new List<GameObject>();
    public UILabel mRewardInfoLabel = null;
    public UILabel mNextInfoLabel = null;
    public UISprite mBoxTopSprite = null;
    public UISprite mBoxBottomSprite = null;
    public UISprite mGemSprite = null;
    public UISlider mChargeBar = null;
    public UILabel mChargeLabel = null;
    public UIButton mGetButton = null;
    /// <summary>
    /// True only while a claim may be sent. It is cleared before the claim request, so repeated
    /// taps send one request.
    /// </summary>
    bool mState = false;
    /// <summary>
    /// mTotalPoint is the accumulated total; mRemainingPoint is the progress toward the tier shown;
    /// mNextLevel is the tier shown by RefreshInfo; mServerLevel is the server's NEXT_TH;
    /// mNextMaxPoint is the point cap of the tier shown.
    /// </summary>
    int mTotalPoint = 0;
    int mRemainingPoint = 0;
    int mNextLevel = 0;
    int mServerLevel = 0;
    int mNextMaxPoint = 0;
    #region UNITY_FUNCTIONS
    void Start () {
        CustomStart();
    }
    #endregion

    #region OTHERS_FUNCIONS
    private string mUserCode = string.Empty;
    /// <summary>
    /// Holds the server tier as a string. It is sent as "th" when claiming and parsed by the info
    /// popup. It is reset to empty whenever a response reports success.
    /// </summary>
    private string mGetItemLevel = string.Empty;
    public void CustomStart()
    {
        mUserCode = csStringUtill.GetUniqueKeyCloud();
        Debug.Log("InappCharge Uid == " + mUserCode);
        // With no cloud key the cover stays active and no request is made.
        if (mUserCode == string.Empty) {
            mCoverObj.SetActive(true);
        } else {
            mCoverObj.SetActive(false);
            StartCoroutine (InappRewardInfo ());
        }
    }

    public void SlotDelete()
    {
        // The popup is moved under mBaseTransform before Destroy, which takes effect after the
        // current frame's update.
        gameObject.transform.parent = mBaseTransform;
        Destroy (gameObject);
    }

    public IEnumerator InappRewardInfo()
    {
        string _url = "http://api.game.example:8888/event_accumulate/info?userId" +
            "=" + mUserCode + "&event_type=inapp";

        WWW www = new WWW (_url);
        yield return www;
        // An empty body changes nothing. Quotes are stripped from the status so that a JSON string
        // "1" and a number 1 compare the same.
        if (www.text != string.Empty) {
            var JsonTemp = new JSONObject(www.text);

            string Status = JsonTemp.GetField ("status").ToString();
            Status = Status.Replace ("\"", string.Empty);

            if (Status.Equals ("1")) {
                mGetItemLevel = string.Empty;
                Dictionary<string, string> Info = JsonTemp.GetField ("data").ToDictionary ();

                mTotalPoint = int.Parse (Info ["TOTAL_POINT"]);
                // For example, a total of 500 falls in 305 to 624, which is tier 4. If NEXT_TH is
                // 3, then 4 > 3, so claiming is enabled with the "02" button sprite. If NEXT_TH is
                // 4, claiming stays off.
                mNextLevel = NextLevel (mTotalPoint);

                mServerLevel = int.Parse( Info ["NEXT_TH"] );
                if (mNextLevel > mServerLevel) {
                    mState = true;
                    mGetButton.normalSprite = "Ui_Button_Popup_02";
                } else {
                    mState = false;
                    mGetButton.normalSprite = "Ui_Button_Popup_01";
                }
                // After the comparison, the shown tier becomes the server tier. The bar and texts
                // then describe the tier to be claimed next.
                mNextLevel = mServerLevel;

                // For tier 4 the cap is 320, so a REMAINING_POINT of 160 gives "160/320" and a bar
                // value of 0.5. The float casts keep the fraction, which integer division would
                // lose. A NEXT_TH outside 1 to 12 keeps the cap that NextLevel set.
                mNextMaxPoint = NextPoint (mNextLevel);

                mRemainingPoint = int.Parse(Info ["REMAINING_POINT"]);
                mChargeLabel.text = mRemainingPoint.ToString() + "/" + mNextMaxPoint.ToString();
                mChargeBar.value = (float)mRemainingPoint / (float)mNextMaxPoint;
                mGetItemLevel = mServerLevel.ToString ();
                RefreshInfo ();
            }
        }
    }

    public void ButtonActionGetReward()
    {
        if (mState) {
            mState = false;
            StartCoroutine (InappRewardGetItem ());
        }
    }

    public IEnumerator InappRewardGetItem()
    {
        // "th" carries the tier taken from the last successful info response.
        WWWForm form = new WWWForm ();
        form.AddField ("userId", mUserCode);
        form.AddField ("event_type", "inapp");
        form.AddField ("th", mGetItemLevel);

        WWW www = new WWW ("http://api.game.example:8888/event_accumulate/getReword", form);
        yield return www;

        // An empty response restores mState so the player can tap again. Any other response shows
        // the server message for 3 seconds. When the status is "1", CustomStart reloads and sets
        // mState from fresh data; with any other status, mState stays false.
        if (www.text != string.Empty) {
            var JsonTemp = new JSONObject (www.text);
            string Status = JsonTemp.GetField ("status").ToString ();
            Status = Status.Replace ("\"", string.Empty);

            if (Status == "1") {
                CustomStart ();
            }
            string Message = JsonTemp.GetField ("message").ToString ();
            Message = Message.Replace ("\"", string.Empty);

            mShopController.mMainController.ShowSysMessage (Message, 3f);
        } else {
            mState = true;
        }
    }

    public void ButtonActionInfoPopup()
    {
        // The stamp count is the claimed tier minus one. For example, mGetItemLevel "5" switches
        // on indices 0 to 3. A failed parse leaves 0, which gives -1 and no stamps. Tier 13
        // together with 11 stamps is raised to 12. Stamps are only switched on here; closing does
        // not switch them off.
        if (!mInfoPopup.activeSelf) {
            mInfoPopup.SetActive (true);
            int itemLevel = 0;
            int.TryParse (mGetItemLevel, out itemLevel);
            int stampCount = itemLevel - 1;
            if (mNextLevel == 13 && stampCount == 11) {
                stampCount = 12;
            }
            for (int i = 0; i < mInfoStampObj.Count; i++) {
                if (i < stampCount) {
                    mInfoStampObj [i].SetActive (true);
                }
            }
        }
    }

    public void ButtonActionCloseInfoPopup()
    {
        if (mInfoPopup.activeSelf) {
            mInfoPopup.SetActive (false);
        }
    }

    /// <summary>
    /// Hides all three reward slots, then shows one chosen by mNextLevel. Slot 0 is a box with a
    /// top and bottom sprite pair, slot 1 a gem sprite, and slot 2 has no sprite set.
    /// mRewardInfoLabel describes the current tier's reward and mNextInfoLabel the following
    /// tier's. mRewardList needs at least three entries.
    /// </summary>
    void RefreshInfo()
    {
        mRewardList [0].SetActive (false);
        mRewardList [1].SetActive (false);
        mRewardList [2].SetActive (false);

        //level : 1
        if (mNextLevel == 1) {
            mRewardList [0].SetActive (true);
            mBoxTopSprite.spriteName = "box_A_2";
            mBoxBottomSprite.spriteName = "box_A_1";

            // The Text_1_84 template has [VALUE] filled with the current count. The next tier's
            // count is then made by replacing that number in the filled text, for example "1" with
            // "3".
            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "1");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_85") + t1;
            t1 = t1.Replace ("1","3");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_85") + t1; 
        }
        //level : 2
        else if (mNextLevel == 2) {
            mRewardList [0].SetActive (true);
            mBoxTopSprite.spriteName = "box_A_2";
            mBoxBottomSprite.spriteName = "box_A_1";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "3");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_85") + t1;
            t1 = t1.Replace ("3","50");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_212") + t1; 
        }
        //level : 3
        else if (mNextLevel == 3) {
            mRewardList [1].SetActive (true);
            mGemSprite.spriteName = "Ui_Icon_Shop_Dia_02";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "50");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_212") + t1;
            t1 = t1.Replace ("50","3");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_376") + t1; 
        }
        //level : 4
        else if (mNextLevel == 4) {
            mRewardList [0].SetActive (true);
            mBoxTopSprite.spriteName = "box_S_2";
            mBoxBottomSprite.spriteName = "box_S_1";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "3");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_376") + t1;

            // Tiers 4 and 5 both give 3, so the filled text is reused unchanged.
            mNextInfoLabel.text = LO.UILabelString ("Text_1_378")+ t1; 
        }
        //level : 5
        else if (mNextLevel == 5) {
            mRewardList [0].SetActive (true);
            mBoxTopSprite.spriteName = "box_W_2";
            mBoxBottomSprite.spriteName = "box_W_1";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "3");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_378") + t1;
            t1 = t1.Replace ("3","2");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_652") + t1; 
        }
        //level : 6
        else if (mNextLevel == 6) {
            mRewardList [0].SetActive (true);
            mBoxTopSprite.spriteName = "box_A_2";
            mBoxBottomSprite.spriteName = "box_A_1";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "1");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_652") + t1;
            t1 = t1.Replace ("1","1");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_702") + t1; 
        }
        //level : 7
        else if (mNextLevel == 7) {
            mRewardList [2].SetActive (true);

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "1");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_702") + t1;
            t1 = t1.Replace ("1","800");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_212") + t1; 
        }
        //level : 8
        else if (mNextLevel == 8) {
            mRewardList [1].SetActive (true);
            mGemSprite.spriteName = "Ui_Icon_Shop_Dia_02";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "800");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_212") + t1;
            t1 = t1.Replace ("800","4");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_703") + t1; 
        }
        //level : 9
        else if (mNextLevel == 9) {
            mRewardList [0].SetActive (true);
            mBoxTopSprite.spriteName = "box_A_2";
            mBoxBottomSprite.spriteName = "box_A_1";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "4");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_703") + t1;
            t1 = t1.Replace ("4","3");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_702") + t1; 
        }
        //level : 10
        else if (mNextLevel == 10) {
            mRewardList [2].SetActive (true);

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "3");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_702") + t1;
            t1 = t1.Replace ("3","200");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_396") + t1; 
        }
        //level : 11
        else if (mNextLevel == 11) {
            mRewardList [1].SetActive (true);
            mGemSprite.spriteName = "Ui_Icon_Shop_Dia_04";

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "200");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_396") + t1;
            t1 = t1.Replace ("200","7");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_702") + t1; 
        }
        //level : 12
        else if (mNextLevel == 12) {
            mRewardList [2].SetActive (true);

            string t1 = LO.UILabelString ("Text_1_84");
            t1 = t1.Replace ("[VALUE]", "7");
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_702") + t1;

            // Tier 12's next line is Text_1_704 alone, with no count.
            mNextInfoLabel.text = LO.UILabelString ("Text_1_704"); 
        }
        //level : 13
        else {
            mRewardList [2].SetActive (true);
            mRewardInfoLabel.text = LO.UILabelString ("Text_1_714");
            mNextInfoLabel.text = LO.UILabelString ("Text_1_704"); 
        }
    }

    /// <summary>
    /// Maps a cumulative total to a tier. Each threshold is the running sum of the caps, for
    /// example 40, 40+80=120, 120+185=305. As a side effect it sets mNextMaxPoint to the tier's
    /// width. Negative totals give tier 1. A total of 11995 or more gives 13 with cap 2600 and sets
    /// mRemainingPoint to the total.
    /// </summary>
    int NextLevel(int _total)
    {
        if (_total < 40) {
            mNextMaxPoint = 40;
            return 1;
        }
        else if (_total < 120) {
            mNextMaxPoint = 80;
            return 2;
        }
        else if (_total < 305) {
            mNextMaxPoint = 185;
            return 3;
        }
        else if (_total < 625) {
            mNextMaxPoint = 320;
            return 4;
        }
        else if (_total < 1105) {
            mNextMaxPoint = 480;
            return 5;
        }
        else if (_total < 1775) {
            mNextMaxPoint = 670;
            return 6;
        }
        else if (_total < 2665) {
            mNextMaxPoint = 890;
            return 7;
        }
        else if (_total < 3845) {
            mNextMaxPoint = 1180;
            return 8;
        }
        else if (_total < 5345) {
            mNextMaxPoint = 1500;
            return 9;
        }
        else if (_total < 7195) {
            mNextMaxPoint = 1850;
            return 10;
        }
        else if (_total < 9395) {
            mNextMaxPoint = 2200;
            return 11;
        }
        else if (_total < 11995) {
            mNextMaxPoint = 2600;
            return 12;
        }
        else {
            mNextMaxPoint = 2600;
            mRemainingPoint = _total;
            return 13;
        }
    }

    /// <summary>
    /// Gives the same per-tier caps as NextLevel. For a level outside 1 to 12 it returns whatever
    /// mNextMaxPoint already holds.
    /// </summary>
    int NextPoint(int _level)
    {
        if (_level == 1) {
            mNextMaxPoint = 40;
        } else if (_level == 2) {
            mNextMaxPoint = 80;
        } else if (_level == 3) {
            mNextMaxPoint = 185;
        } else if (_level == 4) {
            mNextMaxPoint = 320;
        } else if (_level == 5) {
            mNextMaxPoint = 480;
        } else if (_level == 6) {
            mNextMaxPoint = 670;
        } else if (_level == 7) {
            mNextMaxPoint = 890;
        } else if (_level == 8) {
            mNextMaxPoint = 1180;
        } else if (_level == 9) {
            mNextMaxPoint = 1500;
        } else if (_level == 10) {
            mNextMaxPoint = 1850;
        } else if (_level == 11) {
            mNextMaxPoint = 2200;
        } else if (_level == 12) {
            mNextMaxPoint = 2600;
        }
        return mNextMaxPoint;
    }
    #endregion
}
