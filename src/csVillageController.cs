/*
 * Shows the village work list and the house hero-count upgrade. RefreshList fills each
 * csVillageList row from the "Arbeit" table entry "Item_Type_<n>". A row is unlocked when its
 * stage is "0" or when the named map stage is stored as cleared. It also shows the reward icon and
 * amount. RefreshHouseCount reads "HouseMaxHeroCount" (default 2) and derives the gem price of the
 * next upgrade. ButtonActionHouseCountPlus spends that price to raise the count, up to 7.
 */
using System.Collections.Generic;
using UnityEngine;

public class csVillageController : csPopupBase
{
	public UILabel mCurrentCountLabel = null;
	public UILabel mCountPriceLabel = null;
	public List<csVillageList> mVillageList = new List<csVillageList>();
	/// <summary>
	/// The gem price of the next house upgrade. RefreshHouseCount recalculates it.
	/// </summary>
	private int mCountPrice = 10;

	void OnEnable()
	{
		RefreshList();
		RefreshHouseCount();
	}

	public void RefreshHouseCount()
	{
		string currentCount = csPlayerSecure.GetInstance().GetString("HouseMaxHeroCount");
		currentCount = currentCount.Replace("Count_", string.Empty);
		if(currentCount == string.Empty)
		{
			currentCount = "2";
		}
		mCurrentCountLabel.text = currentCount;
		int countTemp = int.Parse(currentCount);
		// The price grows with each purchase above the base of 2. Counts 3 and 4 cost 20 and 30.
		// Counts 5 and 6 cost 80 and 100. At the base count, the previous price (initially 10) is
		// kept.
		countTemp -= 2;
		if(countTemp > 0)
		{
			if(countTemp < 3)
			{
				mCountPrice = 10 + (countTemp * 10);
			}
			else
			{
				mCountPrice = 20 + (countTemp * 20);
			}
		}
		mCountPriceLabel.text = mCountPrice.ToString();
	}

