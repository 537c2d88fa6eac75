/*
 * Shows a PvP result panel. SettingResult picks the panel for the given result code, fills its
 * point, name and reward labels, and credits the honor reward. ButtonActionOk calls the PvP
 * controller's rank-up step and then destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class csPvpResultController : MonoBehaviour
{
    public csPvPController mPvpController;
    public GameObject mWinObj;
    public GameObject mLoseObj;
    public GameObject mDrawObj;
    public List<UILabel> mPvpPointLabel = new List<UILabel>();    
    public List<UILabel> mPvpGetPointLabel = new List<UILabel>();
    public List<UILabel> mHeroNameLabel = new List<UILabel>();
    public List<UILabel> mEnemyNameLabel = new List<UILabel>();

    public void SettingResult(int _result, string _point, string _get, string _heroNick, string _enemyNick) 
    {
        // tIndex picks which panel's labels are filled (0, 1 or 2), so every label list needs at
        // least three entries.
        int tIndex = 0;
        string tText = LO.UILabelString("Text_1_756");
        string tResult = string.Empty;

        // The honor reward is 500 for result 1 or 3, 300 for result 2, and 0 for any other value.
        // Any other value still fills panel 0's name labels and credits "0".
        int tG = 0;
        if(_result == 1)
        {
            mWinObj.SetActive(true);
            mPvpPointLabel[0].text = "[FFC95DFF]" + _point + "[-][F71D00FF](+" + _get + ")[-]";
            tG = 500;
        }
        else if(_result == 2)
        {
            tIndex = 1;
            mLoseObj.SetActive(true);
            // Only result 2 shows the gained amount with a minus sign; results 1 and 3 show it
            // with a plus.
            mPvpPointLabel[1].text = "[FFC95DFF]" + _point + "[-][F71D00FF](-" + _get + ")[-]";
            tG = 300;
        }
        else if(_result == 3)
        {
            tIndex = 2;
            mDrawObj.SetActive(true);
            mPvpPointLabel[2].text = "[FFC95DFF]" + _point + "[-][F71D00FF](+" + _get + ")[-]";
            tG = 500;
        }

        string tPvpHonor = csPlayerSecure.GetInstance().GetString("EVENT_PVPHONOR");
        if(tPvpHonor == "Y")
        {
            // When the stored EVENT_PVPHONOR flag is "Y", the reward doubles; for example, result
            // 2 then credits 600.
            tG *= 2;
        }

        tResult = tG.ToString();

        mHeroNameLabel[tIndex].text = _heroNick;
        mEnemyNameLabel[tIndex].text = _enemyNick;

        csCashItemInfoManager.GetInstance().AddItemCount("CurrentHonor", tResult);

        // The localized text's [VALUE] placeholder receives the same amount that was credited.
        tText = tText.Replace("[VALUE]", tResult);
        mPvpGetPointLabel[tIndex].text = tText;
    }
    
    //확인 버튼 클릭
    public void ButtonActionOk()
    {
        mPvpController.RankUpState();
        Destroy(gameObject);
    }
}
