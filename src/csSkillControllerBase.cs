using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries out the heroes' active skills for one battle mode; the mode classes only say who the
/// caster's team and opponents are. _wantedState true means the caster fights on the enemy side
/// (wanted boss, PvP enemy team). A skill's damage or heal is the attack passed in times its Skill
/// row SkillPer in whole hundreds rounded up (SkillPer 150 doubles it), as the whirlwind in
/// csHeroController does, plus the team's mSkillAdd share and the caster's extra share.
/// </summary>
public class csSkillControllerBase : MonoBehaviour
{
	public csMainGameController mMainController;
	public float mSkillAdd = 0.0f;
	public float mEnemySkillAdd = 0.0f;
	public float mResistDown = 0.0f;

	// Strikes of one thunder skill.
	public int mThunderCount = 5;

	// Timed skills running: the hero, the skill key and the time it ends.
	List<csHeroBase> mBuffHero = new List<csHeroBase>();
	List<string> mBuffKey = new List<string>();
	List<float> mBuffEndTime = new List<float>();

	#region Mode

	/// <summary>
	/// The caster's own team.
	/// </summary>
	protected virtual List<GameObject> GetTeam(bool _wantedState)
	{
		return new List<GameObject>();
	}

	/// <summary>
	/// What the caster's attack skills hit.
	/// </summary>
	protected virtual List<GameObject> GetOpponents(bool _wantedState)
	{
		return new List<GameObject>();
	}

	/// <summary>
	/// True where opponents are heroes (csHeroBase) rather than enemies (csEnemyBase).
	/// </summary>
	protected virtual bool OpponentIsHero()
	{
		return false;
	}

	protected virtual float GetSkillAdd(bool _wantedState)
	{
		return mSkillAdd;
	}

	#endregion

	#region Values

