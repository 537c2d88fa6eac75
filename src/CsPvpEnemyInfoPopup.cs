/*
 * Fills a popup with up to three enemy heroes from a list of info dictionaries, and looks up each
 * hero's display data by its "Key" in the "Hero" XML table. Slot 0 is always shown. Slots 1 and 2
 * each have an empty-state object and a filled-state object, toggled by whether that entry exists
 * and is non-empty. Class grades are turned into colored labels by a private helper.
 */
using UnityEngine;
using System.Collections.Generic;



public class csPvpEnemyInfoPopup : MonoBehaviour
{
    public UILabel mEnemyCountLabel;

    public List<UISprite> mEnemyInfoSprite  = new List<UISprite>();
    public List<UISprite> mENemyInfoType    = new List<UISprite>();
    public List<UILabel> mEnemyInfoLevel    = new List<UILabel>();
    public List<UILabel> mENemyInfoTypeLabel = new List<UILabel>();
    public List<UILabel> mEnemyInfoClass    = new List<UILabel>();
    public List<UILabel> mEnemyInfoStrong   = new List<UILabel>();

    /// <summary>
    /// These two lists are indexed by slot minus one, because slot 0 has no empty or filled
    /// toggles.
    /// </summary>
    public List<GameObject> mNoneObj        = new List<GameObject>();
    public List<GameObject> mOnObj          = new List<GameObject>();

    List<Dictionary<string, string>> mEnemyInfo = new List<Dictionary<string, string>>();

    public void
        ShowPoup(List<Dictionary<string,string>> _info)
    {
        this.gameObject.SetActive(true);
        mEnemyInfo = _info;
        // The count includes every entry passed in, null or empty ones too, so three entries give
        // "x3".
        mEnemyCountLabel.text = "x" + mEnemyInfo.Count.ToString();

        for (int i = 0; i < 3; i++)
        {
            if (mEnemyInfo.Count > i)
            {
                if (mEnemyInfo[i] != null && mEnemyInfo[i].Count > 0)
                {
                    if(i != 0)
                    {
                        mNoneObj[i - 1].SetActive(false);
                        mOnObj[i - 1].SetActive(true);
                    }
                    Dictionary<string, string> info = csPlayerInfoManager.GetInstance().GetXmlData("Hero", mEnemyInfo[i]["Key"]);
                    
                    
                    string currneeLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

                    // An empty stored language falls back to "kr", which selects the "Type_kr"
                    // column of the hero data read below.
                    if (currneeLanguage == string.Empty) currneeLanguage = "kr";

                    //캐릭터 이미지
                    mEnemyInfoSprite[i].spriteName = info["Icon"];

                    //레벨
                    mEnemyInfoLevel[i].text = "Lv." + mEnemyInfo[i]["Level"];

                    //공격타입 확인  
                    mENemyInfoType[i].spriteName = "Ui_WeaponType_" + info["AttackType"] + "2";

                    //원거리 근거리 체크
                    mENemyInfoTypeLabel[i].text = info["Type_" + currneeLanguage] as string;

                    //클래스 설정
                    mEnemyInfoClass[i].text = ConverterClass(info["Class"]);

                    //강화
                    mEnemyInfoStrong[i].text = "+" + mEnemyInfo[i]["HeroUpGradeCount"];
                }
                else if (i != 0)
                {
                    mNoneObj[i - 1].SetActive(true);
                    mOnObj[i - 1].SetActive(false);
                }

            }
            else if (i != 0)
            {
                mNoneObj[i - 1].SetActive(true);
                mOnObj[i - 1].SetActive(false);
            }
        }

    }

    public void
        ButtonActionClose()
    {
        // Only hides the popup; the stored enemy list stays until the next ShowPoup call replaces
        // it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Prefixes the known grades C, B, A, S and SS with an NGUI color tag; any other value is
    /// returned unchanged.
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
}
