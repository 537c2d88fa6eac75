/*
 * Applies the same nine-tick trigger heal with mHeal unchanged. Hero-tagged objects, or
 * enemy-tagged ones when mWanted is set, are added on trigger enter and dropped on exit, and they
 * are healed once now and once per second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csHealingField_2_Controller : MonoBehaviour
{
	public int mHeal;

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
		Healing();
	}

	private void Healing()
	{
		// mCount rises before healing, so the tick that reaches 9 still heals before the field is
		// destroyed. Destroyed targets left in the list are skipped by the null check.
		mCount++;
		for (int i = 0; i < mSelectHero.Count; i++)
		{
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
