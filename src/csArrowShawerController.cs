/*
 * Deals repeated area damage to the qualifying objects that stay inside this object's 2D trigger.
 * ShowArrowShawer stores the attack settings, splits the attack into sixteenths and schedules the
 * first tick. The trigger callbacks keep mEnemyList in step with what is currently overlapping.
 * ArrowShawer damages that list once per tick, sixteen times, and then destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

//스킬1번 보우기사 스킬
public class csArrowShawerController : MonoBehaviour
{
    public int mAtt;
    public GameObject mHero;
    public bool mCri;
    public int mAttackPlus;
    public float mResistDown;

    /// <summary>
    /// Number of damage ticks already applied; the object is destroyed when this reaches 16.
    /// </summary>
    private int mCount = 0;

    public bool mWantedState;

    public bool mWantedEnemy;

    /// <summary>
    /// Objects currently inside the trigger, kept free of duplicates by the enter and exit
    /// handlers; destroyed entries can stay in the list and are skipped as null.
    /// </summary>
    List<GameObject> mEnemyList = new List<GameObject>();

    public void ShowArrowShawer(int _att, GameObject _obj, bool _cri, int _plus, float _down
                                , bool _wanted , bool _wantedEnemy = false)
    {
        mCri = _cri;
        mAtt = _att;
        // The attack is spread over 16 ticks with integer division: 100 becomes 6 per tick, 96 in
        // total, and any attack below 16 becomes 0.
        mAtt /= 16;
        mHero = _obj;
        mAttackPlus = _plus;
        mResistDown = _down;
        mWantedState = _wanted;
        mWantedEnemy = _wantedEnemy;
        // The first tick comes 0.2 s after setup and the rest follow every 0.5 s, so the volley
        // lasts 0.2 + 15 × 0.5 = 7.7 s.
        Invoke("ArrowShawer", 0.2f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // When mWantedEnemy is true, "hero"-tagged objects are collected; when it is false,
        // "enemy"-tagged ones are. The other mode collects "enemy" or "Wall" objects whose
        // csEnemyBase is not an ore.
        if(mWantedState)
        {
           
                if(mWantedEnemy)
                {
                   if (other.tag == "hero")
                   {
                       if (!mEnemyList.Contains(other.gameObject))
                       {
                       mEnemyList.Add(other.gameObject);
                       }
                   } 

                }
                else
                {
                    if (other.tag == "enemy")
                    {
                       if (!mEnemyList.Contains(other.gameObject))
                       {
                       mEnemyList.Add(other.gameObject);
                       }
                    }
                }
            

        }
        else
        {
        //enemy 태그만 처리
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            if (!other.gameObject.GetComponent<csEnemyBase>().mIsOre)
            {
                if (!mEnemyList.Contains(other.gameObject))
                {
                    mEnemyList.Add(other.gameObject);
                }
            }
        }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if(mWantedState)
        {
            

            if(mWantedEnemy)
            {
                if(other.tag == "hero")
                {
                    if(mEnemyList.Contains(other.gameObject))
                    {
                    mEnemyList.Remove(other.gameObject);
                    }
                }
            }
            else
            {
                if (other.tag == "enemy")
                {
                    if(mEnemyList.Contains(other.gameObject))
                    {
                     mEnemyList.Remove(other.gameObject);
                    }
                }
            }

        }
        else
        {
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            if (!other.gameObject.GetComponent<csEnemyBase>().mIsOre)
            {
                if (mEnemyList.Contains(other.gameObject))
                {
                    mEnemyList.Remove(other.gameObject);
                }
            }
        }
        }
    }

    void ArrowShawer()
    {
        for (int i = 0; i < mEnemyList.Count; i++)
        {
            if(mEnemyList[i] != null)
            {
                // Only targets whose world x lies strictly between -1.71 and 1.71 take damage;
                // others stay listed and can be hit on a later tick.
                if (mEnemyList[i].transform.position.x > -1.71f)
                {
                    if (mEnemyList[i].transform.position.x < 1.71f)
                    {
                        if(mWantedState)
                        {
                            mEnemyList[i].GetComponent<csHeroBase>().SubHp(mAtt, mCri, mHero);
                        }
                        else
                        {
                            mEnemyList[i].GetComponent<csEnemyBase>().SubHp(mAtt, mCri, mHero, false, false, 0.0f, false, mAttackPlus, mResistDown);
                        }
                    }
                }
            }
         
        }
        // The count rises even when nothing was hit, so the lifetime is fixed at sixteen ticks.
        mCount++;
        if(mCount < 16)
        {
            Invoke("ArrowShawer", 0.5f);
        }
        else
        {
            Destroy(gameObject);
        }

    }
}
