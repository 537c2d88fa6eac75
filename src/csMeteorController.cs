/*
 * Moves a projectile onto a point and applies area damage where it lands. ShowMeteor stores the
 * attack settings and starts movement. While it travels, the trigger callbacks keep mSelectEnemy
 * equal to the qualifying objects currently overlapping. On arrival, MoveToTarget freezes that
 * list, optionally spawns an explosion effect, damages each listed target inside the x band and
 * destroys the projectile. mWantedState, with mWantedEnemy, switches the targets to "hero"- or
 * "enemy"-tagged objects damaged through csHeroBase.
 */
using UnityEngine;
using System.Collections.Generic;

//스킬 네번 메테오
public class csMeteorController : MonoBehaviour
{
    public GameObject mHero;
    public Vector3 mTargetpos = Vector3.zero;
    public int mAtt;
    /// <summary>
    /// Targets overlapping the projectile, without duplicates; the list changes only while
    /// mSelectState is true.
    /// </summary>
    private List<GameObject> mSelectEnemy = new List<GameObject>();
    /// <summary>
    /// Set to false on arrival so no trigger event can change the list while damage is applied.
    /// </summary>
    private bool mSelectState = true;
    public bool mIsPlay;
    public bool mCri;
    public bool mMeteor = false;
    /// <summary>
    /// Forwarded to csEnemyBase.SubHp in the slot where the arrow controller passes its knockback
    /// flag.
    /// </summary>
    private bool mIsKnockBack;
    public int mAttPlus;
    public float mResistDown;

    public bool mWantedState;

    public bool mWantedEnemy;

   void Start()
   {

   }

    /// <summary>
    /// Every parameter after _cri has a default, so callers can pass only the hero, target, attack
    /// and crit; wanted mode is then off and _plus and _down are 0.
    /// </summary>
    public void ShowMeteor(GameObject _hero , Vector3 _target, int _att , bool _cri ,bool _knockback = false ,bool _meteor = false, int _plus = 0, float _down = 0.0f
                            , bool _wanted = false , bool _wantedEnemy = false)
    {
        mHero = _hero;
        mTargetpos = _target;
        mAtt = _att;
        mIsPlay = true;
        mIsKnockBack = _knockback;
        mMeteor = _meteor;
        mCri = _cri;
        mAttPlus = _plus;
        mResistDown = _down;

    mWantedState = _wanted;
    mWantedEnemy = _wantedEnemy;
    }

    void Update()
    {
        
        if(mIsPlay)
        {
            MoveToTarget();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
       if(mWantedState)
       {
        if (mSelectState == true)
        {
            if(mWantedEnemy)
            {
                if (other.tag == "hero")
                {
                    if (!mSelectEnemy.Contains(other.gameObject))
                    {
                        mSelectEnemy.Add(other.gameObject);
                    }
                }
            }
            else
            {
                if (other.tag == "enemy")
                {
                    if (!mSelectEnemy.Contains(other.gameObject))
                    {
                        mSelectEnemy.Add(other.gameObject);
                    }
                }
            }

        }
       }
       else
       {
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            if (mSelectState == true)
            {
                // The && short-circuits, so csEnemyBase is looked up only for objects not already
                // listed; ore objects are never added.
                if (!mSelectEnemy.Contains(other.gameObject) && !other.gameObject.GetComponent<csEnemyBase>().mIsOre)
                {
                    mSelectEnemy.Add(other.gameObject);
                }
            }
        }
       }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if(mWantedState)
        {
            if (mSelectState == true)
            {
                 if(mWantedEnemy)
                 {
                   if (other.tag == "hero")
                    {
                        if(mSelectEnemy.Contains(other.gameObject))
                        {
                    mSelectEnemy.Remove(other.gameObject);
                        }
                    }
                 }
                 else
                 {
                    if (other.tag == "enemy")
                    {
                       if(mSelectEnemy.Contains(other.gameObject))
                       {
                         mSelectEnemy.Remove(other.gameObject);
                       }
                    }
                 }

            }
        }
        else
        {
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            if (mSelectState == true)
            {
                // No ore check is needed on removal because ore objects never enter the list.
                if (mSelectEnemy.Contains(other.gameObject))
                {
                    mSelectEnemy.Remove(other.gameObject);
                }
            }
        }       
        }
    }

    void MoveToTarget()
    {
        // Moves at 1.5 units per second, so a flight 3 units long lands after about 2 seconds.
        var newPos = Vector2.MoveTowards(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y), mTargetpos, Time.deltaTime * 1.5f);
        this.transform.position = new Vector3(newPos.x, newPos.y, 0);
        var distance = Vector2.Distance(this.transform.localPosition, mTargetpos);
        if (distance < 0.01f)
        {
            // mMeteor only controls the "etc/Fx_Explosion01" effect; damage is applied either way.
            if(mMeteor)
            {
            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Explosion01");
            obj.transform.position = gameObject.transform.position;
            }
            mSelectState = false;
            mIsPlay = false;
            for (int i = 0; i < mSelectEnemy.Count; i++)
            {
                if(mSelectEnemy[i] != null)
                {
                    // Only targets strictly between world x -1.75 and 1.75 at the moment of
                    // landing are hit.
                    if (mSelectEnemy[i].transform.position.x > -1.75f)
                    {
                        if (mSelectEnemy[i].transform.position.x < 1.75f)
                        {
                            if(mSelectEnemy[i] != null)
                            {
                                if(mWantedState)
                                {
                                    mSelectEnemy[i].GetComponent<csHeroBase>().SubHp(mAtt, mCri, mHero);
                                }
                                else
                                {
                                    // Uses mIsKnockBack as the knockback flag with a fixed value
                                    // of 0.2.
                                    mSelectEnemy[i].GetComponent<csEnemyBase>().SubHp(mAtt, mCri, mHero, false, mIsKnockBack, 0.2f, false, mAttPlus, mResistDown);
                                }
                            }
                        }
                    }
                }
            }
            // Destroyed right after the damage pass, so each meteor hits each listed target at
            // most once.
            Destroy(this.gameObject);
        }
    }
}
