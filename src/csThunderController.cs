/*
 * Strikes random targets from mEnemyObj one at a time. SettingThunder stores the settings and
 * makes the first strike at once. Each SkillThunder call picks a target, spawns the mThunderObj
 * prefab at its x and deals damage. It then reschedules itself every 0.5 s until mThunderMaxCount
 * calls are counted, and destroys the object. mWanted chooses csHeroBase over csEnemyBase for
 * damage.
 */
using UnityEngine;
using System.Collections.Generic;


//스킬 네번 썬더,메테오
public class csThunderController : MonoBehaviour
{
    /// <summary>
    /// Candidate list filled from outside; the same target can be picked again on later strikes.
    /// </summary>
    public List<GameObject> mEnemyObj = new List<GameObject>();
    private int mThunderCount = 0;
    private int mThunderMaxCount = 0;
    private int mThunderAtt = 0;
    private float mThunderResistDown;
    private GameObject mThunderHero;
    private bool mCri;
    private int mAttPlus;

    public bool mWanted;

    private string mThunderObj = string.Empty;

    public void SettingThunder(int _count, int _att ,float _resist,GameObject _hero , bool _cir , int _plus,string _obj)
    {
        mThunderMaxCount = _count;
        mThunderAtt = _att;
        mThunderResistDown = _resist;
        mThunderHero = _hero;
        mCri = _cir;
        mAttPlus = _plus;
        mThunderObj = _obj;
        SkillThunder();
    }

    public void SkillThunder()
    {
        if(mEnemyObj.Count > 0)
        {
            csBGMManager.PlayEffect("Sound_1_12_skill_thunder");
            // The integer overload of Random.Range excludes its upper bound, so index always falls
            // within the list.
            int index = Random.Range(0,mEnemyObj.Count);
            if (mEnemyObj.Count > index)
            {
                if (mEnemyObj[index] != null)
                {
                    // Only targets strictly between world x -1.75 and 1.75 are struck; otherwise
                    // this call hits nothing.
                    if (mEnemyObj[index].transform.position.x > -1.75f)
                    {
                        if (mEnemyObj[index].transform.position.x < 1.75f)
                        {
                            if (!mWanted)
                            {
                                csEnemyBase enemy = mEnemyObj[index].GetComponent<csEnemyBase>();
                                GameObject inst = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mThunderObj);
                                // The effect is placed at the target's x with y and z at 0.
                                inst.transform.position = new Vector3(mEnemyObj[index].transform.position.x, 0, 0);
                                int _att = (int)mThunderAtt;
                                enemy.SubHp(_att, mCri, mThunderHero, false, false, 0.0f, false, mAttPlus, mThunderResistDown);
                            }
                            else
                            {
                                csHeroBase enemy = mEnemyObj[index].GetComponent<csHeroBase>();
                                GameObject inst = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(mThunderObj);
                                inst.transform.position = new Vector3(mEnemyObj[index].transform.position.x, 0, 0);
                                int _att = (int)mThunderAtt;
                                enemy.SubHp(_att, mCri, mThunderHero, false, false, 0.0f, false, mAttPlus, mThunderResistDown);
                            }
                        }
                    }
                }
            }
        }
        // Counts every call, even when no strike landed, so a _count of 5 gives calls at 0, 0.5,
        // 1.0, 1.5 and 2.0 s; a _count of 0 or 1 still gives one call.
        mThunderCount++;
        if(mThunderCount < mThunderMaxCount)
        {
            Invoke("SkillThunder", 0.5f);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
