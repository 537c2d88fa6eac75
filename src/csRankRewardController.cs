/*
 * Fetches and shows the player's past ranking rewards for two ranking types, labelled Devil ("M")
 * and Heaven ("C"). ShowRankReward starts the ServerAgoRankReward coroutine only when the player
 * has a cloud unique key, and closes the popup otherwise. The coroutine downloads the ranking JSON
 * and, on status "1", commits the pending rank end time. For each type present it shows rank and
 * top-percent, then looks up gem and box amounts through GemCount and BoxCount and adds them as
 * local mails. GemCount and BoxCount use the same bracket rules and read different fields of the
 * "RankReward" table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Valvivel.JSON;

public class csRankRewardController : MonoBehaviour
{
	public csMainGameController mMainController = null;
	public UILabel mDevilRankLabel = null;
	public UILabel mDevilInTopLabel = null;
	public UILabel mDevilGemLabel = null;
	public UILabel mDevilBoxLabel = null;

	public UILabel mHeavenRankLabel = null;
	public UILabel mHeavenInTopLabel = null;
	public UILabel mHeavenRainbowLabel = null;
	public UILabel mHeavenBoxLabel = null;

	public void ShowRankReward()
	{
		string uniqName = csStringUtill.GetUniqueKeyCloud();
		if(uniqName != string.Empty)
		{
			// The coroutine's request uses the same unique key, so without one there is nothing to
			// ask for.
			StartCoroutine(ServerAgoRankReward());
		}
		else
		{
			ButtonActionClose();
		}
	}

	public IEnumerator ServerAgoRankReward()
	{
		WWW www = new WWW("http://api.game.example:8888/rank/pastRank?userId=" + csStringUtill.GetUniqueKeyCloud());
		yield return www;
		// A failed request is treated like an empty body, which leads to the "-1" status below.
		string tempJson = string.IsNullOrEmpty(www.error) ? www.text : string.Empty;
		www.Dispose();
		JSONObject JsonTemp = new JSONObject(tempJson);
		JSONObject StatusField = string.IsNullOrEmpty(tempJson) ? null : JsonTemp.GetField("status");
		// A missing body or missing status field becomes "-1". Quotes are then removed so a JSON
		// string status compares equal to "1".
		string Status = StatusField != null ? StatusField.ToString() : "-1";
		Status = Status.Replace("\"", string.Empty);
		Dictionary<string, string> Devil = null;
		Dictionary<string, string> Heaven = null;
		if(Status == "1")
		{
			// On success, the pending "TempRankEndTime" is moved into "RankEndTime" and then
			// cleared, so the pending value is used only once.
			csPlayerSecure.GetInstance().SetString("RankEndState", "N");

			string EndTime = csPlayerSecure.GetInstance().GetString("TempRankEndTime");
			csPlayerSecure.GetInstance().SetString("RankEndTime", EndTime);
			csPlayerSecure.GetInstance().SetString("TempRankEndTime", string.Empty);

			if(JsonTemp.GetField("M").Count > 0)
			{
				Devil = JsonTemp.GetField("M").ToDictionary();
			}
			if(JsonTemp.GetField("C").Count > 0)
			{
				Heaven = JsonTemp.GetField("C").ToDictionary();
			}
			if(Devil != null)
			{
				mDevilRankLabel.text = Devil["RANK"];
				float TempPer = float.Parse(Devil["PERSENTAGE"], CultureInfo.InvariantCulture);
				// The percentage is truncated to an int, and 0 is raised to 1. Example: "0.4"
				// gives 0, then 1, shown as "1%", which falls into the 1–5 bracket.
				int Per = (int)TempPer;
				if(Per == 0) Per = 1;
				mDevilInTopLabel.text = Per.ToString() + "%";
				string Gem = GemCount("M", int.Parse(Devil["RANK"]), Per);
				string Box = BoxCount("M", int.Parse(Devil["RANK"]), Per);
				mDevilGemLabel.text = Gem;
				mDevilBoxLabel.text = "x" + Box;

				// Each reward is added as a local mail, one for gems and one for boxes. The box
				// grade is "SS" here and "W" for the other ranking.
				csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_594"), LO.UILabelString("Text_1_518"), "Gem", "C", Gem);
				csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_594"), LO.UILabelString("Text_1_518"), "ItemBox", "SS", Box);
			}
			else
			{
				mDevilRankLabel.text = "-";
				mDevilInTopLabel.text = "-";
				mDevilGemLabel.text = "0";
				mDevilBoxLabel.text = "x0";
			}
			if(Heaven != null)
			{
				mHeavenRankLabel.text = Heaven["RANK"];
				float TempPer = float.Parse(Heaven["PERSENTAGE"], CultureInfo.InvariantCulture);
				int Per = (int)TempPer;
				if(Per == 0) Per = 1;
				mHeavenInTopLabel.text = Per.ToString() + "%";
				string Gem = GemCount("C", int.Parse(Heaven["RANK"]), Per);
				string Box = BoxCount("C", int.Parse(Heaven["RANK"]), Per);
				mHeavenRainbowLabel.text = Gem;
				mHeavenBoxLabel.text = "x" + Box;

				csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_595"), LO.UILabelString("Text_1_518"), "RainBow", "C", Gem);
				csSolrofenMailController.AddLocalMail(LO.UILabelString("Text_1_595"), LO.UILabelString("Text_1_518"), "ItemBox", "W", Box);
			}
			else
			{
				mHeavenRankLabel.text = "-";
				mHeavenInTopLabel.text = "-";
				mHeavenRainbowLabel.text = "0";
				mHeavenBoxLabel.text = "x0";
			}
		}
		else if(Status == "-1")
		{
			mDevilRankLabel.text = "-";
			mDevilInTopLabel.text = "-";
			mDevilGemLabel.text = "0";
			mDevilBoxLabel.text = "x0";
			mHeavenRankLabel.text = "-";
			mHeavenInTopLabel.text = "-";
			mHeavenRainbowLabel.text = "0";
			mHeavenBoxLabel.text = "x0";
		}
	}

	/// <summary>
	/// Rank 1 and ranks 2–10 have fixed rows. Any other rank is bracketed by percentage, for
	/// example rank 57 at 14% uses row "11-20_M". A percentage outside 1–100 matches no bracket and
	/// returns an empty string.
	/// </summary>
	private string GemCount(string _type, int _rank, int _per)
	{
		string count = string.Empty;
		switch(_rank)
		{
		case 1:
			count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-1_" + _type, "Rewordgem");
			break;
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "2-10_" + _type, "Rewordgem");
			break;
		default:
			if(_per >= 1 && _per <= 5)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-5_" + _type, "Rewordgem");
			}
			else if(_per >= 6 && _per <= 10)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "6-10_" + _type, "Rewordgem");
			}
			else if(_per >= 11 && _per <= 20)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "11-20_" + _type, "Rewordgem");
			}
			else if(_per >= 21 && _per <= 50)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "21-50_" + _type, "Rewordgem");
			}
			else if(_per >= 51 && _per <= 80)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "51-80_" + _type, "Rewordgem");
			}
			else if(_per >= 81 && _per <= 100)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "81-100_" + _type, "Rewordgem");
			}
			break;
		}
		return count;
	}
	private string BoxCount(string _type, int _rank, int _per)
	{
		string count = string.Empty;
		switch(_rank)
		{
		case 1:
			count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-1_" + _type, "Rewordbox");
			break;
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "2-10_" + _type, "Rewordbox");
			break;
		default:
			if(_per >= 1 && _per <= 5)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "1-5_" + _type, "Rewordbox");
			}
			else if(_per >= 6 && _per <= 10)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "6-10_" + _type, "Rewordbox");
			}
			else if(_per >= 11 && _per <= 20)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "11-20_" + _type, "Rewordbox");
			}
			else if(_per >= 21 && _per <= 50)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "21-50_" + _type, "Rewordbox");
			}
			else if(_per >= 51 && _per <= 80)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "51-80_" + _type, "Rewordbox");
			}
			else if(_per >= 81 && _per <= 100)
			{
				count = csGameInfoController.GetInstance().GetItemXmlInfo("RankReward", "81-100_" + _type, "Rewordbox");
			}
			break;
		}
		return count;
	}

	public void ButtonActionClose()
	{
		mMainController.mPopupState = false;
		Destroy(this.gameObject);
	}
}
