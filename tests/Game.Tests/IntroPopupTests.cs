/*
 * These tests check where the game's start sends a player, depending on saved keys and on a server
 * copy posted to the local test server. They also cover how csPopupController places, stacks and
 * forgets its popups, the order of the event popup chain, and the PvP line-up through to the PvP
 * scene. Each test seeds keys with Set before Intro or Battle, then advances game time with
 * EngineHost.Run so that scene changes and closes can finish before the asserts run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;
using static TestEnv;

// The start of the game (csIntroController), the popups of csPopupController and the PvP entry.
public class IntroPopupTests
{
	/// <summary>
	/// Posts a form to the test server; the fields come as name and value pairs, so with an odd
	/// count the last name has no value and _fields[i + 1] throws IndexOutOfRangeException.
	/// </summary>
	static void Post(string _path, params string[] _fields)
	{
		var _form = new Dictionary<string, string>();
		for (int i = 0; i < _fields.Length; i += 2)
			_form[_fields[i]] = _fields[i + 1];
		using var _client = new HttpClient();
		// Blocks on the post, and EnsureSuccessStatusCode throws on any non-success status, which
		// fails the calling test.
		_client.PostAsync(TestEnv.StartServer() + _path, new FormUrlEncodedContent(_form)).Result.EnsureSuccessStatusCode();
	}

	[Fact]
	public void FirstStartAsksTheLanguageThenSendsTheNewPlayerToTheStory()
	{
		TestEnv.Fresh();
		Intro();
		csLanguagePopupController _language = Find<csLanguagePopupController>();
		Assert.NotNull(_language);
		Assert.NotNull(Find<csIntroController>());

		_language.ButtonActionEn();
		_language.ButtonActionOk();
		// One second of game time lets the intro hand over to the story scene.
		EngineHost.Run(1f);

		Assert.Equal("en", Key("CURRENT_PLAYER_LANGUAGE"));
		Assert.Equal("Number_1", Key("StorySceneNumber"));
		Assert.NotNull(EngineHost.AllObjects().FirstOrDefault(go => go.GetComponent<csStorySceneController>() != null));
		Assert.Null(Find<csIntroController>());
	}

	[Fact]
	public void PlayerLeftInTheBountyStageComesBackToTheHouseAndSeesTheEvents()
	{
		TestEnv.Fresh();
		Returning();
		// A player saved outside the house while in the bounty stage.
		Set("HouseState", "N");
		Set("WantedState", "Y");
		Intro();

		// The start moves such a player home and clears the bounty flag.
		Assert.Equal("Y", Key("HouseState"));
		Assert.Equal("N", Key("WantedState"));
		csMainGameController _main = Find<csMainGameController>();
		Assert.True(_main.mHouseState);
		// The house opened from the intro shows the event chain once; with no event running that is the hero event.
		Assert.Equal("N", Key("IntroSceneState"));
		csHeroEventPopupController _event = _main.mPopupController.mEventPopupController;
		Assert.NotNull(_event);
		// The event popup hangs under the main controller's center anchor.
		Assert.Same(_main.mAnchor_Center, _event.transform.parent);
	}

	[Fact]
	public void ReturningPlayerOutOfTheHouseGoesToTheBattle()
	{
		TestEnv.Fresh();
		Returning();
		Set("HouseState", "N");
		Intro();

		csMainGameController _main = Find<csMainGameController>();
		Assert.NotNull(_main);
		Assert.False(_main.mHouseState);
		Assert.Equal("N", Key("IntroSceneState"));
	}

	[Fact]
	public void ServerCopyOfAnotherVersionWaitsForThePlayersChoice()
	{
		TestEnv.Fresh();
		Returning();
		Set("UserNickName", "tester");
		SignIn("intro-version-user");
		// The server copy carries device version 0 and an empty game data root, so it differs from
		// this device.
		Post("/check/insertGameData", "userId", "intro-version-user", "deviceVersion", "0", "deviceGameData", "<SuperRoot></SuperRoot>");
		Intro();

		csDataVersionCheckPopup _popup = Find<csDataVersionCheckPopup>();
		Assert.NotNull(_popup);
		// The intro stays loaded while the version popup waits for an answer.
		Assert.NotNull(Find<csIntroController>());

		// Keeping this device's data saves it over the server copy, and the start goes on.
		_popup.ButtonActionDataSaveServerStart();
		// The save and the scene change need game time before the intro is gone.
		EngineHost.Run(1f);
		Assert.Null(Find<csIntroController>());
		Assert.NotNull(Find<csMainGameController>());
	}

	[Fact]
	public void NewBountyHeroCanBeBeatenAgainAndAFinishedSeasonIsDue()
	{
		TestEnv.Fresh();
		Returning();
		Set("HouseState", "N");
		Set("WantedKey", "Hero_1");
		// A bounty hero already beaten, with a season end time long past.
		Set("WantedClearState", "Y");
		Set("RankEndTime", "2000-01-01 00:00:00");
		Intro();

		Assert.StartsWith("Hero_", Key("WantedKey"));
		// The start picks a different bounty hero and reopens it for a fight.
		Assert.NotEqual("Hero_1", Key("WantedKey"));
		Assert.Equal("N", Key("WantedClearState"));
		Assert.Equal("Y", Key("RankEndState"));
		Assert.NotEqual(string.Empty, Key("TempRankEndTime"));
		// The season end is flagged and a temporary end time is recorded, while the stored end
		// time is left as it was.
		Assert.Equal("2000-01-01 00:00:00", Key("RankEndTime"));
	}

	[Fact]
	public void ShopOpensUnderTheCenterAnchorAndIsForgottenWhenClosed()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		csMainGameController _main = Battle();

		_main.ButtonActionShowShop();
		csShopController _shop = _main.mPopupController.mShopController;
		Assert.NotNull(_shop);
		Assert.Same(_main.mAnchor_Center, _shop.transform.parent);
		Assert.Same(_main, _shop.mMainController);
		// The main controller counts a popup as open until the shop is closed.
		Assert.True(_main.mPopupState);

		_shop.ButtonActionClose();
		EngineHost.Run(0.1f);
		Assert.False(_main.mPopupState);
		// == null is used because the closed shop's reference compares equal to null only through
		// Unity's overloaded equality.
		Assert.True(_main.mPopupController.mShopController == null);
	}

	[Fact]
	public void ClosedStackedPopupLetsTheOthersMoveDown()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		csMainGameController _main = Battle();
		csPopupController _popups = _main.mPopupController;
		_main.ButtonActionShowArbeit();
		csPopupBase _village = _popups.mPopupBase_1;
		GameObject _confirm = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/SlotExtendPanel", string.Empty);
		// The confirm popup is put straight into the second stack slot, above the village popup in
		// the first.
		_popups.mPopupBase_2 = _confirm.GetComponent<csSlotBuyPopup>();

		_village.ButtonActionClose();
		EngineHost.Run(0.1f);
		// ResetState moves the remaining popup down into the first slot and empties the second.
		_popups.ResetState();

		Assert.Same(_confirm.GetComponent<csSlotBuyPopup>(), _popups.mPopupBase_1);
		Assert.True(_popups.mPopupBase_2 == null);
	}

	[Fact]
	public void EventChainGoesFromTheRiddleBoxThroughTheNoticeToTheHeroEvent()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		csMainGameController _main = Battle();
		Set("EVENT_RIDDLEBOX", "Y");
		// With both events on, the chain opens with the riddle box.
		Set("EVENT_LUCKYBOX", "Y");

		_main.ButtonActionEventPopup();
		csRiddleBoxPopup _riddle = Find<csRiddleBoxPopup>();
		Assert.NotNull(_riddle);

		_riddle.ButtonActionClose();
		EngineHost.Run(0.1f);
		csCheckEventPopup _notice = Find<csCheckEventPopup>();
		Assert.NotNull(_notice);

		_notice.ButtonActionClose();
		EngineHost.Run(0.1f);
		// Closing the notice leads on to the hero event popup.
		Assert.NotNull(_main.mPopupController.mEventPopupController);
	}

	[Fact]
	public void PvpLineUpKeepsOneHeroAndTheMatchMovesToThePvpScene()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		csMainGameController _main = Battle();
		// Sets this player's cloud id, which is distinct from the rival's.
		csStringUtill.SetUniqueKeyCloud("pvp-user");
		// Stores a rival on the server with a single Hero_01, which becomes the match's enemy.
		Post("/pvp/setPvpInfo", "userId", "pvp-rival", "userNick", "rival",
			"heroInfo", "{\"0\":{\"Key\":\"Hero_01\",\"Level\":\"1\",\"Class\":\"C\",\"HeroObjName\":\"char/Character_Base\"}}",
			"itemInfo", "{}", "etcInfo", "{\"Emblem\":\"1\",\"Item_05_Level\":\"0\"}");

		Set("Map_6_1_State", "Y");
		Set("WantedKey", "Hero_77");
		_main.ButtonActionDungeonPopup();
		csDungeonPopupController _dungeon = Find<csDungeonPopupController>();
		_dungeon.ButtonActionPvpEnter();
		csPvpEnterController _pvp = Find<csPvpEnterController>();
		Assert.NotNull(_pvp);

		var _hero = new Dictionary<string, string> { { "HeroObjName", "char/Character_Base" }, { "Key", "Hero_02" }, { "Level", "3" },
			{ "Class", "C" }, { "HeroUpGradeCount", "0" }, { "StatusCount", "0" }, { "StatusHp", "0" }, { "StatusGold", "0" },
			{ "StatusAtk", "0" }, { "StatusCri", "0" }, { "AttackTriger", "0" } };
		Assert.True(_pvp.SetHeroInfo(_hero));
		// A separate dictionary with equal contents is refused, so duplicates are judged by the
		// hero's data and not by the reference.
		Assert.False(_pvp.SetHeroInfo(new Dictionary<string, string>(_hero)));
		// Removing the only hero in the line-up is refused.
		Assert.False(_pvp.SubHeroInfo(0));
		_pvp.ServerSaveData(false);

		_pvp.ButtonActionPvpStart();
		// Half a second lets the match start and load the PvP scene.
		EngineHost.Run(0.5f);

		Assert.Equal("Y", Key("PvpState"));
		Assert.Equal("rival", Key("PvpUserNick"));
		Assert.Equal("Hero_01", csGameInfoController.GetInstance().GetPvpEnemyInfo("Hero")[0]["Key"]);
		Assert.NotNull(EngineHost.AllObjects().FirstOrDefault(go => go.GetComponent<csPvPController>() != null));
	}
}
