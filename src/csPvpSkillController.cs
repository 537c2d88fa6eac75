using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skills of PvP: the player's team against the other player's, whose heroes cast with
/// _wantedState and draw on mEnemySkillAdd.
/// </summary>
public class csPvpSkillController : csSkillControllerBase
{
	protected override List<GameObject> GetTeam(bool _wantedState)
	{
		return _wantedState ? mMainController.mPvpController.mEnemyObj : mMainController.mPvpController.mHeroObj;
	}

	protected override List<GameObject> GetOpponents(bool _wantedState)
	{
		return _wantedState ? mMainController.mPvpController.mHeroObj : mMainController.mPvpController.mEnemyObj;
	}

	protected override bool OpponentIsHero()
	{
		return true;
	}

	protected override float GetSkillAdd(bool _wantedState)
	{
		return _wantedState ? mEnemySkillAdd : mSkillAdd;
	}
}
