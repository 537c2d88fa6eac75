using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	// The Player's own loop fed the commands of the example script: a new player from the intro through the story
	// and the first battle to the house, and from the house back into a battle.
	[Fact]
	public void PlaysFromTheIntroThroughTheHouseIntoABattle()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		StringWriter output = new StringWriter();
		PlayerLoop.Start(output);
		string[] script = {
			"show",
			"call csLanguagePopupController ButtonActionEn",
			"call csLanguagePopupController ButtonActionOk",
			"wait 1",
			"show",
			"listen csStorySceneController ComicBook_1",
			"listen csStorySceneController ComicBook_2",
			"listen csStorySceneController ComicBook_3",
			"listen csStorySceneController ComicBook_4",
			"listen csStorySceneController ComicBook_5",
			"listen csStorySceneController ComicBook_6",
			"listen csStorySceneController ComicBook_7",
			"listen csStorySceneController ComicBook_8",
			"listen csStorySceneController BlackCover",
			"wait 25",
			"show",
			"listen csStorySceneController BlackCover",
			"listen csStorySceneController MoveMap",
			"wait 1",
			"show",
			"call csBottomTapController ButtonActionTapMap",
			"call csMapButtonController ButtonActionHome",
			"wait 1",
			"show",
			"call csMainGameController ButtonActionMainMove",
			"listen csHouseController MoveMent",
			"wait 1",
			"show",
		};
		foreach (string line in script)
			Assert.True(PlayerLoop.Execute(line, output));
		Assert.False(PlayerLoop.Execute("quit", output));

		string text = output.ToString();
		Assert.DoesNotContain("error:", text);
		// the story typed its dialogue, then the house showed its own labels
		Assert.Contains("TalkLabel: ", text);
		Assert.Contains("HouseController/", text);
		Assert.Contains(EngineHost.AllObjects(), go => go.activeInHierarchy && go.GetComponent<csEnemyCreateController>() != null);
		Assert.DoesNotContain(EngineHost.AllObjects(), go => go.GetComponent<csHouseController>() != null);
	}
}
