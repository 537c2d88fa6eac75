/*
 * Runs the start jobs end to end. Each test begins with TestEnv.Fresh and points the game at the
 * shared server, except J01, which uses a closed port. It then seeds saved keys and loads a scene.
 * The scene is driven through button methods, Player commands or reflection, and EngineHost.Run
 * advances engine time. Each test ends by checking the saved keys and which controllers are still
 * alive.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestEnv;

// Jobs J01-J07: the start (intro, language, server and cloud copies), the story, the tutorial and the pause.
public class StartJobsTests
{
	[Fact]
	public void J01_IntroGoesOnToTheHouseWhenTheServerIsDown()
	{
		TestEnv.Fresh();
		// Binding to port 0 takes a free port, and stopping the listener right away leaves an
		// address nothing answers on, so the intro's server calls fail.
		var _listener = new TcpListener(IPAddress.Loopback, 0);
		_listener.Start();
		string _closed = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
		_listener.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", _closed);
		try
		{
			Set("HouseState", "Y");
			Returning();
			Load("SceneIntro");
		}
		finally
		{
			// Points GAME_SERVER back at the shared server even when the load throws, so later
			// tests do not inherit the closed address.
			TestEnv.StartServer();
		}

		// With HouseState Y, the failed server calls still let the intro move on: the main
		// controller exists and the intro controller is gone.
		Assert.True(Find<csMainGameController>().mHouseState);
		Assert.Equal("Hero_77", Key("WantedKey"));
		Assert.Null(Find<csIntroController>());
	}

	[Fact]
	public void J02_LanguageChosenInTheOptionsRestartsTheGameInIt()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		Returning();
		Load("SceneBattle");
		csMainGameController _before = Find<csMainGameController>();

		_before.ButtonActionShowOptionPopup();
		csLanguagePopupController _language = Find<csLanguagePopupController>();
		_language.ButtonActionFr();
		_language.ButtonActionOk();
		EngineHost.Run(1f);

		Assert.Equal("fr", Key("CURRENT_PLAYER_LANGUAGE"));
		// UnityEngine.Object's == treats a destroyed component as null, so this passes only if the
		// restart tore down the old scene.
		Assert.True(_before == null);
		Assert.NotNull(Find<csMainGameController>());
		Assert.Null(Find<csLanguagePopupController>());
	}

	[Fact]
	public void J03_ServerCopyChosenAtTheStartReplacesThisDevicesData()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		SignIn("start-load-user");
		Returning();
		Set("UserNickName", "keeper");
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "Level", "9", false);
		// Posts the "keeper" data at level 9 as this user's server copy before the device values
		// below are changed, so the two copies differ.
		WWWForm _form = new WWWForm();
		_form.AddField("userId", "start-load-user");
		_form.AddField("deviceGameData", csDataReadWriteManager.GetInstance().GetGameData());
		new WWW("http://api.game.example:8888/check/insertGameData", _form);
		Set("UserNickName", "device");
		csPlayerInfoManager.GetInstance().SetHeroInfo(0, "Level", "1", false);

		Load("SceneIntro");
		csDataVersionCheckPopup _popup = Find<csDataVersionCheckPopup>();
		// The popup shows the device's nickname with the user id in brackets.
		Assert.Equal("device (start-load-user)", _popup.mFirstUserIdLabel.text);
		_popup.ButtonActionDataLoadServer();
		_popup.ButtonActionDataLoad();
		EngineHost.Run(1f);

		Assert.Equal("keeper", Key("UserNickName"));
		Assert.Equal("9", csPlayerInfoManager.GetInstance().GetHeroInfo(0, "Level"));
		// After the server copy is loaded, the stored data version reads 1.
		Assert.Equal("1", csStringUtill.GetCurrentUserDataVersion());
		Assert.Null(Find<csDataVersionCheckPopup>());
		Assert.NotNull(Find<csMainGameController>());
	}

	// Signed in at the intro, the player keeps the Google Play id as the cloud id, and spending gems backs the data
	// up to the player's saved game; signed out, there is no cloud id and nothing is saved.
	[Fact]
	public void J04_SignInKeepsTheCloudIdAndSpendingSavesToTheCloud()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		SignIn("cloud-save-user");
		Returning();
		Load("SceneIntro");
		// Adding 30 gems and spending 5 leaves 25, which the saved file holds as Cash_25.
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "30", false);
		csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "5", false);

		Assert.Equal("cloud-save-user", csStringUtill.GetUniqueKeyCloud());
		string _saved = System.IO.Path.Combine(Application.persistentDataPath, "savedgames", "cloud-save-user", "SaveData");
		Assert.Contains("Cash_25", System.IO.File.ReadAllText(_saved));

		// The second half repeats the same spend on a fresh run, signed out under the id "none".
		TestEnv.Fresh();
		TestEnv.StartServer();
		SignIn("none");
		Returning();
		Load("SceneIntro");
		csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "30", false);
		csCashItemInfoManager.GetInstance().SubItemCount("CurrentGem", "5", false);

		// Signed out, the cloud id is empty and no savedgames folder is created.
		Assert.Equal(string.Empty, csStringUtill.GetUniqueKeyCloud());
		Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(Application.persistentDataPath, "savedgames")));
	}

	[Fact]
	public void J05_StoryOfTheNextMapSendsTheBattleThere()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		// Story 2 is shown while on map 1, so finishing it moves MapNumber to Number_2 and sets
		// map 1's state to Battle.
		Set("StorySceneNumber", "Number_2");
		Set("MapNumber", "Number_1");
		Returning();
		Load("SceneStory");
		csStorySceneController _story = Find<csStorySceneController>();
		Assert.Equal("Act 2  The Orc Hills", _story.mActNameLabel.text);

		// 16 s reach the last talk line; the 5 s after that end the story and open the battle for
		// map 2.
		EngineHost.Run(16f);
		Assert.Equal("Bigger pay. Now go!", _story.mRightTalkLabel.text);
		EngineHost.Run(5f);

		Assert.Equal("Number_2", Key("MapNumber"));
		Assert.Equal("Battle", Key("MapState_1"));
		Assert.Equal(2, Find<csEnemyCreateController>().mMapNumber);
	}

	// A new player plays the whole tutorial; its last step is the map tab's town button.
	[Fact]
	public void J06_TutorialPaysTenGemsThenEndsAndStartsTheBattle()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		StartPlayer();
		// English is chosen in the language popup, and 40 s pass before the tutorial steps begin.
		Run("call csLanguagePopupController ButtonActionEn", "call csLanguagePopupController ButtonActionOk", "wait 40");
		Run(TutorialFight);
		// The fight half of the tutorial alone pays the 10 gems.
		Assert.Equal("10", csCashItemInfoManager.GetInstance().GetItemCount("CurrentGem"));

		Run(TutorialShop);

		Assert.Equal("Y", Key("TutorialSate"));
		Assert.Equal(2, csPlayerInfoManager.GetInstance().GetHeroCount());
		Assert.Null(Find<csTutorialController>());
		Assert.NotEmpty(Find<csEnemyCreateController>().mEnemyContainer);
	}

	[Fact]
	public void J07_PauseOfThreeMinutesRestartsFromTheIntro()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		Returning();
		Load("SceneBattle");
		csMainGameController _main = Find<csMainGameController>();
		// OnApplicationPause is non-public, so it is called through reflection.
		MethodInfo _pause = typeof(csMainGameController).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic);

		Assert.Equal(string.Empty, Key("IntroSceneState"));
		_pause.Invoke(_main, new object[] { true });
		// Pausing stores the quit time under a Time_ prefix.
		Assert.StartsWith("Time_", Key("QuitServerTime"));
		// Three minutes in the background.
		FieldInfo _start = typeof(csMainGameController).GetField("mPauseStartTime", BindingFlags.Instance | BindingFlags.NonPublic);
		// Moving the recorded start back by 180 makes the resume see a three-minute pause without
		// waiting.
		_start.SetValue(_main, (int)_start.GetValue(_main) - 180);
		_pause.Invoke(_main, new object[] { false });
		EngineHost.Run(1f);

		// The intro ran again (it marks the battle it opens) and opened a new battle.
		Assert.Equal("N", Key("IntroSceneState"));
		// The old controller was destroyed when the game restarted from the intro.
		Assert.True(_main == null);
		Assert.NotNull(Find<csMainGameController>());
	}
}
