using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestEnv;

// Issue 10, items 12 (J59) and 16 (J22), played from the house and the battle.
public class PlayFixesETests
{
	static csHouseHeroController HouseHero(int _index)
	{
		return Find<csHouseController>().mHouseHeroList[_index].GetComponent<csHouseHeroController>();
	}

	// J59: two heroes go to rest and take jobs 1 and 2; the first finishes the last job of its kind and idles, the
	// second has worked 400 s of its 600 s job. After a reload the second still holds job 2 with its time left.
	[Fact]
	public void J59_JobStaysWithItsHeroAfterAReload()
	{
		TestEnv.Fresh();
		House();
		// a second C hero, as a mailed hero arrives
		csPlayerInfoManager.GetInstance().AddHero("Hero_02");
		Load("SceneHouse");
		csCashItemInfoManager.GetInstance().SetItemCount("Arbeit_Count_1", "1");
		Find<csHeroButtonDragDrop>().ButtonActionInHouse();
		EngineHost.Run(0.1f);
		Find<csHeroButtonDragDrop>().ButtonActionInHouse();
		EngineHost.Run(305f);
		Find<csArbeitGetButton>().ButtonActionGet();
		EngineHost.Run(0.1f);
		int _now = csTimerCheckedUtill.GetInstance().GetTime();
		csPlayerInfoManager.GetInstance().SetHouseHeroInfo(1, "ArbeitServerStartTime", (_now - 400).ToString());
		Load("SceneHouse");

		Assert.Equal(string.Empty, HouseHero(0).mArbeitIndex);
		Assert.Equal("2", HouseHero(1).mArbeitIndex);
		Assert.StartsWith("03:", HouseHero(1).mArbeitTimeLabel.text);
	}
}
