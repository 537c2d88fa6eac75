/*
 * Shows one hero slot as either filled or empty. A non-null, non-empty info dictionary turns on
 * the filled object and shows icon, level, attack-type sprite, localized type text, colored class
 * and upgrade count. Null or empty input shows only the empty object. Display data comes from the
 * "Hero" XML table, looked up by the dictionary's "Key".
 */
using UnityEngine;
using System.Collections.Generic;

public class csPvpHeroServerList : MonoBehaviour
{
    public GameObject mYesObj;              // 가지고있음표시.
    public GameObject mNoObj;               // 못가지고있음 표시.

    public UIButton mSelectHeroImage;       // 선택된 영웅이미지
    public UILabel mSelectHeroLevel;        // 선택된 영웅레벨.
    public UISprite mSelectHeroType;        // 선택된 영웅타입.
    public UILabel mSelectHeroTypeLabel;    // 선택된 영웅타입텍스트.
    public UILabel mSelectHeroClass;        // 선택된 영웅클래스
    public UILabel mSelectHeroStrong;       // 선택된 영웅강화



    public void
        RefreshList(Dictionary<string,string> _info)
    {
        
        if (_info != null)
        {

            if (_info.Count > 0)
            {
                mYesObj.SetActive(true);
                mNoObj.SetActive(false);
                // The instance dictionary supplies Level and HeroUpGradeCount; the XML lookup
                // supplies Icon, AttackType, the Type_ column and Class.
                Dictionary<string, string> heroInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _info["Key"]);
                string currneeLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");

                // An empty stored language falls back to "kr"; the result picks the "Type_" column
                // read below.
                if (currneeLanguage == string.Empty) currneeLanguage = "kr";

                //캐릭터 이미지
                mSelectHeroImage.normalSprite = heroInfo["Icon"];


                //레벨
                mSelectHeroLevel.text = "Lv." + _info["Level"];

                //공격타입 확인  
                mSelectHeroType.spriteName = "Ui_WeaponType_" + heroInfo["AttackType"];

                //원거리 근거리 체크
                mSelectHeroTypeLabel.text = heroInfo["Type_" + currneeLanguage] as string;

                //클래스 설정
                mSelectHeroClass.text = ConverterClass(heroInfo["Class"]);

                //강화
                mSelectHeroStrong.text = "+" + _info["HeroUpGradeCount"];
            }
            else
            {
                mYesObj.SetActive(false);
                mNoObj.SetActive(true);
            }
        }
        else
        {
            mYesObj.SetActive(false);
            mNoObj.SetActive(true);
        }
    }

    /// <summary>
    /// Wraps C, B, A, S and SS in an NGUI color tag; other grades pass through unchanged.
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
