using System.Linq;
using UnityEngine;
using Xunit;
using static TestEnv;

// Ranged enemies, typed text, the sound switch, the language list's close and the channel button's reward.
public class RangedEnemyTypingSoundAndChannelTests
{
	// J08: from stage 14 a ranged enemy takes a hero in range as its target, and its attack clip shoots it.
	[Fact]
	public void J08_ARangedEnemyShootsTheHeroInItsRange()
	{
		TestEnv.Fresh();
		Set("StageNumber", "Number_14");
		csMainGameController _main = Battle();
		GameObject _enemy = _main.mEnemyCreateController.mEnemyContainer.First(go => go.GetComponent<csEnemyArrowController>() != null);
		csHeroBase _hero = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("char/Character_Base").GetComponent<csHeroBase>();
		_hero.mMainController = _main;
		_hero.mMaxHp = 1000;
		_hero.mCurrHp = 1000;
		_hero.transform.position = _enemy.transform.position;
		EngineHost.Run(5f);

		Assert.True(_hero.mCurrHp < 1000);
	}

	// J37: the name is typed into the panel's input (the Player's "call UIInput#path set_value"); an edit after the
	// check asks for a new check.
	[Fact]
	public void J37_TheTypedNameIsTakenAndAnEditNeedsANewCheck()
	{
		TestEnv.Fresh();
		Set("OneDayRewardState", "Y");
		House();
		csLoginCheckController _sheet = Find<csLoginCheckController>();
		_sheet.ButtonActionClose();
		EngineHost.Run(1f);
		_sheet.ButtonActionClose();
		EngineHost.Run(0.1f);
		csNickNameCreateController _nick = Find<csNickNameCreateController>();
		var _out = new System.IO.StringWriter();
		string _type = "call UIInput#MainController/mAnchor_Center/NickName_Panel(Clone)/NickNameInput set_value ";

		Player.PlayerLoop.Execute(_type + "Annie", _out);
		_nick.ButtonActionNickNameIdentify();
		EngineHost.Run(0.1f);
		Player.PlayerLoop.Execute(_type + "Ann", _out);
		_nick.ButtonActionNickNameCreate();
		EngineHost.Run(0.1f);
		Assert.Equal("", Key("UserNickName"));

		_nick.ButtonActionNickNameIdentify();
		EngineHost.Run(0.1f);
		_nick.ButtonActionNickNameCreate();
		EngineHost.Run(0.1f);
		Assert.Equal("Ann", Key("UserNickName"));
		Assert.DoesNotContain("error", _out.ToString());
	}

	// J63, J02: the option panel's switch turns the sound off, and it stays off in the next scene; the language list's
	// Close closes the panel.
	[Fact]
	public void J63_TheOptionSwitchTurnsTheSoundOffForGood()
	{
		TestEnv.Fresh();
		csMainGameController _main = House();
		_main.ButtonActionShowOptionPopup();
		EngineHost.Run(0.1f);

		Find<csOptionPopupController>().ButtonActionSound();
		Find<csLanguagePopupController>().ButtonActionClose();
		EngineHost.Run(0.1f);
		Assert.Null(Find<csOptionPopupController>());

		Load("SceneHouse");
		Assert.Equal("N", Key("BGM_AudioOption"));
		// the volumes the scene set, as the audio stand-in holds them
		var _volumes = (System.Collections.Generic.Dictionary<string, float>)typeof(AudioController)
			.GetField("mCategoryVolume", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Equal(0f, _volumes["BGM"]);
		Assert.Equal(0f, _volumes["Sound"]);
	}

	// J42: visiting the channel pays its 50 gems once, at the next scene.
	[Fact]
	public void J42_TheChannelButtonPaysItsRewardOnce()
	{
		TestEnv.Fresh();
		House().ButtonActionKakao();
		Load("SceneHouse");
		Assert.Equal("50", Count("CurrentGem"));

		Find<csMainGameController>().ButtonActionKakao();
		Load("SceneHouse");
		Assert.Equal("50", Count("CurrentGem"));
	}
}
