using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Valvivel.JSON;

/// <summary>
/// Root of SceneIntro, the first scene: language choice, Google Play sign-in, the server data
/// check, the running events, then the move to the story (new player), the house or the battle.
/// </summary>
public class csIntroController : MonoBehaviour
{
	public csLanguagePopupController mLanguagePopup;
	public csDataVersionCheckPopup mDataVersionCheckPopup;

	// Event switches the server may turn on; the end times are shown by the event popups.
	private static readonly string[] EVENT_KEY = { "EVENT_CHRISTMAS", "EVENT_XMAS2016_BUY", "EVENT_NEWYEAR", "EVENT_HALLOWEEN",
		"EVENT_LUCKYBOX", "EVENT_VALENTINE", "EVENT_VALENTINE_EndTime", "EVENT_GEMUSE", "EVENT_BIG_THREE", "EVENT_RIDDLEBOX",
		"EVENT_GOLDTOP", "EVENT_QUARTZ_EndTime", "EVENT_PVPENTER", "EVENT_PVPHONOR" };

	// The bounty (wanted) boss a player meets before the server has named one.
	private const string FIRST_WANTED_KEY = "Hero_77";

	void Start()
	{
		// The language is asked only while none is saved; its OK button calls CustomStart.
		string _language = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
		if(_language == string.Empty)
		{
			mLanguagePopup.gameObject.SetActive(true);
		}
		else
		{
			mLanguagePopup.gameObject.SetActive(false);
			CustomStart(_language);
		}
	}

	public void CustomStart(string _language)
	{
		Debug.Log("Intro Start Language === " + _language);

		GPGSMng.GetInstance().InitializeGPGS();

		StartCoroutine(CheckDataVersion());
	}

	/// <summary>
	/// With a cloud id, the save kept on the server is compared with this device's; when the
	/// versions differ the player chooses which one to keep, and the popup continues the start.
	/// When the server holds none and this device has game data (a saved hero list, which a new
	/// player's first start lacks), it is posted (as the popup's save) and the returned version kept.
	/// </summary>
	IEnumerator CheckDataVersion()
	{
		string _userId = csStringUtill.GetUniqueKeyCloud();
		if(_userId != string.Empty)
		{
			WWWForm _form = new WWWForm();
			_form.AddField("userId", _userId);

			WWW _www = new WWW("https://api.game.example:8888/check/getGameData", _form);
			yield return _www;

			if(_www.text != string.Empty)
			{
				JSONObject _json = new JSONObject(_www.text);
				string _status = _json.GetField("status").ToString().Replace("\"", string.Empty);
				if(_status == "1")
				{
					string _serverVersion = _json.GetField("SERVER_DATA_VERSION").ToString().Replace("\"", string.Empty);
					Debug.Log("Server Data Version === " + _serverVersion + " Device === " + csStringUtill.GetCurrentUserDataVersion());
					if(_serverVersion != csStringUtill.GetCurrentUserDataVersion())
					{
						string _date = _json.GetField("UPDATE_AT").ToString().Replace("\"", string.Empty);
						mDataVersionCheckPopup.ShowPoup(_date);
						yield break;
					}
				}
				else if(_status == "0" && csDataReadWriteManager.GetInstance().GetStringData("HeroInfo") != string.Empty)
				{
					_form = new WWWForm();
					_form.AddField("userId", _userId);
					_form.AddField("deviceVersion", csStringUtill.GetCurrentUserDataVersion());
					_form.AddField("deviceGameData", csDataReadWriteManager.GetInstance().GetGameData());
					_www = new WWW("https://api.game.example:8888/check/insertGameData", _form);
					yield return _www;
					if(_www.text != string.Empty)
					{
						_json = new JSONObject(_www.text);
						if(_json.GetField("status").ToString().Replace("\"", string.Empty) == "1")
						{
							csStringUtill.SetCurrentUserDataVersion(_json.GetField("SERVER_DATA_VERSION").ToString().Replace("\"", string.Empty));
						}
					}
				}
			}
		}

		CheckEventHero();
	}

	public void CheckEventHero()
	{
		StartCoroutine(CheckEventHeroFromServer());
	}

