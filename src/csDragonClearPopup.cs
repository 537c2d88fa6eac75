/*
 * Fills a five-slot clear-reward popup from parallel type and count lists, and ends the dragon map
 * game through its controller when OK is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDragonClearPopup : MonoBehaviour
{
    public csDragonMapController mDragonController;
    public List<GameObject> mNoneBaseList = new List<GameObject>();
    public List<GameObject> mGetBaseList = new List<GameObject>();
    public List<UISprite> mGetItemTypeList = new List<UISprite>();
    public List<UILabel> mGetItemCountList = new List<UILabel>();
    public void ShowClearReward(List<string> _typeList, List<string> _typeCount)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (_typeList.Count > i)
            {
                // Only slots from the third on take a sprite name; the first two get just their
                // count text.
                if (i >= 2)
                {
                    mGetItemTypeList[i].spriteName = _typeList[i];
                }
                mGetItemCountList[i].text = _typeCount[i];
            }
            else
            {
                // The base lists are indexed from the third slot, hence i - 2: with three types,
                // slots i = 3 and 4 use entries 1 and 2 and show the empty base.
                mNoneBaseList[i - 2].SetActive(true);
                mGetBaseList[i - 2].SetActive(false);
            }
        }
    }

    public void ButtonActionOk()
    {
        mDragonController.TimeOverGameEnd();
    }

}
