/*
 * Moves a meteor toward a target point once ShowMeteor starts it, claiming each "hero" it overlaps
 * on the way by setting that hero's mIsDragonSkillState flag. On arrival it spawns an explosion,
 * damages the claimed heroes that are near the horizontal centre, plays a sound and destroys
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDragonMeteorController : MonoBehaviour {

	public GameObject mHero;
	public Vector3 mTargetpos = Vector3.zero;
	public int mAtt;
	public bool mIsPlay;

	private List<GameObject> mSelectEnemy = new List<GameObject> ();

	/// <summary>
	/// Cleared at impact so the trigger handlers stop changing the list while damage is applied.
	/// </summary>
	private bool mSelectState = true;
	private bool mIsKnockBack = false;

	void Start () {
	
	}
	
	public void ShowMeteor(GameObject _hero, Vector3 _target, int _att)
	{
		mHero = _hero;
		mTargetpos = _target;
		mAtt = _att;
		mIsPlay = true;
	}

	void Update () 
	{
		if (mIsPlay) {
			MoveToTarget();
		} 
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// A hero whose flag is already set is skipped, so it is not claimed twice.
		if (other.tag == "hero" && mSelectState && !mSelectEnemy.Contains (other.gameObject)) {
			if(!other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState)
			{
				other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = true;
				mSelectEnemy.Add (other.gameObject);
			}
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		// Repeats the enter check, so a hero whose flag clears while still overlapping is claimed
		// then.
		if (other.tag == "hero" && mSelectState && !mSelectEnemy.Contains (other.gameObject)) {
			if(!other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState)
			{
				other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = true;
				mSelectEnemy.Add (other.gameObject);
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		// Only heroes this meteor claimed have their flag cleared.
		if (other.tag == "hero" && mSelectState && mSelectEnemy.Contains (other.gameObject)) {
			other.gameObject.GetComponent<csHeroBase>().mIsDragonSkillState = false;
			mSelectEnemy.Remove (other.gameObject);
		}
	}

	void MoveToTarget()
	{
		// The step is deltaTime times 1, so the meteor moves one unit per second and lands exactly
		// on the target.
		Vector2 tmpDir = Vector2.MoveTowards (new Vector2(transform.localPosition.x, transform.localPosition.y), new Vector2(mTargetpos.x, mTargetpos.y), Time.deltaTime * 1);
		transform.position = new Vector3 (tmpDir.x, tmpDir.y, 0);

		float tmp_dis = Vector2.Distance(transform.localPosition, mTargetpos);
		if (tmp_dis < 0.01f) {
			GameObject tmpBoom = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/Fx_Explosion01");
			tmpBoom.transform.position = this.transform.position;
			mSelectState = false;
			mIsPlay = false;
			for(int i = 0; i < mSelectEnemy.Count; i++)
			{
				if(mSelectEnemy[i] != null)
				{
					// Only x strictly between -1.75 and 1.75 is hit; a hero at x = 1.75 is spared.
					if(mSelectEnemy[i].transform.position.x > -1.75f)
					{
						if(mSelectEnemy[i].transform.position.x < 1.75f)
						{
							if(mSelectEnemy[i] != null)
							{
								mSelectEnemy[i].GetComponent<csHeroBase>().SubHp(mAtt, false, mHero, false, false, 0.2f );
							}
						}
					}
				}
			}

			csBGMManager.PlayEffect("Snd_Boom");
			Destroy(this.gameObject);
		}
	}



}
