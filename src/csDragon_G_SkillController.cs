/*
 * Drives one ground zone of the dragon's G attack. A projectile glides to its target point,
 * explodes to damage and silence the heroes inside, and then deals repeating damage to the heroes
 * it holds. Before landing, the trigger callbacks only track overlap. After landing (mIsStart),
 * they claim heroes through csHeroBase.mIsDragonSkillState, so a hero held by one zone is not
 * taken by another, and they release heroes on exit with a three-second silence end. Setting
 * starts the movement; SkillEndSetting schedules SkillEnd, which stops the damage loop and
 * destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class csDragon_G_SkillController : MonoBehaviour
{
    public csDragonMapController mDragonController;
    public Vector3 mTargetpos = Vector3.zero;
    public int mAtk;
    public bool mIsStart;
    public bool mIsPlay;

    private List<GameObject> mHeroList = new List<GameObject>();
    void Update()
    {
        if( mIsPlay == true )
        {
            MoveToTarget();
        }
    }

    void MoveToTarget()
    {
        // Steps toward the target at one unit per second of frame time; the target's z is dropped.
        Vector2 tmpPoss = Vector2.MoveTowards( new Vector3( transform.localPosition.x, transform.localPosition.y ), mTargetpos, Time.deltaTime * 1.0f );
        transform.position = new Vector3( tmpPoss.x, tmpPoss.y, 0.0f );

        float tmpDis = Vector2.Distance( transform.localPosition, mTargetpos );

        // Landing runs once, because mIsPlay is cleared here and Update then stops calling this
        // method.
        if( tmpDis < 0.01f )
        {
            mIsPlay = false;
            mIsStart = true;

            GameObject tmpEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Explosion01");
            tmpEffect.transform.position = transform.position;

            // Every living hero overlapping at impact takes the full mAtk and is silenced,
            // including heroes that another zone already flagged.
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList.Count > i)
                {
                    if( mHeroList[ i ] != null )
                    {
                        csHeroBase tmpHero = mHeroList[ i ].GetComponent<csHeroBase>();

                        if( !tmpHero.mDie )
                        {
                            tmpHero.SubHp( mAtk, false, null, true, false, 0.0f, false, 0, 0, false, true );
                            tmpHero.HeroSilence();
                        }
                    }
                }
            }

            // Walks backwards so RemoveAt does not skip the next entry. Heroes already flagged are
            // dropped from this list; the rest are flagged and kept for the periodic damage.
            for( int i = mHeroList.Count - 1; i >= 0; i-- )
            {
                if( mHeroList[ i ] != null )
                {
                    csHeroBase tmpHero = mHeroList[ i ].GetComponent<csHeroBase>();

                    if( tmpHero.mIsDragonSkillState )
                    {
                        mHeroList.RemoveAt( i );
                    }
                    else
                    {
                        tmpHero.mIsDragonSkillState = true;
                    }
                }
            }

            csBGMManager.PlayEffect( "Snd_Boom" );
            // Periodic damage starts half a second after impact.
            Invoke( "StartDotDamage", 0.5f );
        }
    }

    public void Setting( Vector3 _target, int _att )
    {
        mTargetpos = _target;
        mAtk = _att;

        mIsPlay = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "hero")
        {
            if( mIsStart )
            {
                // After landing, a hero is claimed only if it is not already flagged, and it is
                // silenced as it enters.
                if( !mHeroList.Contains( other.gameObject ) && !other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState )
                {
                    other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = true;
                    mHeroList.Add( other.gameObject );

                    csHeroBase tmpHero = other.gameObject.GetComponent<csHeroBase>();
                    tmpHero.HeroSilence();
                }
            }
            else
            {
                if (!mHeroList.Contains(other.gameObject))
                    mHeroList.Add(other.gameObject);
            }
        }
    }

    void OnTriggerExit2D( Collider2D other )
    {
        if( other.tag == "hero" )
        {
            if( mIsStart )
            {
                if( mHeroList.Contains( other.gameObject ) )
                {
                    mHeroList.Remove( other.gameObject );

                    csHeroBase tmpHero = other.gameObject.GetComponent<csHeroBase>();

                    tmpHero.mIsDragonSkillState = false;

                    // Only a silenced hero gets its silence end scheduled three seconds out.
                    if( tmpHero.mSilenceObj != null )
                    {
                        tmpHero.HeroSilenceEndTimeSet( 3.0f );
                    }
                }
            }
            else
            {
                if( mHeroList.Contains( other.gameObject ) )
                {
                    mHeroList.Remove( other.gameObject );
                }
            }
        }
    }

    public void SkillEndSetting( float _time )
    {
        Invoke( "SkillEnd", _time );
    }

    void SkillEnd()
    {
        //skill end
        if( IsInvoking( "StartDotDamage" ) )
        {
            CancelInvoke( "StartDotDamage" );
        }

        // Walks the map controller's hero list, not this zone's own list, so every silenced hero
        // gets its silence end scheduled.
        for( int i = 0; i < mDragonController.mHeroList.Count; i++ )
        {
            if( mDragonController.mHeroList[ i ] != null )
            {
                csHeroBase tmpHero = mDragonController.mHeroList[ i ].GetComponent<csHeroBase>();

                if( tmpHero.mSilenceObj != null )
                {
                    tmpHero.HeroSilenceEndTimeSet( 3.0f );
                }
            }
        }

        Destroy( this.gameObject );
    }

    /// <summary>
    /// Repeats every half second while mIsStart holds, until SkillEnd cancels the pending call.
    /// Each tick deals a tenth of mAtk, truncated: mAtk 55 gives 5 per tick and mAtk 9 gives 0.
    /// </summary>
    public void StartDotDamage()
    {
        if( mIsStart )
        {
            for (int i = 0; i < mHeroList.Count; i++)
            {
                if (mHeroList.Count > i)
                {
                    if( mHeroList[ i ] != null )
                    {
                        csHeroBase tmpHero = mHeroList[ i ].GetComponent<csHeroBase>();

                        if( tmpHero != null )
                        {
                            if( !tmpHero.mDie )
                            {
                                int tmp = ( int )( (float)mAtk * 0.1f );

                                tmpHero.SubHp( tmp, false, null, true, false, 0.0f, false, 0, 0, false, true );
                            }
                        }
                    }
                }
            }
            Invoke( "StartDotDamage", 0.5f );
        }
    }
}
