using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Shared fixture: each test starts on a fresh engine, an empty save folder, no game singletons and a new Google Play
// player (signed in as the Player's default is, under an id of its own).
public static class TestEnv
{
	static string mServerUrl;
	static StringWriter mPlayerOut;

	public static void Fresh()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.Reset();
		mPlayerOut = new StringWriter();
		// Chest rolls, drops and draws repeat from test to test.
		UnityEngine.Random.InitState(1);
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		SignIn("player-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.DeleteAll();
		foreach (Type type in typeof(csPlayerSecure).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (field.FieldType == type && !field.IsInitOnly && !field.IsLiteral)
					field.SetValue(null, null);
			}
		}
	}

	// The Google Play player the sign-in stand-in signs in from now on ("none": signed out).
	public static void SignIn(string _id)
	{
		Environment.SetEnvironmentVariable("GAME_PLAYER", _id);
	}

	// Starts the game server stand-in in this process once, and points the game's calls at it.
	public static string StartServer()
	{
		if (mServerUrl == null)
			mServerUrl = StartServer(null).Urls.First();
		Environment.SetEnvironmentVariable("GAME_SERVER", mServerUrl);
		return mServerUrl;
	}

	// Starts a new server stand-in with the operator's event setting (GameState) on a free port, and points the
	// game's calls at it; TestEnv.StartServer() points them back.
	public static WebApplication StartServer(string _events)
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		string url = "http://127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		return GameServer.Program.Start(url, _events);
	}

	// A server stand-in of its own (the shared one may hold other tests' line-ups) with one rival line-up: one Hero_01.
	public static WebApplication PvpRival()
	{
		WebApplication _server = StartServer(null);
		var _rival = new System.Collections.Generic.Dictionary<string, string> { { "userId", "rival-id" }, { "userNick", "rival" }, { "itemInfo", "{}" },
			{ "heroInfo", "{\"0\":{\"HeroObjName\":\"char/Character_Base\",\"Key\":\"Hero_01\",\"Level\":\"1\",\"Class\":\"C\",\"HeroUpGradeCount\":\"0\","
				+ "\"StatusCount\":\"0\",\"StatusHp\":\"0\",\"StatusGold\":\"0\",\"StatusAtk\":\"0\",\"StatusCri\":\"0\",\"AttackTriger\":\"0\"}}" },
			{ "etcInfo", "{\"Item_03_Level\":\"0\",\"Item_05_Level\":\"0\",\"Item_12_Level\":\"0\",\"Item_2_02_Level\":\"0\",\"Pet_2_EquipState\":\"N\",\"Emblem\":\"1\"}" } };
		using(var _client = new System.Net.Http.HttpClient())
		{
			_client.PostAsync(_server.Urls.First() + "/pvp/setPvpInfo", new System.Net.Http.FormUrlEncodedContent(_rival)).Result.EnsureSuccessStatusCode();
		}
		return _server;
	}

	// The first component of that type on an active object.
	public static T Find<T>() where T : Component
	{
		return EngineHost.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// The newest one on an active object.
	public static T Last<T>() where T : Component
	{
		return EngineHost.AllObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).LastOrDefault(c => c != null);
	}

	// The first one, active or not.
	public static T FindAny<T>() where T : Component
	{
		return EngineHost.AllObjects().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public static string Key(string _key)
	{
		return csPlayerSecure.GetInstance().GetString(_key);
	}

	public static void Set(string _key, string _value)
	{
		csPlayerSecure.GetInstance().SetString(_key, _value);
	}

	public static string Count(string _key)
	{
		return csCashItemInfoManager.GetInstance().GetItemCount(_key);
	}

	public static void Load(string _scene)
	{
		EngineHost.LoadScene(_scene);
		EngineHost.Run(1f);
	}

	// A player who has done the tutorial.
	public static void Returning()
	{
		Set("CURRENT_PLAYER_LANGUAGE", "en");
		Set("TutorialSate", "Y");
	}

	// The intro scene, with the server stand-in up.
	public static void Intro()
	{
		StartServer();
		Load("SceneIntro");
	}

	// A battle past the tutorial.
	public static csMainGameController Battle()
	{
		Set("TutorialSate", "Y");
		Load("SceneBattle");
		return Find<csMainGameController>();
	}

	// From the dungeon popup into a PvP match with the hero at _index (the first unless told): the line-up saved, the
	// match started, and both fighters dropped in and set fighting (the end of their "Drop" animations). Returns the
	// enemy fighter.
	public static csHeroBase StartPvpMatch(csMainGameController _main, int _index = 0)
	{
		_main.ButtonActionDungeonPopup();
		Find<csDungeonPopupController>().ButtonActionPvpEnter();
		csPvpEnterController _enter = Find<csPvpEnterController>();
		Assert.True(_enter.SetHeroInfo(csPlayerInfoManager.GetInstance().GetHeroInfo(_index)));
		_enter.ServerSaveData(false);
		_enter.ButtonActionPvpStart();
		EngineHost.Run(1f);

		csPvPController _pvp = Find<csPvPController>();
		EngineHost.Run(1f);
		_pvp.Listener("GameStart");
		EngineHost.Run(4f);
		csHeroBase _hero = (csHeroBase)Find<csHeroPvpController>() ?? Find<csHeroPvpArrowController>();
		csHeroBase _enemy = Find<csEnemyPvpController>();
		Assert.True(_hero.mCurrHp > 0 && _enemy.mCurrHp > 0);
		EngineHost.Run(3f);
		return _enemy;
	}

	// A returning player, signed in earlier (a cloud id) unless told otherwise, entering the house.
	public static csMainGameController House(bool _signedIn = true)
	{
		StartServer();
		Returning();
		Set("HouseState", "Y");
		if (_signedIn)
			csStringUtill.SetUniqueKeyCloud(Environment.GetEnvironmentVariable("GAME_PLAYER"));
		else
			SignIn("none");
		Load("SceneHouse");
		return Find<csMainGameController>();
	}

	// The Player's loop (stubs/Player) started on a new output.
	public static void StartPlayer()
	{
		mPlayerOut = new StringWriter();
		PlayerLoop.Start(mPlayerOut);
	}

	// Player commands fed to that loop; none may print an error or an exception.
	public static void Run(params string[] _lines)
	{
		foreach (string _line in _lines)
			PlayerLoop.Execute(_line, mPlayerOut);
		string _bad = mPlayerOut.ToString().Split('\n').FirstOrDefault(l => l.Contains("error:") || l.Contains("Exception"));
		Assert.True(_bad == null, _bad);
	}

	// A new player's first battle tutorial as Player commands: the fight (it pays ten gems), then the chest, the hero
	// shop and the town button that ends it.
	public static readonly string[] TutorialFight = {
		"wait 4", "call csTutorialController ButtonActionEnter", "wait 0.1", "wait 4", "call csTutorialController ButtonActionEnter",
		"wait 0.1", "call csTutorialController ButtonActionAdviceSuccess", "wait 5", "call csTutorialController ButtonActionEnter",
		"wait 5.1", "call csTutorialController ButtonActionEnter", "wait 6.1", "call csTutorialController ButtonActionEnter", "wait 7.1",
		"call csTutorialController ButtonActionEnter", "wait 4.1", "call csTutorialController ButtonActionEnter", "wait 0.1"
	};

	public static readonly string[] TutorialShop = {
		"call csChestButtonSetting ButtonActionBoxGet", "wait 4", "call csTutorialController ButtonActionEnter",
		"wait 0.1", "call csBottomTapController ButtonActionTapItem", "call csHeroItemButton ButtonActionShow",
		"call csHeroItemButton ButtonActionShow", "call csBoxInfoController ButtonActionGemOpen",
		"call csDefaultButtonListener#MainController/mAnchor_Center/SlotExtendPanel(Clone)/mYesButton ButtonAction",
		"call csChestOpenController ButtonActionBoxOpen", "wait 1.1", "call csChestOpenController ButtonActionNextItem",
		"call csChestOpenController ButtonActionNextItem", "call csChestOpenController ButtonActionNextItem", "call csChestOpenController ButtonActionYes",
		"wait 4", "call csTutorialController ButtonActionEnter", "wait 0.1", "call csBottomTapController ButtonActionTapHero",
		"call csMainGameController ShowHeroBuyPopup", "wait 0.1", "listen csHeroBuyController ButtonActionListener RESULT=1",
		"call csHeroBuyController ButtonActionClose", "call csBottomTapController ButtonActionTapMap", "call csMapButtonController ButtonActionHome",
		"wait 4", "call csTutorialController ButtonActionEnter", "wait 0.1", "wait 4", "call csTutorialController ButtonActionEnter",
		"wait 0.1"
	};
}
