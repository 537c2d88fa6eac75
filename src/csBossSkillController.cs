/*
 * Applies boss skill damage to every living hero in a given list and picks the routine by name, by
 * invoking "BossSkill_" plus the act string. ShowBossSkill resets the shared hit counter and
 * stores the damage, the targets and the objects in fields that the timed routines read on each
 * tick. Acts 1, 5 and 8 re-invoke themselves to hit several times. Act 4 hits once after a delay,
 * and acts 2 and 3 hit once at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBossSkillController : MonoBehaviour {

    public GameObject mEnemy = null;
    public int mAtt = 0;
	public List<GameObject>  		mHeroList 			= new List<GameObject>();
    private int mCount = 0;
    public string mAct = "1";

    private GameObject mSkillObj = null;

    /// <summary>
    /// _me is passed to SubHp as the attacker. _obj is destroyed only by act 8, after its last hit.
    /// </summary>
    public void ShowBossSkill(int _att, string _act, List < GameObject > _hero, GameObject _obj = null, GameObject _me = null)
    {
        mCount = 0;
        mAtt = _att;
        mHeroList = _hero;
        mAct = _act;
        mSkillObj = _obj;
        mEnemy = _me;

        // With a zero delay the routine runs on the next Invoke check. _act must match a
        // BossSkill_ suffix defined in this class.
        Invoke("BossSkill_"+mAct, 0f);
    }

    private void BossSkill_1()
    {
        csHeroBase _hBase;

        for (int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				_hBase			= mHeroList[i].GetComponent <csHeroBase>();

				if(_hBase.mDie == false)
				{
					_hBase.SubHp(mAtt, false, mEnemy);
				}
			}
		}
        // mCount counts the hits already dealt, and a reschedule happens only while it is below 6.
        // Act 1 therefore deals six hits, 0.5 s apart, over 2.5 s.
        mCount++;
        if (mCount < 6)
        { 
            Invoke("BossSkill_1", 0.5f); 
        }
    }

    private void BossSkill_2()
    {
        csHeroBase _hBase;

        for (int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				_hBase			= mHeroList[i].GetComponent <csHeroBase>();

				if(_hBase.mDie == false)
				{
					_hBase.SubHp(mAtt, false, mEnemy);
				}
			}
		}
    }
    private void BossSkill_3()
    {
        csHeroBase _hBase;

        for (int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				_hBase			= mHeroList[i].GetComponent <csHeroBase>();

				if(_hBase.mDie == false)
				{
					_hBase.SubHp(mAtt, false, mEnemy);
				}
			}
		}
    }

    private void BossSkill_4()
    {
        // Act 4 deals its single hit 3.5 s after being shown.
        Invoke("SkillStart", 3.5f);
    }

    private void SkillStart()
    {
        csHeroBase _hBase;

        for (int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				_hBase			= mHeroList[i].GetComponent <csHeroBase>();

				if(_hBase.mDie == false)
				{
					_hBase.SubHp(mAtt, false, mEnemy);
				}
			}
		}
    }

    private void BossSkill_5()
    {
        csHeroBase _hBase;

        for (int i = 0; i < mHeroList.Count; i++)
		{
			if(mHeroList[i] != null)
			{
				_hBase			= mHeroList[i].GetComponent <csHeroBase>();

				if(_hBase.mDie == false)
				{
					_hBase.SubHp(mAtt, false, mEnemy);
				}
			}
		}

        // Same counter pattern as act 1, capped at 4: four hits, 0.5 s apart.
        mCount++;
        if (mCount < 4)
        {
            Invoke("BossSkill_5", 0.5f);
        }
    }

    private void BossSkill_8()
    {
        csHeroBase _hBase;

        for (int i = 0; i < mHeroList.Count; i++)
        {
            if (mHeroList[i] != null)
            {
                _hBase = mHeroList[i].GetComponent<csHeroBase>();

                if (_hBase.mDie == false)
                {
                    _hBase.SubHp(mAtt, false, mEnemy);
                }
            }
        }

        // Act 8 hits five times, at 0, 2, 4, 6 and 8 s, and only then destroys the skill object it
        // was given.
        mCount++;
        if (mCount < 5)
        {
            Invoke("BossSkill_8", 2f);
        }
        else
        {
            if (mSkillObj != null)
            {
                Destroy(mSkillObj);
            }
        }
    }

}
