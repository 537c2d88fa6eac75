using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skills of the normal battle: the heroes of the battle list against the spawner's enemies.
/// </summary>
public class csHeroSkillController : csSkillControllerBase
{
	protected override List<GameObject> GetTeam(bool _wantedState)
	{
		return mMainController.mEnemyCreateController.mHeroObj;
	}

	protected override List<GameObject> GetOpponents(bool _wantedState)
	{
		return mMainController.mEnemyCreateController.mEnemyContainer;
	}
}
