/*
 * Deals an attack to one hero on animation events. AttackTiming plays a punch sound and subtracts
 * mAtt HP, and Destroy removes this object.
 */
using UnityEngine;

public class csEntController : csEventReceiver
{
	public GameObject mObj;
	public csHeroBase mHeroBase;
	public int mAtt;

	public override void Listener(string _tag = "", System.Collections.Generic.Dictionary<string, string> _info = null, Transform _transform = null)
	{
		if (_tag == "AttackTiming")
		{
			// Skips heroes that are missing or already dead.
			if (mHeroBase != null && mHeroBase.gameObject != null && mHeroBase.mDie == false)
			{
				csBGMManager.PlayEffect ("Sound_2_02_attack_punch");
				mHeroBase.SubHp (mAtt, false, mObj);
			}
		}
		else if (_tag == "Destroy")
		{
			Destroy (gameObject);
		}
	}
}
