/*
 * Heals every target inside a trigger area nine times, once at start and then once per second, and
 * then destroys itself. Targets are objects tagged "hero", or "enemy" when mWanted is set, and
 * they are tracked by trigger enter and exit. StartHealingField scales mHeal by a skill percentage
 * before the first tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csHealingFieldController : MonoBehaviour
{
	public int mHeal;

	public List<GameObject> mHeroObj = new List<GameObject>();

	private List<GameObject> mSelectHero = new List<GameObject>();

	private int mCount;

	public bool mWanted;

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!mWanted)
		{
			if (other.tag == "hero" && !mSelectHero.Contains(other.gameObject))
			{
				mSelectHero.Add(other.gameObject);
			}
		}
		else if (other.tag == "enemy" && !mSelectHero.Contains(other.gameObject))
		{
			mSelectHero.Add(other.gameObject);
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (!mWanted)
		{
			if (other.tag == "hero" && mSelectHero.Contains(other.gameObject))
			{
				mSelectHero.Remove(other.gameObject);
			}
		}
		else if (other.tag == "enemy" && mSelectHero.Contains(other.gameObject))
		{
			mSelectHero.Remove(other.gameObject);
		}
	}

	public void StartHealingField()
	{
		// The percentage is divided by 100 and rounded up before multiplying, and the result is
		// then divided by 3. For example, SkillPer 150 gives 1.5, rounded up to 2, so an mHeal of
		// 90 becomes 180 and then 60.
		float num = float.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("Skill", "Skill_4", "SkillPer"));
		num *= 0.01f;
		num = Mathf.Ceil(num);
		mHeal *= (int)num;
		mHeal /= 3;
		Healing();
	}

	private void Healing()
	{
		mCount++;
		for (int i = 0; i < mSelectHero.Count; i++)
		{
			// Targets destroyed while still listed are skipped by the null check.
			if (mSelectHero.Count > i && mSelectHero[i] != null)
			{
				mSelectHero[i].GetComponent<csHeroBase>().SkillHeal(mHeal);
			}
		}
		if (mCount == 9)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			Invoke("Healing", 1f);
		}
	}
}
