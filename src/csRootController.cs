/*
 * Applies a delayed hit to a stored target when an event tagged "AttackTiming" reaches this
 * receiver. Setting must run first to store the damage values, the hero and the target; until
 * then, or once the target is destroyed, the event does nothing. The hit damages just the target,
 * or, when the hero's splash option is on, every tracked enemy within 0.3 world units of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRootController : csEventReceiver
{
	GameObject mHeroObj;
	csHeroBase mHeroController;
	int mAttack;
	int mAttackPlus;
	bool mCri;
	GameObject mEnemyObj;
	public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "AttackTiming")
		{
			if (mEnemyObj != null)
			{
				// mCri is only forwarded as a flag; the damage here is not scaled for crits.
				bool _iscri = mCri;
				float CRI = UnityEngine.Random.Range(0f, 100f);
				int _attack = mAttack;
				csBGMManager.PlayEffect("Sound_2_03_attack_magic");
				if (mHeroController.mMagicSplashDamage)
				{
					// The enemy source is picked in order: a copy of the regular enemy container,
					// else the single wanted object, else the dragon. With none present the list
					// stays empty and nothing is hit.
					List<GameObject> tList = new List<GameObject>();
					if (mHeroController.mMainController.mEnemyCreateController != null)
					{
						tList = new List<GameObject>(mHeroController.mMainController.mEnemyCreateController.mEnemyContainer);
					}
					else if (mHeroController.mMainController.mWantedController != null)
					{
						tList.Add(mHeroController.mMainController.mWantedController.mWantedObj);
					}
					else if (mHeroController.mMainController.mDragonController != null)
					{
						tList.Add(mHeroController.mMainController.mDragonController.mDragonObj);
					}

					for (int i = 0; i < tList.Count; i++)
					{
						if (tList[i] != null)
						{
							float distance = Vector2.Distance(mEnemyObj.transform.position, tList[i].transform.position);
							if (distance <= 0.3f)
							{
								var enemy = tList[i].GetComponent<csCharacterBase>();
								enemy.SubHp(_attack, _iscri, mHeroObj, false, false, 0, false, mAttackPlus, mHeroController.mEnemyResistDown);
							}
						}
					}
				}
				else
				{
					GameObject hitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
					hitObj.transform.position = mEnemyObj.transform.position;
					var enemy = mEnemyObj.GetComponent<csCharacterBase>();
					enemy.SubHp(_attack, _iscri, mHeroObj, false, false, 0, false, mAttackPlus, mHeroController.mEnemyResistDown);
				}
			}
		}
	}

	/// <summary>
	/// Caches the hero's csHeroBase so Listener can read the splash and resistance settings; _obj
	/// must carry that component.
	/// </summary>
	public void Setting(int _atk, int _atkPlus, bool _cri, GameObject _obj, GameObject _target)
	{
		mAttack = _atk;
		mAttackPlus = _atkPlus;
		mCri = _cri;
		mHeroObj = _obj;
		mHeroController = mHeroObj.GetComponent<csHeroBase>();
		mEnemyObj = _target;
	}
}
