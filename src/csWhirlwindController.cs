/*
 * Runs a timed area attack that damages colliders inside this object's 2D trigger. ShowWhirlwind
 * stores the attack settings and schedules the first Whirlwind tick. The trigger callbacks keep a
 * list of targets, and which tags count depends on the two wanted flags. Each tick damages the
 * listed targets, then schedules the next tick. After ten ticks it tells the hero the whirlwind
 * ended and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class csWhirlwindController : MonoBehaviour
{
    public int mAtt;
    public GameObject mHero;
    public bool mCri;
    public int mAttPlus;
    public float mResisttDown;
    /// <summary>
    /// Targets currently inside the trigger; the Contains checks keep each object listed once.
    /// </summary>
    private List<GameObject> mEnemyList = new List<GameObject>();
    /// <summary>
    /// Ticks run so far; the tenth tick ends the whirlwind.
    /// </summary>
    private int mCount = 0;

    public bool mWantedState;
    public bool mWantedEnemy;

    void Update()
    {
    }

    /// <summary>
    /// Must be called to start the effect, since nothing else schedules Whirlwind; mResisttDown is
    /// not set here and keeps its inspector value.
    /// </summary>
    public void ShowWhirlwind(int _att, GameObject _obj, bool _cri, int _plus, bool _wanted,bool _wantedEnemy = false)
    {
        mCri = _cri;
        mAtt = _att;
        mHero = _obj;
        mAttPlus = _plus;
        mWantedState = _wanted;
        mWantedEnemy = _wantedEnemy;
        Invoke("Whirlwind", 0.2f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // In wanted mode, mWantedEnemy picks "hero" or "enemy" tags, damaged through csHeroBase;
        // otherwise "enemy" and "Wall" tags are damaged through csEnemyBase.
        if(mWantedState)
        {
            if(mWantedEnemy)
            {
                if (other.tag == "hero")
                {
                    if (mEnemyList.Contains(other.gameObject) == false)
                    {
                        mEnemyList.Add(other.gameObject);
                    }
                }
            }
            else
            {
                if (other.tag == "enemy")
                {
                    if (mEnemyList.Contains(other.gameObject) == false)
                    {
                        mEnemyList.Add(other.gameObject);
                    }
                }
            }
        }
        else
        {
            if (other.tag == "enemy" || other.tag == "Wall")
            {
                // Objects flagged as ore are never added, so they are never hit.
                if (other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
                {
                    if (mEnemyList.Contains(other.gameObject) == false)
                    {
                        mEnemyList.Add(other.gameObject);
                    }
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (mWantedState)
        {
            if (mWantedEnemy)
            {
                if (other.tag == "hero")
                {
                    if (mEnemyList.Contains(other.gameObject) == true)
                    {
                        mEnemyList.Remove(other.gameObject);
                    }
                }
            }
            else
            {
                if (other.tag == "enemy")
                {
                    if (mEnemyList.Contains(other.gameObject) == true)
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
                if (other.gameObject.GetComponent<csEnemyBase>().mIsOre == false)
                {
                    if (mEnemyList.Contains(other.gameObject) == true)
                    {
                        mEnemyList.Remove(other.gameObject);
                    }
                }
            }
        }
    }

    void Whirlwind()
    {
        for (int i = 0; i < mEnemyList.Count; i++)
        {
            // Destroyed targets stay in the list as null entries and are skipped.
            if (mEnemyList[i] != null)
            {
                // Only targets strictly between x = -1.68 and 1.68 take damage; one at x = 1.7
                // stays listed but is not hit.
                if (mEnemyList[i].transform.position.x > -1.68f && mEnemyList[i].transform.position.x < 1.68f)
                {
                    // Re-read from the hero on every hit, replacing the _plus value passed to
                    // ShowWhirlwind.
                    mAttPlus = mHero.GetComponent<csHeroBase>().AddDamage();
                    if (mWantedState)
                    {
                        mEnemyList[i].GetComponent<csHeroBase>().SubHp(mAtt, mCri, mHero, false,false,0.2f,false,0,0,false,false,false,false);
                    }
                    else
                    {
                        mEnemyList[i].GetComponent<csEnemyBase>().SubHp(mAtt, mCri, mHero, true,false,0,false,mAttPlus,mResisttDown,false,false,false,false);
                    }
                }
            }
        }

        // First tick at 0.2 s, then every 0.5 s, so the tenth tick lands at 0.2 + 9 × 0.5 = 4.7 s.
        mCount++;
        if(mCount < 10)
        {
            Invoke("Whirlwind", 0.5f);
        }
        else
        {
            mHero.GetComponent<csHeroBase>().EndWhirlwind();
            Destroy(gameObject);
        }
    }
}
