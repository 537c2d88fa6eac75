using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	// The Player's own loop fed the example script: a new player from the intro through the story and the
	// first battle with its tutorial to the house, and from the house back into a battle that plays by itself.
	[Fact]
	public void PlaysFromTheIntroThroughTheHouseIntoABattle()
	{
		TestEnv.Fresh();
		TestEnv.StartServer();
		StringWriter output = new StringWriter();
		PlayerLoop.Start(output);
		// the README's example script, as the Player reads it
		string[] script = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "example.txt"));
		foreach (string line in script)
		{
			if (line == "quit")
				Assert.False(PlayerLoop.Execute(line, output));
			else
				Assert.True(PlayerLoop.Execute(line, output));
		}

		string text = output.ToString();
		Assert.DoesNotContain("error:", text);
		// the story typed its dialogue, the tutorial ended, then the house showed its own labels
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("TutorialSate"));
		Assert.Contains("TalkLabel: ", text);
		// the chest's gem confirm was closed by its own Yes button
		Assert.DoesNotContain("Spend gems?", text);
		Assert.Contains("HouseController/", text);
		Assert.Contains(EngineHost.AllObjects(), go => go.activeInHierarchy && go.GetComponent<csEnemyCreateController>() != null);
		// there the placed heroes fought with only time passing: map 1 is cleared, its middle bosses and its map boss
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("MapClearState_1"));
		Assert.DoesNotContain(EngineHost.AllObjects(), go => go.GetComponent<csHouseController>() != null);
	}
}
