/*
 * Collects the heroes overlapping a thunder strike until the strike's SkillEnd event arrives, then
 * freezes the list and hands it to the dragon controller, which damages them. While collecting,
 * each hero's mIsDragonSkillState flag is set on entry and cleared on exit. After the event, exits
 * no longer change the list or the flag.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class csDragonWSkill : csEventReceiver
{
    public csEnemyDragonController mDragonController;
    public List<GameObject> mHeroList = new List<GameObject>();

    public bool mSelectState = true;

    public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null )
    {
        if( _tag == "SkillEnd" )
        {
            mSelectState = false;
            mDragonController.DragonWSkillEnd( mHeroList );
        }
    }

    void OnTriggerEnter2D( Collider2D other )
    {
        if( other.tag == "hero" )
        {
            if( mSelectState )
            {
                if( !mHeroList.Contains( other.gameObject ) )
                {
                    other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = true;
                    mHeroList.Add( other.gameObject );
                }
            }
        }
    }

    /// <summary>
    /// Stay repeats the Enter logic, so a hero inside the area on any physics step while collecting
    /// is added even if no enter event added it.
    /// </summary>
    void OnTriggerStay2D( Collider2D other )
    {
        if( other.tag == "hero" )
        {
            if( mSelectState )
            {
                if( !mHeroList.Contains( other.gameObject ) )
                {
                    other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = true;
                    mHeroList.Add( other.gameObject );
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if( other.tag == "hero" )
        {
            if( mSelectState )
            {
                if( mHeroList.Contains( other.gameObject ) )
                {
                    other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = false;

                    mHeroList.Remove( other.gameObject );
                }
            }
        }
    }
}
