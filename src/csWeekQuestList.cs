/*
 * One row of the week quest list: ShowList reads the stored reward flag, count and max count for a
 * key and sets the clear mark, progress bar and title; key "0" is a summary row counting rewarded
 * quests. ButtonActionInfo passes the key and row index to the base controller.
 */
using UnityEngine;

public class csWeekQuestList : MonoBehaviour
{
	public csWeekQuestBaseController mBaseController;
	
	public GameObject mClearObj;
	public UISprite mIconSprite;
	public UILabel mTitleLabel;
	public GameObject mProgressObj;
	public UISlider mProgressBar;
	public GameObject mMaxProgressObj;
	public UISlider mMaxProgressBar;
	public UILabel mCountLabel;

	private string mKey = string.Empty;

	private int mIndex = 0;

	public void ShowList(string _key, int _index)
	{
		mIndex = _index;

		string tLangauge = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(tLangauge == string.Empty)
			tLangauge = "kr";
		
		mKey = _key;
		mIconSprite.spriteName = "Icon_Week_" + mKey;
		
		// Stored keys are "WeekQuset_0" plus the key, so key "3" reads "WeekQuset_03_Count" and
		// key "12" reads "WeekQuset_012_Count".
		if(mKey != "0")
		{
			string tRewardGet = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + mKey + "_RewardGet");
			if(tRewardGet == "Y")
				mClearObj.SetActive(true);
			
			string tMaxCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_MaxCount");
			// Stored values carry a "Count_" prefix, e.g. "Count_5" becomes "5".
			tMaxCount = tMaxCount.Replace("Count_", string.Empty);
			
			string tCount = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + _key + "_Count");
			tCount = tCount.Replace("Count_", string.Empty);
			
			// A missing count or max count shows as 0.
			if(tCount == string.Empty)
				tCount = "0";
			if(tMaxCount == string.Empty)
				tMaxCount = "0";

			mCountLabel.text = tCount + "/" + tMaxCount;
			
			int tMaxCountInt = int.Parse(tMaxCount);
			int tCountInt = int.Parse(tCount);
			
			// A max of 0 gives 0 instead of dividing by zero; 3 of 6 gives 0.5, and 1 or more
			// switches to the full bar.
			float tBarValue = tMaxCountInt > 0 ? (float)tCountInt/(float)tMaxCountInt : 0f;
			
			if(tBarValue >= 1)
			{
				mMaxProgressObj.SetActive(true);
				mProgressObj.SetActive(false);
			}
			else
			{
				mMaxProgressObj.SetActive(false);
				mProgressObj.SetActive(true);
				mProgressBar.value = tBarValue;
			}
			
			mTitleLabel.text = csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", mKey, "Title_" + tLangauge);
		}
		else
		{
			string tRewardGet = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + mKey + "_RewardGet");
			if(tRewardGet == "Y")
				mClearObj.SetActive(true);
			
			string title = LO.UILabelString("Text_1_572");
			title = title.Replace("\n", " ");
			mTitleLabel.text = title;

			int clearCount = 0;
			// The summary counts "Y" reward flags for keys 1 to 12 and measures them against 7,
			// e.g. 4 gives 4/7, about 0.57; 7 or more shows the full bar.
			for(int i = 1; i < 13; ++i)
			{
				string tRewardGet2 = csPlayerSecure.GetInstance().GetString("WeekQuset_0" + i + "_RewardGet");
				if(tRewardGet2 == "Y")
					clearCount += 1;
			}

			float tBarValue = (float)clearCount/(float)7;
			
			if(clearCount >= 7)
			{
				mMaxProgressObj.SetActive(true);
				mProgressObj.SetActive(false);
			}
			else
			{
				mMaxProgressObj.SetActive(false);
				mProgressObj.SetActive(true);
				mProgressBar.value = tBarValue;
			}
			
			mCountLabel.text = clearCount + "/7";
		}
	}

	public void ButtonActionInfo()
	{
		mBaseController.ShowInfo(mKey, mIndex);
	}
}