	public void RefreshList()
	{
		string curLang = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(curLang == string.Empty) curLang = "kr";
		for(int i = 0; i < mVillageList.Count; i++)
		{
			Dictionary<string, string> tempDic = csGameInfoController.GetInstance().GetItemXmlInfo("Arbeit", "Item_Type_" + (i + 1).ToString());
			mVillageList[i].mXmlInfo = tempDic;
			mVillageList[i].mVillageController = this;
			mVillageList[i].mIndex = (i + 1).ToString();
			// A stage of "0" means the row is always unlocked. Otherwise it has the form
			// "<map>_<stage>" and names the stage that must be cleared.
			string tempstr = tempDic["Stage"];
			if(tempstr == "0")
			{
				mVillageList[i].mLockObj.SetActive(false);
				mVillageList[i].mUnLockObj.SetActive(true);
				mVillageList[i].mNameLabel.text = tempDic["Name_" + curLang];
				string productCount = LO.UILabelString("Text_1_260");
				string tempCount = "[E22B3AFF]" + csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + (i + 1).ToString()) + "[-][9B8365FF]";
				productCount = productCount.Replace("[VALUE]", tempCount);
				mVillageList[i].mCountLabel.text = productCount;
				int timeValue = int.Parse(tempDic["Time"]);
				int minTime = timeValue / 60;
				int secTime = timeValue % 60;
				// Formatting a string with D2 does not pad it, so the length checks below add the
				// leading zero. Example: 65 seconds gives "01:05".
				string tempMintStr = string.Format("{0:D2}", minTime.ToString());
				string tempSecoStr = string.Format("{0:D2}", secTime.ToString());
				if(tempMintStr.Length == 1) tempMintStr = "0" + tempMintStr;
				if(tempSecoStr.Length == 1) tempSecoStr = "0" + tempSecoStr;
				mVillageList[i].mTimeLabel.text = tempMintStr + ":" + tempSecoStr;
			}
			else
			{
				string[] limitInfo = tempstr.Split('_');
				string adChecker = string.Empty;
				// A stage part that starts with '0' has its zeros removed, so "3_05" checks the
				// key "Map_3_5_State". The lock label still shows the raw "05".
				if(limitInfo[1][0] == '0')
				{
					adChecker = limitInfo[1].Replace("0", string.Empty);
				}
				else
				{
					adChecker = limitInfo[1];
				}
				string lockState = csPlayerSecure.GetInstance().GetString("Map_" + limitInfo[0] + "_" + adChecker + "_State");
				if(lockState == "Y")
				{
					mVillageList[i].mLockObj.SetActive(false);
					mVillageList[i].mUnLockObj.SetActive(true);
					mVillageList[i].mNameLabel.text = tempDic["Name_" + curLang];
					string productCount = LO.UILabelString("Text_1_260");
					string tempCount = "[E22B3AFF]" + csCashItemInfoManager.GetInstance().GetItemCount("Arbeit_Count_" + (i + 1).ToString()) + "[-][9B8365FF]";
					productCount = productCount.Replace("[VALUE]", tempCount);
					mVillageList[i].mCountLabel.text = productCount;
					int timeValue = int.Parse(tempDic["Time"]);
					int minTime = timeValue / 60;
					int secTime = timeValue % 60;
					string tempMintStr = string.Format("{0:D2}", minTime.ToString());
					string tempSecoStr = string.Format("{0:D2}", secTime.ToString());
					if(tempMintStr.Length == 1) tempMintStr = "0" + tempMintStr;
					if(tempSecoStr.Length == 1) tempSecoStr = "0" + tempSecoStr;
					mVillageList[i].mTimeLabel.text = tempMintStr + ":" + tempSecoStr;
				}
				else
				{
					mVillageList[i].mLockObj.SetActive(true);
					mVillageList[i].mUnLockObj.SetActive(false);
					mVillageList[i].mLockOpenLabel.text = limitInfo[0] + " - " + limitInfo[1] + "Clear";
				}
			}
			// Gem and Honor get their own icon and colour. Every other value type is shown as
			// gold.
			if(tempDic["ValueType"] == "Gem")
			{
				mVillageList[i].mGetValueSprite.spriteName = "Ui_Icon_Dia";
				mVillageList[i].mGetValueLabel.text = "[27FFF2FF]" + tempDic["Value"];
			}
			else if(tempDic["ValueType"] == "Honor")
			{
				mVillageList[i].mGetValueSprite.spriteName = "Ui_Icon_Badge";
				mVillageList[i].mGetValueLabel.text = "[FFC046FF]" + tempDic["Value"];
			}
			else
			{
				mVillageList[i].mGetValueSprite.spriteName = "Ui_Icon_Gold";
				mVillageList[i].mGetValueLabel.text = "[FEEBBDFF]" + tempDic["Value"];
			}
		}
	}

	// 집갯수 증가
	public void ButtonActionHouseCountPlus()
	{
		// Does nothing when the network check fails.
		if(csTimerCheckedUtill.GetInstance().CheckNetwork() == true)
		{
			string currentCount = csPlayerSecure.GetInstance().GetString("HouseMaxHeroCount");
			currentCount = currentCount.Replace("Count_", string.Empty);
			if(currentCount == string.Empty)
			{
				currentCount = "2";
			}
			int countTemp = int.Parse(currentCount);
			// 7 is the highest count that can be bought; at 7 a message is shown instead.
			if(countTemp < 7)
			{
				int havingGem = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));
				if(havingGem >= mCountPrice)
				{
					csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", mCountPrice.ToString(), false);
					countTemp++;
					// The new count is stored with the "Count_" prefix that the readers strip. The
					// price is then recalculated for the next upgrade.
					csPlayerSecure.GetInstance().SetString("HouseMaxHeroCount", "Count_" + countTemp.ToString());
					mMainController.RefreshCharge();
					RefreshHouseCount();
				}
				else
				{
					mMainController.ShowSysMessage(LO.UILabelString("Text_1_127"), 3f);
				}
			}
			else
			{
				mMainController.ShowSysMessage(LO.UILabelString("Text_1_261"), 3f);
			}
		}
	}

	// 기본 닫기버튼
	public override void ButtonActionClose()
	{
		mMainController.mPopupState = false;
		mMainController.mPopupController.ResetState();
		Destroy(this.gameObject);
	}
}
