/*
 * Fires a single arrow toward a local position that strikes the first qualifying target it
 * touches. ShowSkill stores the attack settings and starts movement, and Update steps the arrow
 * each frame. On a hit, the trigger handler spawns a hit effect at the target, marks the arrow as
 * spent, destroys it and applies damage. mWantedState, with mWantedEnemy, switches the targets to
 * "hero"- or "enemy"-tagged objects damaged through csHeroBase. Otherwise the arrow hits "enemy"
 * or "Wall" objects that are not ores.
 */
using UnityEngine;

//보우기사 스킬
public class csSkillArrowController : MonoBehaviour
{
    public GameObject mHeroObj;
    public Vector3 mTargetPos = Vector3.zero;
    public int mAttack;
    public bool mIsPlay;
    public bool mKnockBack;
    public bool mCri;
    public string mType = string.Empty;
    public int mAttPlus;
    public float mResistDown;

    public bool mWantedState;
    public bool mWantedEnemy;

    /// <summary>
    /// Set on the first hit; later trigger callbacks that arrive before the deferred Destroy takes
    /// effect return at once, so one arrow deals damage only once.
    /// </summary>
    private bool mHit;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (mIsPlay)
        {
            MoveArrow();
        }
    }

    /// <summary>
    /// With only the required arguments, knockback is off, _plus and _down are 0 and wanted mode is
    /// off.
    /// </summary>
    public void ShowSkill(GameObject _hero, Vector3 _pos, int _att, bool _cri , bool _knockback = false, int _plus = 0
                            , float _down = 0.0f, bool _wanted = false, bool _wantedEnemy = false)
    {
        mHeroObj = _hero;
        mTargetPos = _pos;
        mAttack = _att;
        mKnockBack = _knockback;
        mCri = _cri;
        mAttPlus = _plus;
        mIsPlay = true;
        mResistDown = _down;

        mWantedState = _wanted;
        mWantedEnemy = _wantedEnemy;
    }


    public void MoveArrow()
    {
        // This reads and writes localPosition, so mTargetPos is in the parent's space; at 0.8
        // units per second, a 2-unit flight takes 2.5 seconds.
        var newPos = Vector2.MoveTowards(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y), mTargetPos, Time.deltaTime * 0.8f);
        this.transform.localPosition = new Vector3(newPos.x, newPos.y, 0);
        var distance = Vector2.Distance(this.transform.localPosition, mTargetPos);
        if (distance < 0.01f)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (mHit)
        {
            return;
        }
        if(mWantedState)
        {
            if(mWantedEnemy)
            {
                if (other.tag == "hero")
                {
                    csHeroBase hero = other.gameObject.GetComponent<csHeroBase>();
                    // Only targets strictly between world x -1.71 and 1.71 are hit; outside that
                    // band the arrow flies on and may still hit another target.
                    if (hero.transform.position.x > -1.71f)
                    {
                        if (hero.transform.position.x < 1.71f)
                        {
                            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                            obj.transform.position = other.gameObject.transform.position;
                            mHit = true;
                            // Destroy is deferred to the end of the frame, so the SubHp call below
                            // still runs with this object's fields intact.
                            Destroy(this.gameObject);
                            hero.SubHp(mAttack, mCri, mHeroObj, false, false);
                        }
                    }
                }
            }
            else
            {
                if (other.tag == "enemy")
                {
                    csHeroBase hero = other.gameObject.GetComponent<csHeroBase>();
                    if (hero.transform.position.x > -1.71f)
                    {
                        if (hero.transform.position.x < 1.71f)
                        {
                            GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                            obj.transform.position = other.gameObject.transform.position;
                            mHit = true;
                            Destroy(this.gameObject);
                            hero.SubHp(mAttack, mCri, mHeroObj, false, false);
                        }
                    }
                }
            }
        }
        else
        {
        if (other.tag == "enemy" || other.tag == "Wall")
        {
            csEnemyBase enemy = other.gameObject.GetComponent<csEnemyBase>();
            if (!enemy.mIsOre)
            {
                if (enemy.transform.position.x > -1.71f)
                {
                    if (enemy.transform.position.x < 1.71f)
                    {
                        GameObject obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
                        obj.transform.position = other.gameObject.transform.position;
                        mHit = true;
                        Destroy(this.gameObject);
                        // Passes true, the stored mKnockBack and a fixed 0.2; the sword aura
                        // passes its mKnockValue in the slot that holds 0.2 here.
                        enemy.SubHp(mAttack, mCri, mHeroObj, true, mKnockBack, 0.2f, false, mAttPlus, mResistDown);
                    }
                }
            }
        }
        }
    }
}
