/*
 * One village list entry that holds its XML row and index. Its reset button opens the charge popup
 * under the main controller's center anchor and passes it the main controller, index and count.
 */
using UnityEngine;
using System.Collections.Generic;

public class csVillageList : MonoBehaviour
{
    public csVillageController mVillageController;

    public GameObject mLockObj;
    public GameObject mUnLockObj;
    public UILabel mLockOpenLabel;

    public UILabel mNameLabel;
    public UILabel mCountLabel;
    public UILabel mTimeLabel;

    public UISprite mGetValueSprite;
    public UILabel  mGetValueLabel;

    public Dictionary<string, string> mXmlInfo = new Dictionary<string,string>();

    public string mIndex = string.Empty;
    public string mCount = string.Empty;
    
    //횟수 회복 버튼
     public void
        ButtonActionCountReset()
     {
         // The count is copied from the XML row on each press, so mXmlInfo must contain the
         // "Count" key.
         mCount = mXmlInfo["Count"];

         GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/ArbeitChargePopupPanel", string.Empty);

         obj.transform.parent = mVillageController.mMainController.mAnchor_Center;
         obj.transform.localScale = new Vector3(1f, 1f, 1f);
         obj.transform.position = Vector3.zero;

         obj.GetComponent<csArbeitChargePopup>().ShowPopup(mVillageController.mMainController, mIndex, mCount);
     }
}
