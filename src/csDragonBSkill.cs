/*
 * Flies an ice projectile to a target point, collecting the heroes that overlap its trigger on the
 * way. When the move finishes, it stuns and damages each living hero it holds, spawns an ice dust
 * effect and destroys itself. SkillSetting must be called once after spawning: it starts the
 * tween, and the tween's completion callback runs SkillEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class csDragonBSkill : MonoBehaviour
{
    private int mAtk;
    private Vector3 mTargerPos = Vector3.zero;
    private List<GameObject> mHeroList = new List<GameObject>();
    private bool mIsIng = true;

    public void SkillSetting( int _atk, Vector3 _pos )
    {
        mAtk = _atk;
        mTargerPos = _pos;

        MoveToTarget();
    }

    /// <summary>
    /// Atan2(dx, dy) measures the angle from the up axis. It is negated for a Z rotation and
    /// converted from radians to degrees. For a target straight to the right, Atan2(1, 0) is 90
    /// degrees, giving -90, so the sprite's up side points right.
    /// </summary>
    Quaternion GetRotFromVectors(Vector2 _start, Vector2 _end)
    {
        return Quaternion.Euler(0f, 0f, -Mathf.Atan2(_end.x - _start.x, _end.y - _start.y) * 57.29578f);
    }

    void MoveToTarget()
    {
        transform.rotation = GetRotFromVectors( transform.position, mTargerPos );
        iTween.MoveTo( gameObject, iTween.Hash( "x", mTargerPos.x, "y", mTargerPos.y, "easeType", iTween.EaseType.easeInQuart, "Speed", 1f, "oncomplete", "SkillEnd" ) );
    }

    void OnTriggerEnter2D( Collider2D other )
    {
        if( other.tag.Equals( "hero" ) && mIsIng ) 
        {
            if( !mHeroList.Contains( other.gameObject ) )
            {
                mHeroList.Add( other.gameObject );
            }
        }
    }

    void OnTriggerExit2D( Collider2D other )
    {
        if( other.tag.Equals( "hero" ) && mIsIng )
        {
            if( mHeroList.Contains( other.gameObject ) )
            {
                mHeroList.Remove( other.gameObject ); 
            }
        }
    }

    void SkillEnd()
    {
        csBGMManager.PlayEffect( "Snd_Ice" );
        // Stops later trigger callbacks from editing the hero list.
        mIsIng = false;

        GameObject tmpEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("skill/Fx_Dragon_B_IceDust");

        Vector3 tmpVec = this.transform.position;

        // The dust takes the projectile's x but a fixed y of -0.1.
        tmpVec.y = -0.1f;
        tmpEffect.transform.position = tmpVec;

        for( int i = 0; i < mHeroList.Count; i++ )
        {
            csHeroBase tmpHero = mHeroList[ i ].GetComponent<csHeroBase>();

            if( !tmpHero.mDie )
            {
                tmpHero.StunSetting();
                tmpHero.SubHp( mAtk, false, null, false, false, 0.0f, false, 0, 0, false, true );
            }
        }

        Destroy( this.gameObject );
    }
}
