/*
 * Flies a fireball toward a point and explodes it when it touches a qualifying object.
 * ShowFireBall stores the attack settings and starts movement, and Update moves the fireball each
 * frame. On contact, the trigger handler stops movement and calls Boom, which plays the "Attack"
 * animation and damages the entries of mSelectEnemy that are close enough. mWantedState switches
 * the targets to "hero"- or "enemy"-tagged objects, damaged through csHeroBase.
 */
using UnityEngine;
using System.Collections.Generic;
//스킬 세번 화염구
public class csFireBallController : MonoBehaviour
{
    public bool mIsPlay;
    public Vector3 mTargetPos = Vector3.zero;
    public GameObject mHero;
    public int mAtt;
    public Animator mAnim;
    public bool mCri;
    /// <summary>
    /// Candidates that Boom checks; each must also pass the x-band and distance tests before it is
    /// damaged.
    /// </summary>
    public List<GameObject> mSelectEnemy = new List<GameObject>();
    public int mAttPlus;
    public float mResistDown;

    public bool mWantedState;

    public bool mWantedEnemy;

    // Update is called once per frame
    void Update()
    {
        if (mIsPlay)
        {
            MoveToTarget();
        }
    }

    public void ShowFireBall(GameObject _hero , int _att , Animator _anim,Vector3 _pos
                             ,bool _cri, int _plus, float _down
                            , bool _wanted , bool _wantedEnemy = false)
    {
        mCri = _cri;
        mIsPlay = true;
        mHero = _hero;
        mAtt = _att;
        mAnim = _anim;
        mAttPlus = _plus;
        mTargetPos = _pos;
        mResistDown = _down;
        mWantedState = _wanted;
        mWantedEnemy = _wantedEnemy;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Each qualifying contact calls Boom; clearing mIsPlay only stops the movement.
        if(mWantedState)
        {
            
                if(mWantedEnemy)
                {
                    if (other.tag == "hero")
                    {
                        mIsPlay = false;
                        Boom();
                    }
                }
                else
                {
                    if (other.tag == "enemy" )
                    {
                        mIsPlay = false;
                        Boom();
                    }
                }   
            

        }
        else
        {
        // Outside mWantedState, "enemy" and "Wall" objects count unless their csEnemyBase is an
        // ore.
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            if (!other.gameObject.GetComponent<csEnemyBase>().mIsOre)
            {
                mIsPlay = false;
                Boom();
            }
        }       
        }
    }

    void Boom()
    {
        mAnim.SetTrigger("Attack");
        for (int i = 0; i < mSelectEnemy.Count; i++)
        {
            if (mSelectEnemy[i] != null)
            {
                if (mSelectEnemy[i].transform.position.x > -1.71f)
                {
                    if (mSelectEnemy[i].transform.position.x < 1.71f)
                    {
                        float distance = Vector2.Distance(mSelectEnemy[i].transform.position, transform.position);
                        // Only candidates within 0.4 world units of the fireball's centre and
                        // strictly between x -1.71 and 1.71 are damaged.
                        if (distance <= 0.4f)
                        {
                            if(mWantedState)
                            {
                                mSelectEnemy[i].GetComponent<csHeroBase>().SubHp(mAtt, mCri, mHero);
                            }
                            else
                            {
                                 // Passes true and 0.2 in the slots where the meteor and arrow
                                 // controllers pass their knockback flag and value.
                                 mSelectEnemy[i].GetComponent<csEnemyBase>().SubHp(mAtt, mCri, mHero, false, true, 0.2f, false, mAttPlus, mResistDown);
                            }
                           
                        }
                    }
                }
            }
        }
    }

    void MoveToTarget()
    {
        // Steps toward mTargetPos at 1 unit per second and destroys the fireball within 0.01 of
        // it; a hit alone does not destroy it.
        var newPos = Vector2.MoveTowards(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y), mTargetPos, Time.deltaTime * 1.0f);
        this.transform.position = new Vector3(newPos.x, newPos.y, 0);
        var distance = Vector2.Distance(this.transform.localPosition, mTargetPos);
        if (distance < 0.01f)
        {
            Destroy(this.gameObject);
        }
    }

}
