/*
 * Handles the reward popup for a cleared wanted target. ShowClserPopup reads the stored wanted
 * key, awards that hero, shows its icon and adds fixed amounts of gold, honor and rainbow. HeroGet
 * looks for the hero in the owned list, then the house list, then the house popup list. It totals
 * the stars still needed to reach GradeMax from the hero's upgrade count. If that total exceeds
 * the hero count held, the hero is sent as a local mail; otherwise mHeroNotGetObj is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class csWantedClearController : MonoBehaviour
{
	public UISprite 	mHeroSprite;
	public UILabel			mGoldLabel;
	public UILabel			mHonorLabel;
	public UILabel			mRainbowLabel;

	public csWantedController		mWantedController;
	public GameObject mHeroNotGetObj;
	string	mWantedKey = string.Empty;

	public void ShowClserPopup()
	{
		mWantedKey = csPlayerSecure.GetInstance ().GetString ("WantedKey");

		Dictionary<string, string> wantedHeroDic = csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", mWantedKey);

		HeroGet (mWantedKey);

		// Throws if the hero data has no Icon entry, which would skip the currency grants below.
		mHeroSprite.spriteName = wantedHeroDic["Icon"];
		csCashItemInfoManager.GetInstance ().AddItemCount ("CurrentGold", "100000", false);
		csCashItemInfoManager.GetInstance ().AddItemCount ("CurrentHonor", "2000", false);
		csCashItemInfoManager.GetInstance ().AddItemCount ("CurrentRainBow", "3", false);
	}
	
	public void ButtonActionOk()
	{
		mWantedController.TimeOverGameEnd ();
	}

	void HeroGet(string _hero)
	{
		Dictionary<string, string> heroData = csPlayerInfoManager.GetInstance ().GetXmlData ("Hero", _hero);
		
		bool isHouse = false;
		bool isHousePopup = false;
		int heroCount = 0;
		int upCount = 0;
		int needStarCount = 0;
		
		int idx = csPlayerInfoManager.GetInstance().HaveHeroState (_hero);
		// -1 means not found; each later list is searched only when the earlier one misses.
		if(idx == -1)
		{
			idx = csPlayerInfoManager.GetInstance().HouseHaveHeroState (_hero);
			if(idx != -1) isHouse = true;
			else
			{
				idx = csPlayerInfoManager.GetInstance().HousePopupHaveHeroState(_hero);
				if(idx != -1)	isHousePopup = true;
			}
		}
		
		if(idx != -1)
		{
			if(isHouse)
			{
				// int.Parse throws if the stored value is not an integer.
				heroCount = int.Parse( csPlayerInfoManager.GetInstance().GetHouseHeroInfo(idx, "HeroCount"));
				upCount = int.Parse( csPlayerInfoManager.GetInstance().GetHouseHeroInfo(idx, "HeroUpGradeCount"));
			}
			else if(isHousePopup)
			{
				heroCount = int.Parse( csPlayerInfoManager.GetInstance().GetHousePopupInfo(idx, "HeroCount"));
				upCount = int.Parse( csPlayerInfoManager.GetInstance().GetHousePopupInfo(idx, "HeroUpGradeCount"));
			}
			else{
				heroCount = int.Parse( csPlayerInfoManager.GetInstance().GetHeroInfo(idx, "HeroCount"));
				upCount = int.Parse( csPlayerInfoManager.GetInstance().GetHeroInfo(idx, "HeroUpGradeCount"));
			}
			int maxUp = int.Parse(heroData["GradeMax"]);
			// Steps below 9 cost step+1 stars. For upCount 7 and GradeMax 11 on a HONOR hero, the
			// total is 8 + 9 + 14 + 19 = 50; for any other price type it is 8 + 9 + 10 + 10 = 37.
			for(int i = upCount; i < maxUp; i++)
			{
				if(i < 9)
					needStarCount += i + 1;
				else {
					if(heroData["BuyPriceType"] == "HONOR") needStarCount += (9 + ((i - 8) * 5));
					else needStarCount += 10;
				}
			}
		}
		else {
			// A hero held nowhere has a count of 0, so needing 1 star sends it by mail.
			needStarCount = 1;
		}
		
		// An equal count counts as enough, so only a strict shortfall is mailed.
		if(needStarCount > heroCount) {
			csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_569"), LO.UILabelString("Text_1_615"), "Hero", _hero, "1");
		} else {
			mHeroNotGetObj.SetActive(true);
		}
	}
}
