/*
 * Sends a sword wave toward mTargetPos at 2 units per second. It damages each qualifying object it
 * passes on first contact and knocks back enemies. Its public fields, including mIsPlay, must be
 * set before it moves. When a tutorial listener is attached, it also sends a single "EnemyDie"
 * event once the wave reaches x = 1.0.
 */
using UnityEngine;

//스킬 엑스 가야 평타 범위 안에 들어옴
public class csHeroSwordAuraController : MonoBehaviour
{
    public bool mIsPlay;
    public GameObject mHeroObj;
    public Vector3 mTargetPos = Vector3.zero;
    public int mAtt;
    public bool mCri;
    public int mAttPlus;
    public float mResistDown;
    public float mKnockValue = 0.2f;

    /// <summary>
    /// Cleared after the first event so the tutorial listener is told only once.
    /// </summary>
    private bool mTutorial = true;
    public csEventReceiver mTutorialListener;

    public bool mWantedState;

    public bool mWantedEnemy;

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

            if(mWantedEnemy)
            {
                if (other.tag == "hero")
                {
                    Vector3 pos = other.gameObject.transform.position;
                    // Only targets strictly between x -1.74 and 1.74 are hit; the wave keeps going
                    // after a hit, so several targets can be struck.
                    if(pos.x > -1.74f && pos.x < 1.74f)
                    {
                        csHeroBase hero = other.gameObject.GetComponent<csHeroBase>();
                        hero.SubHp(mAtt, mCri, mHeroObj, false, false);

                    }
                }
            }
            else
            {
                if (other.tag == "enemy")
                {
                    Vector3 pos = other.gameObject.transform.position;
                    if(pos.x > -1.74f && pos.x < 1.74f)
                    {
                    csHeroBase hero = other.gameObject.GetComponent<csHeroBase>();
                    hero.SubHp(mAtt, mCri, mHeroObj, false, false);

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
                Vector3 pos = other.gameObject.transform.position;
                if(pos.x > -1.74f && pos.x < 1.74f)
                {
                    csEnemyBase enemy = other.gameObject.GetComponent<csEnemyBase>();
            // Passes true and mKnockValue, which is 0.2 unless changed, in the knockback slots of
            // SubHp.
            enemy.SubHp(mAtt, mCri, mHeroObj, true, true,mKnockValue,false,mAttPlus,mResistDown);
                }
            }
        }
        }
    }

    void MoveToTarget()
    {      
        var newPos = Vector2.MoveTowards(new Vector3(this.transform.localPosition.x,this.transform.localPosition.y), mTargetPos, Time.deltaTime * 2f);
        this.transform.position = new Vector3(newPos.x, newPos.y, 0);
        var distance = Vector2.Distance(this.transform.localPosition, mTargetPos);
        if (distance < 0.01f)
        {
            Destroy(this.gameObject);
        }

        // Destroy takes effect at the end of the frame, so this check still runs on the arrival
        // frame.
        if(mTutorialListener != null)
        {
            if(mTutorial == true)
            {
                // Trace with a target at x 1.5: the event fires on the first frame the wave
                // reaches x 1.0, before it arrives.
                if (this.transform.position.x >= 1.0f)
                {
                    mTutorialListener.Listener("EnemyDie");
                    mTutorial = false;
                }
            }
        }
    }

}
