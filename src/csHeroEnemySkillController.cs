using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skills of the wanted battle: the heroes against the wanted boss and, with _wantedState, the
/// boss (a hero itself) against the heroes.
/// </summary>
public class csHeroEnemySkillController : csSkillControllerBase
{
	protected override List<GameObject> GetTeam(bool _wantedState)
	{
		return _wantedState ? Boss() : mMainController.mWantedController.mHeroObj;
	}

	protected override List<GameObject> GetOpponents(bool _wantedState)
	{
		return _wantedState ? mMainController.mWantedController.mHeroObj : Boss();
	}

	protected override bool OpponentIsHero()
	{
		return true;
	}

	List<GameObject> Boss()
	{
		List<GameObject> _list = new List<GameObject>();
		if(mMainController.mWantedController.mWantedObj != null)
		{
			_list.Add(mMainController.mWantedController.mWantedObj);
		}
		return _list;
	}
}
