using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skills of the dragon battle: the heroes against the dragon.
/// </summary>
public class csHeroDragonSkillController : csSkillControllerBase
{
	protected override List<GameObject> GetTeam(bool _wantedState)
	{
		return mMainController.mDragonController.mHeroList;
	}

	protected override List<GameObject> GetOpponents(bool _wantedState)
	{
		List<GameObject> _list = new List<GameObject>();
		if(mMainController.mDragonController.mDragonObj != null)
		{
			_list.Add(mMainController.mDragonController.mDragonObj);
		}
		return _list;
	}
}
