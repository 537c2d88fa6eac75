/*
 * Represents one owned hero in the PVP hero picker grid. RefreshList shows or hides the cell and
 * its selected marker. The set button asks the owning popup to register the hero at this cell's
 * index, and the info button opens a hero book panel under the main controller's center anchor.
 */
using UnityEngine;


public class csPvpHeroSettingList : MonoBehaviour
{
    public csPvpHeroSettingPopup mHeroSettingPopup;

    public UISprite mHeroImage;             //캐릭터 이미지.
    public GameObject mSelectObj;           //선택상태이미지.

    private int mIndex;                     //리스트 인덱스
    private string mHeroKey = string.Empty; // 영웅 키값.

    public void
        RefreshList(string _key,int _index, bool _select=false)
    {
        // An empty key means this cell has no hero, so the whole cell is hidden and its marker
        // cleared.
        if (_key != string.Empty)
        {
            this.gameObject.SetActive(true);
            mHeroKey    = _key;
            mIndex      = _index;
            mHeroImage.spriteName = csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "SlotIcon");

            if (_select == true)
            {
                mSelectObj.SetActive(true);
            }
            else
            {
                mSelectObj.SetActive(false);
            }

        }
        else
        {
            this.gameObject.SetActive(false);
            mSelectObj.SetActive(false);
        }
    }

    //영웅 세팅 버튼 액션
    public void
        ButtonActionHeroSet()
    {

        // These four hero keys are refused outright; every other key is passed to the popup.
        if (mHeroKey != "Hero_36" && mHeroKey != "Hero_47" && mHeroKey != "Hero_58" && mHeroKey != "Hero_73")
        {
            // When this returns false the marker is left as it was and the message below is shown
            // instead.
            bool check = mHeroSettingPopup.HeroSet(mHeroKey, mIndex);          // 값 설정하기.

            if (check == true)
            {
                mSelectObj.SetActive(true);                     // 셀렉트 이미지 활성화.
            }
            else
            {
                // 이미 등록된 영웅입니다 .
                mHeroSettingPopup.mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_720"), 3f);
            }
        }
        else
        {
            // PVP에서는 비활성 영웅입니다.
            mHeroSettingPopup.mController.mMainController.ShowSysMessage(LO.UILabelString("Text_1_722"), 3f);
        }

    }

    //영웅 상세정보 버튼 액션.
    public void
        ButtonActionShowInfo()
    {
        GameObject mainObj = GameObject.Find("MainController");

        // The panel is opened only if an object named MainController exists in the scene;
        // otherwise the button does nothing.
        if (mainObj != null)
        {
            csMainGameController mainController = mainObj.GetComponent<csMainGameController>();

            mainController.mPopupState = true;

            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroBookPanel", string.Empty);

            obj.transform.parent = mainController.mAnchor_Center;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);

            csHeroInfoBookController script = obj.GetComponent<csHeroInfoBookController>();

            // The new panel is stored in the popup controller and given the main controller before
            // it shows this hero.
            mainController.mPopupController.mPopupBase_1 = script;

            script.mMainController = mainController;

            script.ShowMaxHeroBookInfo(mHeroKey, string.Empty);
        }
    }
}