	float SkillPer(string _skillKey)
	{
		return float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _skillKey, "SkillPer"));
	}

	float SkillTime(string _skillKey)
	{
		return float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", _skillKey, "SkillTime"));
	}

	/// <summary>
	/// _att times SkillPer / 100 rounded up, then _add (a fraction) of that, rounded up: 100 with
	/// SkillPer 150 and _add 0.1 gives 220.
	/// </summary>
	int SkillValue(string _skillKey, int _att, float _add)
	{
		float _per = Mathf.Ceil(SkillPer(_skillKey) * 0.01f);
		int _value = (int)Mathf.Ceil(_att * _per);
		if(_add > 0.0f)
		{
			_value += (int)Mathf.Ceil(_value * _add);
		}
		return _value;
	}

	int SkillDamage(string _skillKey, int _att, float _extra, bool _wantedState)
	{
		return SkillValue(_skillKey, _att, GetSkillAdd(_wantedState) + _extra);
	}

	void Hit(GameObject _target, int _damage, bool _cri, GameObject _caster, bool _type, bool _knockback, bool _stun, int _plus, bool _silence)
	{
		if(_target != null)
		{
			_target.GetComponent<csCharacterBase>().SubHp(_damage, _cri, _caster, _type, _knockback, 0.2f, _stun, _plus, mResistDown, false, false, _silence, false);
		}
	}

	/// <summary>
	/// Whether _obj stands inside the visible field (x between -1.75 and 1.75).
	/// </summary>
	bool InField(GameObject _obj)
	{
		return _obj != null && _obj.transform.position.x > -1.75f && _obj.transform.position.x < 1.75f;
	}

	GameObject CreateEffect(string _path, Vector3 _pos)
	{
		GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_path, string.Empty);
		_obj.transform.position = _pos;
		return _obj;
	}

	#endregion

	#region Heal

	/// <summary>
	/// Skill_1..3 heal _target, Skill_37 the whole team, Skill_4 and Skill_57 lay a healing field at
	/// _target that the healer keeps until it ends. _healAdd is the healer's heal bonus fraction.
	/// </summary>
	public void ActionSkillHeal(string _skillKey, GameObject _target, int _att, float _healAdd, csHeroBase _healer = null, bool _wantedState = false)
	{
		if(_skillKey == "Skill_37")
		{
			List<GameObject> _team = GetTeam(_wantedState);
			int _heal = SkillValue(_skillKey, _att, _healAdd);
			for(int i = 0; i < _team.Count; i++)
			{
				if(_team[i] != null)
				{
					_team[i].GetComponent<csHeroBase>().SkillHeal(_heal);
				}
			}
		}
		else if(_skillKey == "Skill_4" || _skillKey == "Skill_57")
		{
			Vector3 _pos = _target != null ? _target.transform.position : _healer.transform.position;
			_pos.y = 0.0f;
			if(_skillKey == "Skill_4")
			{
				// The field scales by Skill_4 SkillPer itself.
				GameObject _field = CreateEffect("skill/Skill_HealingField", _pos);
				csHealingFieldController _controller = _field.GetComponent<csHealingFieldController>();
				_controller.mHeal = _att + (int)Mathf.Ceil(_att * _healAdd);
				_controller.mWanted = OpponentIsHero() && _wantedState;
				_controller.StartHealingField();
				if(_healer != null)
				{
					_healer.mHealingFieldObj = _field;
				}
			}
			else
			{
				// Three ticks of this field add up to the skill's heal.
				GameObject _field = CreateEffect("skill/Skill_HealingField_2", _pos);
				csHealingField_2_Controller _controller = _field.GetComponent<csHealingField_2_Controller>();
				_controller.mHeal = SkillValue(_skillKey, _att, _healAdd) / 3;
				_controller.mWanted = OpponentIsHero() && _wantedState;
				_controller.StartHealingField();
				if(_healer != null)
				{
					_healer.mHealingFieldObj = _field;
				}
			}
		}
		else if(_target != null)
		{
			_target.GetComponent<csHeroBase>().SkillHeal(SkillValue(_skillKey, _att, _healAdd));
		}
	}

	#endregion

	#region Attack

	/// <summary>
	/// Skill_5..7: a heavy blow on _target that stuns and knocks it back.
	/// </summary>
	public void ActionSkillBash(string _skillKey, bool _dir, GameObject _target, GameObject _caster, int _att, bool _cri, int _add, bool _wantedState = false)
	{
		if(_target != null)
		{
			CreateEffect("etc/DefaultAttackEffectCri", _target.transform.position);
			Hit(_target, SkillDamage(_skillKey, _att, 0.0f, _wantedState), _cri, _caster, true, true, true, _add, false);
		}
	}

	/// <summary>
	/// Skill_8..11: a blade of light flying from the caster across the field in direction _dir.
	/// </summary>
	public void ActionSkillSwordAura(string _skillKey, bool _dir, GameObject _caster, int _att, bool _cri, int _add, float _extra = 0.0f, bool _wantedState = false)
	{
		csBGMManager.PlayEffect("Sound_1_04_skill_sword_aura");
		Vector3 _pos = _caster.transform.position;
		_pos.y = 0.0f;
		_pos.x += _dir ? 0.2f : -0.2f;
		GameObject _aura = CreateEffect("skill/Skill_Sword01", _pos);
		_aura.transform.rotation = Quaternion.Euler(0.0f, _dir ? 0.0f : 180.0f, 0.0f);
		csHeroSwordAuraController _controller = _aura.GetComponent<csHeroSwordAuraController>();
		_controller.mHeroObj = _caster;
		_controller.mTargetPos = new Vector3(_dir ? 1.8f : -1.8f, 0.0f, 0.0f);
		_controller.mAtt = SkillDamage(_skillKey, _att, _extra, _wantedState);
		_controller.mCri = _cri;
		_controller.mAttPlus = _add;
		_controller.mResistDown = mResistDown;
		_controller.mWantedState = OpponentIsHero();
		_controller.mWantedEnemy = _wantedState;
		_controller.mIsPlay = true;
	}

	/// <summary>
	/// Skill_14, 15, 18, 19, 49: a skill arrow shot along _dir (18 and 19 knock back);
	/// Skill_16, 17, 66: a shower of arrows over _target.
	/// </summary>
	public void ActionSkillArrow(string _skillKey, GameObject _target, int _att, GameObject _caster, bool _cri, bool _dir, int _add, float _extra = 0.0f, bool _wantedState = false)
	{
		int _damage = SkillDamage(_skillKey, _att, _extra, _wantedState);
		if(_skillKey == "Skill_16" || _skillKey == "Skill_17" || _skillKey == "Skill_66")
		{
			Vector3 _pos = _target != null ? _target.transform.position : _caster.transform.position;
			_pos.y = 0.0f;
			GameObject _shower = CreateEffect("skill/Skill_ArrowShawer", _pos);
			_shower.GetComponent<csArrowShawerController>().ShowArrowShawer(_damage, _caster, _cri, _add, mResistDown, OpponentIsHero(), _wantedState);
		}
		else
		{
			Vector3 _pos = _caster.transform.position;
			_pos.y = 0.0f;
			GameObject _arrow = CreateEffect("skill/Skill_Arrow", _pos);
			_arrow.transform.rotation = Quaternion.Euler(0.0f, _dir ? 0.0f : 180.0f, 0.0f);
			bool _knockback = _skillKey == "Skill_18" || _skillKey == "Skill_19";
			_arrow.GetComponent<csSkillArrowController>().ShowSkill(_caster, new Vector3(_dir ? 1.8f : -1.8f, 0.0f, 0.0f), _damage, _cri, _knockback, _add, mResistDown, OpponentIsHero(), _wantedState);
		}
	}

	/// <summary>
	/// Skill_20 fireball and Skill_52 blue fire at _target, Skill_21..23 thunder on random opponents
	/// (23 dark thunder), Skill_24 meteor on _target, Skill_65 blue fire ahead along _dir.
	/// </summary>
	public void ActionSkillMagic(string _skillKey, int _att, GameObject _caster, GameObject _target, bool _cri, bool _dir, int _add, float _extra = 0.0f, bool _wantedState = false)
	{
		int _damage = SkillDamage(_skillKey, _att, _extra, _wantedState);
		Vector3 _targetPos = _caster.transform.position;
		_targetPos.x += _dir ? 0.8f : -0.8f;
		if(_target != null)
		{
			_targetPos = _target.transform.position;
		}
		_targetPos.y = 0.0f;

		if(_skillKey == "Skill_21" || _skillKey == "Skill_22" || _skillKey == "Skill_23")
		{
			GameObject _holder = new GameObject("ThunderSkill");
			csThunderController _thunder = _holder.AddComponent<csThunderController>();
			_thunder.mEnemyObj = new List<GameObject>(GetOpponents(_wantedState));
			_thunder.mWanted = OpponentIsHero();
			csTimerDestroy _timer = _holder.AddComponent<csTimerDestroy>();
			_timer.mTime = mThunderCount * 0.5f + 0.5f;
			_thunder.SettingThunder(mThunderCount, _damage, mResistDown, _caster, _cri, _add, _skillKey == "Skill_23" ? "skill/Skill_DarkThunder" : "skill/Skill_Thunder");
		}
		else if(_skillKey == "Skill_24")
		{
			csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
			GameObject _meteor = CreateEffect("skill/Skill_Meteor", new Vector3(_targetPos.x + (_dir ? -0.5f : 0.5f), 1.5f, 0.0f));
			_meteor.GetComponent<csMeteorController>().ShowMeteor(_caster, _targetPos, _damage, _cri, true, true, _add, mResistDown, OpponentIsHero(), _wantedState);
		}
		else if(_skillKey == "Skill_20")
		{
			Vector3 _pos = _caster.transform.position;
			_pos.y = 0.0f;
			GameObject _ball = CreateEffect("skill/Skill_FireBall", _pos);
			csFireBallController _controller = _ball.GetComponent<csFireBallController>();
			_controller.ShowFireBall(_caster, _damage, _controller.mAnim, _targetPos, _cri, _add, mResistDown, OpponentIsHero(), _wantedState);
		}
		else
		{
			Vector3 _pos = _caster.transform.position;
			_pos.y = 0.0f;
			GameObject _fire = CreateEffect("skill/Skill_BlueFire", _pos);
			if(_skillKey == "Skill_65")
			{
				_targetPos.x = _dir ? 1.8f : -1.8f;
			}
			_fire.GetComponent<csBlueFireController>().SettingFire(_caster, _damage, _cri, _targetPos, _wantedState);
		}
	}

	/// <summary>
	/// Skill_32: an explosion on every opponent standing in the field.
	/// </summary>
	public void ActionSkillHellBoom(string _skillKey, int _att, bool _cri, GameObject _caster, int _add, float _extra = 0.0f, bool _wantedState = false)
	{
		csBGMManager.PlayEffect("Sound_1_13_skill_meteo");
		int _damage = SkillDamage(_skillKey, _att, _extra, _wantedState);
		List<GameObject> _opponents = new List<GameObject>(GetOpponents(_wantedState));
		for(int i = 0; i < _opponents.Count; i++)
		{
			if(InField(_opponents[i]))
			{
				CreateEffect("etc/Fx_Explosion01", _opponents[i].transform.position);
				Hit(_opponents[i], _damage, _cri, _caster, false, true, false, _add, false);
			}
		}
	}

	/// <summary>
	/// Skill_27 strikes _target and silences it; Skill_28 strikes it and the caster drinks a share
	/// of the blow (SkillBloodSucking); Skill_42 raises the caster's bonus damage by SkillPer % for
	/// SkillTime seconds.
	/// </summary>
	public void ActionSkillEtc(string _skillKey, int _att, GameObject _caster, bool _cri, GameObject _target, int _add = 0, bool _wantedState = false)
	{
		if(_skillKey == "Skill_42")
		{
			csHeroBase _hero = _caster.GetComponent<csHeroBase>();
			_hero.mAttackPlusAdd = SkillPer(_skillKey) * 0.01f;
			AddBuff(_hero, _skillKey);
		}
		else if(_skillKey == "Skill_28")
		{
			if(_target != null)
			{
				Hit(_target, _att, _cri, _caster, true, false, false, _add, false);
				_caster.GetComponent<csHeroBase>().SkillBloodSucking(_att);
			}
		}
		else if(_target != null)
		{
			Hit(_target, SkillDamage(_skillKey, _att, 0.0f, _wantedState), _cri, _caster, true, false, false, _add, true);
		}
	}

	#endregion

	#region Support

	/// <summary>
	/// Skill_40: every opponent turns on the caster.
	/// </summary>
	public void ActionSkillAggro(string _skillKey, GameObject _caster, bool _wantedState = false)
	{
		List<GameObject> _opponents = GetOpponents(_wantedState);
		for(int i = 0; i < _opponents.Count; i++)
		{
			if(_opponents[i] == null)
			{
				continue;
			}
			if(OpponentIsHero())
			{
				_opponents[i].GetComponent<csHeroBase>().mSelectEnemy = _caster;
			}
			else
			{
				csEnemyBase _enemy = _opponents[i].GetComponent<csEnemyBase>();
				if(!_enemy.mDieState && !_enemy.mIsCastle && !_enemy.mIsOre)
				{
					_enemy.mTargetObj = null;
					_enemy.mMoveTargetObj = _caster;
					_enemy.mIsMove = false;
					_enemy.mIsAttack = false;
					_enemy.mIsTargetMove = true;
				}
			}
		}
	}

	/// <summary>
	/// Skill_33 shields the whole team (hits heal instead), Skill_55 gives the caster an absolute
	/// shield (reflects and cuts hits), Skill_62 makes the caster unable to fall below 1 HP; each
	/// for SkillTime seconds, during which it cannot be cast again.
	/// </summary>
	public void ActionShield(string _skillKey, List<GameObject> _heroes, GameObject _caster = null, bool _wantedState = false)
	{
		if(_skillKey == "Skill_33")
		{
			for(int i = 0; i < _heroes.Count; i++)
			{
				if(_heroes[i] == null)
				{
					continue;
				}
				csHeroBase _hero = _heroes[i].GetComponent<csHeroBase>();
				if(_hero.mShieldObj == null)
				{
					_hero.mShieldObj = AttachEffect("skill/Skill_Shield", _hero);
				}
				_hero.mTinaShield = false;
				AddBuff(_hero, _skillKey);
			}
		}
		else if(_caster != null)
		{
			csHeroBase _hero = _caster.GetComponent<csHeroBase>();
			if(_skillKey == "Skill_55")
			{
				if(_hero.mAbsoluteObj == null)
				{
					_hero.mAbsoluteObj = AttachEffect("skill/Skill_Absolute", _hero);
				}
				_hero.mAbsolute = false;
			}
			else
			{
				if(_hero.mImmortalityObj == null)
				{
					_hero.mImmortalityObj = AttachEffect("skill/Skill_Immortality", _hero);
				}
				_hero.mImmortalityOn = true;
				_hero.mImmortalityState = false;
			}
			AddBuff(_hero, _skillKey);
		}
	}

	GameObject AttachEffect(string _path, csHeroBase _hero)
	{
		GameObject _obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_path, string.Empty);
		Transform _parent = _hero.mShieldPosition != null ? _hero.mShieldPosition : _hero.transform;
		_obj.transform.parent = _parent;
		_obj.transform.localPosition = Vector3.zero;
		return _obj;
	}

	/// <summary>
	/// Skill_46: the hero attacks and moves at double speed for SkillTime seconds.
	/// </summary>
	public void ActionSpeedUp(csHeroBase _hero)
	{
		_hero.mSkillSpeedUp = true;
		_hero.mSkillSpeedUpState = false;
		_hero.mAnimation.mAnimator.speed = 2.0f;
		_hero.SpeedUpSkillInvoke((int)SkillTime(_hero.mSkillKey));
	}

	void AddBuff(csHeroBase _hero, string _skillKey)
	{
		for(int i = 0; i < mBuffHero.Count; i++)
		{
			if(mBuffHero[i] == _hero && mBuffKey[i] == _skillKey)
			{
				mBuffEndTime[i] = Time.time + SkillTime(_skillKey);
				return;
			}
		}
		mBuffHero.Add(_hero);
		mBuffKey.Add(_skillKey);
		mBuffEndTime.Add(Time.time + SkillTime(_skillKey));
	}

	void Update()
	{
		for(int i = mBuffHero.Count - 1; i >= 0; i--)
		{
			if(mBuffHero[i] == null || Time.time >= mBuffEndTime[i])
			{
				if(mBuffHero[i] != null)
				{
					EndBuff(mBuffHero[i], mBuffKey[i]);
				}
				mBuffHero.RemoveAt(i);
				mBuffKey.RemoveAt(i);
				mBuffEndTime.RemoveAt(i);
			}
		}
	}

	void EndBuff(csHeroBase _hero, string _skillKey)
	{
		if(_skillKey == "Skill_33")
		{
			_hero.mTinaShield = true;
			if(_hero.mShieldObj != null)
			{
				Destroy(_hero.mShieldObj);
			}
		}
		else if(_skillKey == "Skill_55")
		{
			_hero.mAbsolute = true;
			if(_hero.mAbsoluteObj != null)
			{
				Destroy(_hero.mAbsoluteObj);
			}
		}
		else if(_skillKey == "Skill_62")
		{
			_hero.mImmortalityOn = false;
			_hero.mImmortalityState = true;
			if(_hero.mImmortalityObj != null)
			{
				Destroy(_hero.mImmortalityObj);
			}
		}
		else if(_skillKey == "Skill_42")
		{
			_hero.mAttackPlusAdd = 0.0f;
		}
	}

	#endregion
}
