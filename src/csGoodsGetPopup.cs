/*
 * Fills a popup with a title and two name/value rows, then on close may open one follow-up panel
 * before destroying itself. SettingPopup sets every label and the second row's icon, so it is
 * called before the popup is shown. ButtonActionClose uses mIsMonth and stored player strings to
 * choose at most one of three panels, places it under the main controller's center anchor, and
 * then always destroys this popup.
 */
using UnityEngine;

public class csGoodsGetPopup : MonoBehaviour
{
	public UILabel mTitleLabel = null;
	public UILabel mFirstNameLabel = null;
	public UILabel mFirstValueLabel = null;
	public UILabel mSecondNameLabel = null;
	public UILabel mSecondValueLabel = null;
	public UISprite mSecondValueSprite = null;
	public csMainGameController mMainController = null;
    public bool mIsMonth = false;

	public void SettingPopup(string _title, string _1stName, string _1stValue, string _2ndName, string _2ndValue, string _2ndSprite)
	{
		mTitleLabel.text = _title;
		mFirstNameLabel.text = _1stName;
		mFirstValueLabel.text = _1stValue;

		mSecondNameLabel.text = _2ndName;
        // The second value gets an NGUI color tag chosen by sprite name: one for "Ui_Icon_Dia",
        // the other for any other name, including an empty one.
        if (_2ndSprite == "Ui_Icon_Dia")
        {
            mSecondValueLabel.text = "[50ECFFFF]" + _2ndValue;
        }
        else
        {
            mSecondValueLabel.text = "[FFEBBDFF]" + _2ndValue;
        }
		mSecondValueSprite.spriteName = _2ndSprite;
	}

	public void ButtonActionClose()
	{
        // Without mIsMonth no panel opens. With it, the checks run in this order: the time reward
        // panel when QuitRewardState is "Y"; otherwise, only if a cloud key exists, the nickname
        // panel for an empty, "-" or "NoName" nickname, or else the rank reward panel when
        // RankEndState is "Y".
        if (mIsMonth)
        {
            string _end = csPlayerSecure.GetInstance().GetString("QuitRewardState");
            if (_end == "Y")
            {
                GameObject LastSlot = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/TimeRewardPanel", string.Empty);
                LastSlot.transform.parent = mMainController.mAnchor_Center;
                // Unlike the other two panels, this one has its world position set rather than its
                // local position, and mPopupState is left unchanged.
                LastSlot.transform.position = Vector3.zero;
                LastSlot.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
                LastSlot.GetComponent<csTimeRewardPopup>().mMainController = mMainController;
            }
            else
            {
                string key = csStringUtill.GetUniqueKeyCloud();
                if (key != string.Empty)
                {
                    string nickName = csPlayerSecure.GetInstance().GetString("UserNickName");
                    if (nickName == string.Empty || nickName == "-" || nickName == "NoName")
                    {
                        // mPopupState is raised before the nickname or rank panel is spawned.
                        mMainController.mPopupState = true;
                        GameObject LastSlot = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/NickName_Panel", string.Empty);
                        LastSlot.transform.parent = mMainController.mAnchor_Center;
                        LastSlot.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
                        LastSlot.transform.localPosition = Vector3.zero;

                        LastSlot.GetComponent<csNickNameCreateController>().mMainController = mMainController;
                    }
                    else
                    {
                        string check = csPlayerSecure.GetInstance().GetString("RankEndState");
                        if (check == "Y")
                        {
                            mMainController.mPopupState = true;
                            GameObject LastSlot = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/RankRewardPanel", string.Empty);
                            LastSlot.transform.parent = mMainController.mAnchor_Center;
                            LastSlot.transform.localScale = new Vector3(1.0F, 1.0F, 1.0F);
                            LastSlot.transform.localPosition = Vector3.zero;

                            LastSlot.GetComponent<csRankRewardController>().mMainController = mMainController;
                            // ShowRankReward is called only after mMainController has been
                            // assigned on the new panel.
                            LastSlot.GetComponent<csRankRewardController>().ShowRankReward();
                        }
                    }
                }
            }
        }
		// Destroy runs on every path, so the popup closes even when no follow-up panel opens.
		Destroy(gameObject);
	}
}