	/// <summary>
	/// Asks the server for the running events, the bounty hero of the day and the end of the last
	/// ranking season; without an answer the saved values stay.
	/// </summary>
	IEnumerator CheckEventHeroFromServer()
	{
		WWWForm _form = new WWWForm();
		_form.AddField("userId", csStringUtill.GetUniqueKeyCloud());

		Debug.Log("CheckEventHeroFromServer Start");
		WWW _www = new WWW("http://api.game.example:8888/event/eventHero", _form);
		yield return _www;

		if(_www.text != string.Empty)
		{
			JSONObject _json = new JSONObject(_www.text);
			JSONObject _status = _json.GetField("status");
			JSONObject _result = _json.GetField("result");
			if(_status != null && _status.ToString().Replace("\"", string.Empty) == "1" && _result != null)
			{
				EventSetting(_result.ToDictionary());
			}
		}

		if(csPlayerSecure.GetInstance().GetString("WantedKey") == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("WantedKey", FIRST_WANTED_KEY);
		}

		DailyReset();
		MoveScene();
	}

	/// <summary>
	/// On the first start of a day the once-a-day rewards and counts are given back (the counts as
	/// their popups show them: "/6" job refills by ad, "/5" gold and "/3" honor ads, "/10" chest ads,
	/// 3 lucky box tries) and the day's quest scrolls are one for each open quest slot; on the
	/// first start of a week the weekly quests are drawn. Every start turns the time away since the
	/// game was left into the offline reward, one gem for each 2 minutes.
	/// </summary>
	private void DailyReset()
	{
		csPlayerSecure _secure = csPlayerSecure.GetInstance();
		if(_secure.GetString("NewPlayerState") == string.Empty && _secure.GetString("NewPlayerGetCount") == string.Empty)
		{
			_secure.SetString("NewPlayerState", "Y");
		}

		csTimerCheckedUtill.GetInstance().GetServerTime();
		System.DateTime _today = System.DateTime.ParseExact(_secure.GetString("CURRENT_PLAYER_SERVER_TIME"), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
		if(_secure.GetString("DailyResetDate") != _today.ToString("yyyy-MM-dd"))
		{
			_secure.SetString("DailyResetDate", _today.ToString("yyyy-MM-dd"));
			_secure.SetString("OneDayRewardState", "N");
			_secure.SetString("GetMonthGemState", "N");
			_secure.SetString("NewPlayerGetState", "N");
			_secure.SetString("LuckBoxEnterCount", "Count_3");
			_secure.SetString("UnityAddGoldCount", "Count_5");
			_secure.SetString("UnityAddHonorCount", "Count_3");
			_secure.SetString("UnityAddBoxOpenCount", "Count_10");
			csCashItemInfoManager.GetInstance().SetItemCount("AddArbeitCountChargeCount", "6");
			// A new player's open quest slots are set when the player data is first read.
			csPlayerInfoManager.GetInstance();
			int _slot = 0;
			while(_secure.GetString("QuestSlotOpen_" + _slot) == "Y")
			{
				_slot++;
			}
			csCashItemInfoManager.GetInstance().SetItemCount("QuestCount", _slot.ToString());
		}

		// The week starts on Monday.
		string _week = _today.AddDays(-(((int)_today.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd");
		if(_secure.GetString("WeekQuestDate") != _week)
		{
			_secure.SetString("WeekQuestDate", _week);
			WeekQuestSetting();
		}

		string _quit = _secure.GetString("QuitServerTime").Replace("Time_", string.Empty);
		if(_quit != string.Empty && _quit != "0")
		{
			int _count = (csTimerCheckedUtill.GetInstance().GetTime() - int.Parse(_quit)) / 120;
			if(_count > 0)
			{
				_secure.SetString("QuitRewardState", "Y");
				_secure.SetString("QuitRewardCount", "Count_" + _count);
			}
		}
	}

	/// <summary>
	/// Draws the week's 7 quests out of the 12 WeekQuest rows (the week tab lists the bonus row and
	/// 7 quests; the bonus needs the 7 rewards); the last week's progress and rewards are cleared.
	/// </summary>
	private void WeekQuestSetting()
	{
		List<string> _keys = new List<string>();
		csPlayerSecure.GetInstance().SetString("WeekQuset_00_RewardGet", "N");
		for(int i = 1; i < 13; i++)
		{
			_keys.Add(i.ToString());
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i + "_State", "N");
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i + "_MaxCount", string.Empty);
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i + "_Count", "0");
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + i + "_RewardGet", "N");
		}
		for(int i = 0; i < 7; i++)
		{
			string _key = _keys[Random.Range(0, _keys.Count)];
			_keys.Remove(_key);
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + _key + "_State", "Y");
			csPlayerSecure.GetInstance().SetString("WeekQuset_0" + _key + "_MaxCount", csGameInfoController.GetInstance().GetItemXmlInfo("WeekQuest", _key, "MaxCount"));
		}
	}

	private void EventSetting(Dictionary<string, string> _info)
	{
		for(int i = 0; i < EVENT_KEY.Length; i++)
		{
			if(_info.ContainsKey(EVENT_KEY[i]))
			{
				csPlayerSecure.GetInstance().SetString(EVENT_KEY[i], _info[EVENT_KEY[i]]);
			}
		}

		// A new bounty hero starts at full HP and can be beaten again.
		if(_info.ContainsKey("WantedKey") && _info["WantedKey"] != string.Empty)
		{
			string _wanted = csPlayerSecure.GetInstance().GetString("WantedKey");
			if(_wanted != _info["WantedKey"])
			{
				csPlayerSecure.GetInstance().SetString("WantedKey", _info["WantedKey"]);
				csPlayerSecure.GetInstance().SetString("WantedClearState", "N");
				csPlayerSecure.GetInstance().SetString("WantedHp", string.Empty);
			}
		}

		// A season that ended since the last one rewarded is paid by the rank reward popup, which
		// then moves TempRankEndTime to RankEndTime. A player's first season has nothing to pay.
		if(_info.ContainsKey("RankEndTime") && _info["RankEndTime"] != string.Empty)
		{
			string _endTime = csPlayerSecure.GetInstance().GetString("RankEndTime");
			if(_endTime == string.Empty)
			{
				csPlayerSecure.GetInstance().SetString("RankEndTime", _info["RankEndTime"]);
				csPlayerSecure.GetInstance().SetString("RankEndState", "N");
			}
			else if(_endTime != _info["RankEndTime"])
			{
				csPlayerSecure.GetInstance().SetString("TempRankEndTime", _info["RankEndTime"]);
				csPlayerSecure.GetInstance().SetString("RankEndState", "Y");
			}
		}
	}

	/// <summary>
	/// Until the tutorial is done the player starts with the opening story, which leads to the
	/// battle and its tutorial. Otherwise the player returns to the house or the battle; a bounty,
	/// dragon or PvP match left unfinished is not resumed and returns to the house, as its exits do.
	/// </summary>
	private void MoveScene()
	{
		string _wanted = csPlayerSecure.GetInstance().GetString("WantedState");
		string _pvp = csPlayerSecure.GetInstance().GetString("PvpState");
		string _dragon = csPlayerSecure.GetInstance().GetString("DragonState");
		if(_wanted == "Y" || _pvp == "Y" || _dragon == "Y")
		{
			csPlayerSecure.GetInstance().SetString("HouseState", "Y");
			csPlayerSecure.GetInstance().SetString("WantedState", "N");
			csPlayerSecure.GetInstance().SetString("PvpState", "N");
			csPlayerSecure.GetInstance().SetString("DragonState", "N");
		}

		string _tutorial = csPlayerSecure.GetInstance().GetString("TutorialSate");
		if(_tutorial != "Y")
		{
			csPlayerSecure.GetInstance().SetString("StorySceneNumber", "Number_1");
			csPlayerSecure.GetInstance().SetString("HouseState", "N");
			csPlayerSecure.GetInstance().SetString("IntroSceneState", "N");
			SceneManager.LoadScene("SceneStory");
		}
		else if(csPlayerSecure.GetInstance().GetString("HouseState") == "Y")
		{
			// The house opens without its door animation and shows the event popups.
			csPlayerSecure.GetInstance().SetString("IntroSceneState", "Y");
			SceneManager.LoadScene("SceneHouse");
		}
		else
		{
			csPlayerSecure.GetInstance().SetString("IntroSceneState", "N");
			SceneManager.LoadScene("SceneBattle");
		}
	}
}
