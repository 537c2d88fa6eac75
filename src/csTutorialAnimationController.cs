/*
 * Relays tutorial animation tags to the tutorial controller. Four tags are forwarded unchanged,
 * "EnemyAnimationEnd" is handled locally, and any other tag is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTutorialAnimationController : csEventReceiver
{
    public csTutorialController mController;
    public Animator mAnimator;    
    public GameObject mHeroObj;
    public GameObject mEnemy_1;
    public GameObject mEnemy_2;
    public GameObject mEnemy_3;


    private void OnEnable()
    {
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "HeroAnimationEnd")
        {
            // The same tag string is passed on, so the tutorial controller sees the animation
            // names directly.
            mController.Listener("HeroAnimationEnd");            
        }
        else if(_tag == "MoveAnimationEnd")
        {
            mController.Listener("MoveAnimationEnd");
        }
        else if(_tag == "EnemyAnimationEnd")
        {
            // Instead of being forwarded, the enemy animation's end fires this animator's "Attack"
            // trigger. The attack's own end is then forwarded as "AttackAnimationEnd".
            mAnimator.SetTrigger("Attack");
        }
        else if(_tag == "AttackAnimationEnd")
        {
            mController.Listener("AttackAnimationEnd");
        }
        else if(_tag == "SkillAnimationEnd")
        {
            mController.Listener("SkillAnimationEnd");
        }
    }
}
