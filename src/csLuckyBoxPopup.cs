/*
 * Shows a list of stages, with each row's name, HP and cleared marker, plus the entries left out
 * of 3. Rows are filled from the "LuckBox" XML entries luckybox_1, luckybox_2 and onward. Clear
 * flags and the entry count come from persisted strings. Entering goes through Listener with the
 * tag "EnterLuckyBox", which spends one entry and hands the stage to the enemy controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csLuckyBoxPopup : csPopupBase
{
	public UILabel mCountLabel;

	public List<GameObject> mClearObj = new List<GameObject>();

	public List<UILabel> mNameList = new List<UILabel>();

	public List<UILabel> mHpList = new List<UILabel>();

	public List<UILabel> mMaxHpList = new List<UILabel>();

	private int mCount;

	private void OnEnable()
	{
		string language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if (language == string.Empty)
		{
			// Without a stored language, the "kr" name column is used.
			language = "kr";
		}
		// The row count follows mHpList, so mNameList, mMaxHpList and mClearObj need at least as
		// many entries.
		for (int i = 0; i < mHpList.Count; i++)
		{
			Dictionary<string, string> itemXmlInfo = csGameInfoController.GetInstance().GetItemXmlInfo("LuckBox", "luckybox_" + (i + 1).ToString());
			mNameList[i].text = itemXmlInfo["Name_" + language];
			mHpList[i].text = itemXmlInfo["MaxHp"];
			mMaxHpList[i].text = "/" + itemXmlInfo["MaxHp"];
			string clearState = csPlayerSecure.GetInstance().GetString("LuckBoxStage_" + (i + 1) + "_Clear");
			mClearObj[i].SetActive(clearState == "Y");
		}
		string enterCountText = csPlayerSecure.GetInstance().GetString("LuckBoxEnterCount");
		enterCountText = enterCountText.Replace("Count_", string.Empty);
		// Stored as "Count_<n>"; a missing value means all 3 entries remain.
		if (enterCountText == string.Empty)
		{
			enterCountText = "3";
		}
		mCountLabel.text = enterCountText + "/3";
		mCount = int.Parse(enterCountText);
	}

	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (!(_tag == "EnterLuckyBox"))
		{
			return;
		}
		string stage = _info["RESULT"];
		string clearState = csPlayerSecure.GetInstance().GetString("LuckBoxStage_" + stage + "_Clear");
		// Entry needs an uncleared stage and an mCount above zero. The decrement reads the stored
		// count again, so "Count_2" becomes "Count_1".
		if (clearState != "Y" && mCount > 0)
		{
			csPlayerSecure.GetInstance().SetString("LuckyBoxLevel", "Level_" + stage);
			string enterCountText = csPlayerSecure.GetInstance().GetString("LuckBoxEnterCount");
			enterCountText = enterCountText.Replace("Count_", string.Empty);
			if (enterCountText == string.Empty)
			{
				enterCountText = "3";
			}
			int enterCount = int.Parse(enterCountText);
			enterCount--;
			csPlayerSecure.GetInstance().SetString("LuckBoxEnterCount", "Count_" + enterCount.ToString());
			mMainController.mEnemyCreateController.EnterLuckyBox(stage);
			ButtonActionClose();
		}
		else
		{
			mMainController.ShowSysMessage(LO.UILabelString("Text_1_604"));
		}
	}

	public void ButtonActionTestReset()
	{
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_1_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_2_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_3_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_4_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxStage_5_Clear", "N");
		csPlayerSecure.GetInstance().SetString("LuckBoxEnterCount", "Count_3");
		// Running OnEnable again redraws the rows and the count after the reset.
		OnEnable();
	}

	public override void ButtonActionClose()
	{
		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
