/*
 * Runs a fire skill in stages. SettingFire starts the projectile gliding toward a point. StartFire
 * stops it on a target, swaps the fire visual for the bomb visual and deals full damage. Listener
 * then reacts to named events to chain six small bombs in pairs. mSmallBombList and mSmallBoxList
 * are used by matching index: each small bomb hurts the objects its csBlueFireSubController holds
 * in mSelectObj.
 */
using UnityEngine;
using System.Collections.Generic;

//용사5번스킬 파이어
public class csBlueFireController : csEventReceiver
{
    public GameObject mFireObj;
    public GameObject mFireBombObj;
    public Vector3 mTargetpos = Vector3.zero;
    public int mAtk;
    public bool mCri;
    public GameObject mHeroObj;
    public bool mIsPlay = false;
    public List<GameObject> mSmallBombList = new List<GameObject>();
    /// <summary>
    /// Index of the next small-bomb pair; it advances by 2 per stage, and the chain stops at 6.
    /// </summary>
    private int mBombIndex = 0;
    private int mBombCount;
    public List <csBlueFireSubController> mSmallBoxList = new List<csBlueFireSubController>();

    

    void Update()
    {
        if (mIsPlay)
        {
            MoveToTarget();
        }
    }

    public void SettingFire(GameObject _hero, int _atk, bool _cri, Vector3 _target , bool _wanted = false)
    {
        mHeroObj = _hero;
        mAtk = _atk;
        mCri = _cri;
        mTargetpos = _target;
        mIsPlay = true;
    }

    void MoveToTarget()
    {
        // Moves at 1 world unit per second; if StartFire has not been called, the object is
        // destroyed once it comes within 0.01 of the target.
        var newPos = Vector2.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y), mTargetpos, Time.deltaTime * 1.0f);
        this.transform.position = new Vector3(newPos.x, newPos.y, 0);
        var distance = Vector2.Distance(this.transform.position, mTargetpos);
        if (distance < 0.01f)
        {
            Destroy(this.gameObject);
        }
    }

    public void StartFire(GameObject _target)
    {
        mIsPlay = false;
        mFireObj.SetActive(false);
        mFireBombObj.SetActive(true);
        _target.GetComponent<csCharacterBase>().SubHp(mAtk, mCri, mHeroObj);    
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if(_tag == "FireBombEnd")
        {

            
            // Fires every pair from 0 up to mBombIndex + 1. On the first event mBombIndex is 0, so
            // bombs 0 and 1 fire here, and Bomb later handles 2–3 and 4–5.
            int _endIndex = mBombIndex + 2;
            for (int i = 0; i < _endIndex; i++)
            {
                mFireBombObj.SetActive(false);
                mSmallBombList[i].SetActive(true);
                List<GameObject> _list = mSmallBoxList[i].mSelectObj;
                for(int j = 0; j < _list.Count; j++)
                {
                    if(_list[j] != null)
                    {
                        csCharacterBase _base = _list[j].GetComponent<csCharacterBase>();
                        // Small bombs do half the stored attack with integer division, so 25
                        // becomes 12.
                        _base.SubHp((mAtk / 2) , mCri, mHeroObj);
                    }
                }
                
            }
            
            mBombIndex += 2;

            Invoke("Bomb", 0.2f);
        }
        else if (_tag == "SmallBombEnd")
        {
            int _firstIndex = 0;

            // A positive mBombCount hides the second pair (indices 2 and 3); otherwise the first
            // pair is hidden.
            if(mBombCount > 0)
            {
                _firstIndex = 2;
            }

            for (int i = _firstIndex; i < _firstIndex + 2; i++)
            {
                mSmallBombList[i].SetActive(false);
            }
        }
        else if (_tag == "SkillEnd")
        {
            Destroy(this.gameObject);
        }
    }

    void Bomb()
    {

        
        int _endIndex = mBombIndex + 2;
        for (int i = mBombIndex; i < _endIndex; i++)
        {
            mSmallBombList[i].SetActive(true);
            List<GameObject> _list = mSmallBoxList[i].mSelectObj;
            for(int j = 0; j < _list.Count; j++)
            {
                if(_list[j] != null)
                {
                    csCharacterBase _base = _list[j].GetComponent<csCharacterBase>();
                    _base.SubHp((mAtk / 2) , mCri, mHeroObj);
                }
            }
        }
        mBombIndex += 2;

        // Trace: mBombIndex is 2 after the bomb event, 4 after the first Bomb and 6 after the
        // second, which ends the chain, so both lists need at least six entries.
        if (mBombIndex < 6)
        {
            Invoke("Bomb", 0.2f);
        }
    }
}
