/*
 * Moves a hero projectile toward a fixed local target each frame and, when its 2D trigger touches
 * an enemy inside a horizontal band, works out the hit's damage and applies it. Update calls
 * MoveArrow only while mIsPlay is set, and the projectile destroys itself on reaching the target.
 * OnTriggerEnter2D rolls a critical, stacks bonuses read from the linked csHeroBase onto the base
 * attack, and rolls a separate proc damage through AddDamage. mType picks how the hit lands:
 * "Long" and "Bullet" hit the touched enemy, while any other value plays the magic effect and may
 * splash.
 */
using UnityEngine;
using System.Collections.Generic;

public class csArrowController : MonoBehaviour
{	
	public GameObject mHeroObj;
	
	/// <summary>
	/// Target in local space; only x and y are used, since the projectile always moves on the z = 0
	/// plane.
	/// </summary>
	public Vector3 mTargetPos = Vector3.zero;
	public string mType = string.Empty;
	
	public Animator mCamAnim;
	
	public csHeroBase mHeroController;
	
	public int mAttack;
	/// <summary>
	/// Movement runs only while this is true; the magic branch clears it on impact so the
	/// projectile stays in place while its "Boom" animation plays.
	/// </summary>
	public bool mIsPlay;
	/// <summary>
	/// Local-space units per second, because MoveArrow scales it by Time.deltaTime.
	/// </summary>
	public float mSpeed = 0.8f;

	/// <summary>
	/// Base crit chance in percent, compared against a random roll between 0 and 100.
	/// </summary>
	public float mCri;
	
	public Animator mMagicAnim;
	public ParticleSystem mMagicParticle;

	/// <summary>
	/// When set, "Long" and "Bullet" projectiles are not destroyed on a hit and can go on to strike
	/// further enemies.
	/// </summary>
	public bool mIsPass;

	public bool mSilence;
	
	public bool mDamageUp;
	
	void Update()
	{
		if (mIsPlay)
		{
			MoveArrow();
		}
	}
	
	/// <summary>
	/// Steps at most mSpeed * deltaTime toward mTargetPos in local x and y and resets z to 0. Once
	/// the projectile is within 0.01 of the target it is destroyed, so a shot that never hits
	/// anything still disappears.
	/// </summary>
	public void MoveArrow()
	{
		Vector2 temp = Vector2.MoveTowards(
			new Vector3(
				transform.localPosition.x,
				transform.localPosition.y),
			mTargetPos,
			Time.deltaTime * mSpeed);
		
		this.transform.localPosition = new Vector3(
			temp.x,
			temp.y,
			0);
		
		float tDis = Vector2.Distance(this.transform.localPosition, mTargetPos);
		if (tDis < 0.01f)
		{
			Destroy(this.gameObject);
		}
	}	
	
	/// <summary>
	/// A hit counts only for objects tagged "enemy" or "Wall" that are not ores and whose world x
	/// lies strictly between -1.7 and 1.7. Anything outside that band is passed through untouched.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "enemy" || other.tag == "Wall")
		{
			if (!other.gameObject.GetComponent<csEnemyBase>().mIsOre)
			{
				if (other.transform.position.x > -1.7f)
				{
	                if (1.7 > other.transform.position.x)
					{
						bool isCri = false;
						
						float CRI = UnityEngine.Random.Range(0f, 100f);
						
						int tempAttack = mAttack;
						
						float tempCriDamage = 0.5f;
						
						// Crit chance is the base plus both hero bonuses, capped at 90, so a roll
						// of 90 or more never crits.
						float tempCri = mCri;
						if (mHeroController.mAllCriAdd > 0)
						{
							tempCri += mHeroController.mAllCriAdd;
						}
						if (mHeroController.mAllCriAddSkill > 0)
                        {
                            tempCri += (float)(mHeroController.mAllCriAddSkill);
                        }
                        if (tempCri > 90f)
						{
							tempCri = 90f;
						}

						int criValue = 0;
						// The crit extra is mAttack times 0.5 plus the crit bonuses. For example,
						// mAttack 100 with mAllCriValueAdd 0.2 gives criValue 70, which is added
						// only after every other bonus.
						if (CRI < tempCri)
						{
							if (mHeroController.mAllCriValueAdd > 0)
							{
								
								tempCriDamage += mHeroController.mAllCriValueAdd;
							}
							if(mHeroController.mSkill_50_CriAtkAdd > 0)
                            {
								tempCriDamage += mHeroController.mSkill_50_CriAtkAdd;

							}
							isCri = true;
							criValue = (int)(mAttack * tempCriDamage);
						}
						
						// tempAttack_2 keeps the base attack, so each percentage bonus below is
						// taken from the base and not compounded. For example, base 100 with two
						// 0.1 bonuses gives Ceil(10) twice, for 120; the flat
						// mSkill84AttackUpValue is not scaled by these bonuses.
						int tempAttack_2 = tempAttack;
						
						if (mHeroController.mSkill84AttackUpValue > 0)
						{
							tempAttack += mHeroController.mSkill84AttackUpValue;
						}

						if (mHeroController.mSkill_51_AtkAdd > 0 && mHeroController.mMoneyState)
                        {
							float tAtk = mHeroController.mSkill_51_AtkAdd;
							if (mHeroController.mAngelSkillOff)
                            {
								tAtk += mHeroController.mAngelSkillOffValue;
							}
							float plusDamage = tempAttack_2 * tAtk;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}

						if (mHeroController.mAllAttAdd > 0 || mHeroController.mAngelSkillOffValue > 0f)
						{
							float tAtk = mHeroController.mAllAttAdd;
							if(mHeroController.mAngelSkillOff)
                            {
								tAtk += mHeroController.mAngelSkillOffValue;

							}
							
							float plusDamage = tempAttack_2 * tAtk;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}
						
						if (mHeroController.mDamageUpSkill > 0)
						{
							float plusDamage = tempAttack_2 * mHeroController.mDamageUpSkill;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}

						if (mHeroController.mMoneyState && mHeroController.mAllGoldMaxAttAdd > 0)
						{
							float plusDamage = tempAttack_2 * mHeroController.mAllGoldMaxAttAdd;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}
						
						if (mHeroController.mDamageUp > 0)
						{
							float plusDamage = tempAttack_2 * mHeroController.mDamageUp;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}

						csEnemyBase EC = other.gameObject.GetComponent<csEnemyBase>();
						if (EC.mIsBoss || EC.mIsMiddleBoss)
						{
							if (mHeroController.mAllBossAttAdd > 0)
							{
								float plusDamage = tempAttack_2 * mHeroController.mAllBossAttAdd;
								plusDamage = Mathf.Ceil(plusDamage);
								tempAttack += (int)plusDamage;
							}
						}
						
						if (mHeroController.mFriendAttAdd > 0)
						{
							float plusDamage = tempAttack_2 * mHeroController.mFriendAttAdd;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}
						
						if (mHeroController.mMaxHp == mHeroController.mCurrHp && mHeroController.mHpMaxAtkAdd > 0)
						{
							float plusDamage = tempAttack_2 * mHeroController.mHpMaxAtkAdd;
							plusDamage = Mathf.Ceil(plusDamage);
							tempAttack += (int)plusDamage;
						}

						// The pet flag "Y" raises the running total by 15%, truncated, so 130
						// becomes 149. criValue is added afterwards, so the crit part is not
						// raised.
						string attState = csPlayerSecure.GetInstance().GetString("Pet_2_EquipState");
						if (attState == "Y")
                        {
							tempAttack += (int)((float)tempAttack * 0.15);
						}
												
						tempAttack += criValue;

						if (isCri)
						{
							GameObject hitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectCri");
							hitObj.transform.position = this.transform.position;
							mHeroController.mMainController.mEnemyCreateController.mMapAnim.SetTrigger("Cri");
						}

						// Proc damage is rolled once per hit and passed to SubHp separately from
						// tempAttack.
						int tempAddDamage = AddDamage();
						if (mType == "Long")
						{
							csBGMManager.PlayEffect("Sound_2_02_attack_punch");
							GameObject hitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");

							hitObj.transform.position = other.gameObject.transform.position;
							if (!mIsPass)
							{
								// Unity delays Destroy until the end of the frame, so the SubHp
								// call below still runs with this projectile's values.
								Destroy (this.gameObject);
							}

							EC.SubHp(tempAttack, isCri, mHeroObj, true, false, 0, false, tempAddDamage, mHeroController.mEnemyResistDown);
						}
						else if (mType == "Bullet")
						{
							csBGMManager.PlayEffect("Sound_2_02_attack_punch");
							GameObject hitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
							
							hitObj.transform.position = other.gameObject.transform.position;
							if (!mIsPass)
							{
								Destroy (this.gameObject);
							}
							
							// Same as the "Long" hit, but it also forwards mSilence to the enemy.
							EC.SubHp(tempAttack, isCri, mHeroObj, true, false, 0, false, tempAddDamage, mHeroController.mEnemyResistDown, false, false, mSilence);
						}
						else
						{
							csBGMManager.PlayEffect("Sound_2_03_attack_magic");
							mMagicAnim.SetTrigger("Boom");
							mIsPlay = false;
							
							// Splash hits every non-null enemy within 0.3 world units of the
							// touched one, including the touched enemy itself at distance 0.
							// Without splash, only the touched enemy takes damage; either way the
							// magic projectile is destroyed.
							if (mHeroController.mMagicSplashDamage)
							{
								List<GameObject> tList = mHeroController.mMainController.mEnemyCreateController.mEnemyContainer;
								
								for (int i = 0; i < tList.Count; i++)
								{
									if (tList[i] != null)
									{
										float distance = Vector2.Distance(other.transform.position, tList[i].transform.position);
										if (distance <= 0.3f)
										{							
											csEnemyBase enemy = tList[i].GetComponent<csEnemyBase>();
											enemy.SubHp(tempAttack, isCri, mHeroObj, false, false, 0, false, tempAddDamage, mHeroController.mEnemyResistDown, false, false, false, mDamageUp);
										}
									}
								}

								Destroy(this.gameObject);
							}
							else
							{
								GameObject hitObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("etc/DefaultAttackEffectBase");
								hitObj.transform.position = other.gameObject.transform.position;

								csEnemyBase enemy = other.GetComponent<csEnemyBase>();
								enemy.SubHp(tempAttack, isCri, mHeroObj, false, false, 0, false, tempAddDamage, mHeroController.mEnemyResistDown, false, false, false, mDamageUp);

								Destroy(this.gameObject);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the extra proc damage, or 0 when the roll fails. The amount starts at 5, grows with
	/// the Item_03 and Item_2_02 levels, and the proc chance grows with the Item_12 level.
	/// </summary>
	int AddDamage()
    {
		int returnValue = 0;

		string strCollBoneValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_12_Level");
		string strCollclaceValue = csCashItemInfoManager.GetInstance().GetItemCount("Item_03_Level");
		//추가 데미지 값
		int addDamage = 5;
		// An Item_03 level L adds Value + Value_Add*(L-1) from the GameItem table. int.Parse
		// throws if a level or table entry is not an integer.
		if (strCollclaceValue != "0")
        {
			int tlevel = int.Parse(strCollclaceValue);

			int tValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value"));
			int tValueAdd = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_03", "Value_Add"));

			tValue += (tValueAdd * (tlevel - 1));

			addDamage += tValue;
		}

		// The angel level adds a percentage of the amount so far: Value + (level-1)*Value_Add
		// percent, rounded up to hundredths. For example, 5 at 50 percent gains Ceil(2.5) = 3,
		// giving 8.
		int angelLevel = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Item_2_02_Level"));
		if (angelLevel > 0)
        {
			int tValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value"));

			int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem_2", "Item_2_02", "Value_Add"));

			if (angelLevel > 1)
			{
				tValue += (angelLevel - 1) * addValue;
			}

			float tempValue = tValue * 0.01f;
			tempValue = Mathf.Ceil(tempValue / 0.01f) * 0.01f;

			float tAddDamage = (float)addDamage;
			tAddDamage *= tempValue;
			addDamage += (int)Mathf.Ceil(tAddDamage);
		}

		// Integer Random.Range returns 0 to 99, and the <= test makes the chance one more than the
		// threshold. With Item_12 at level L the threshold is Value + (L-1)*Value_Add + 5.
		if (strCollBoneValue != "0")
		{
            int tValue = int.Parse(strCollBoneValue);

            int leveValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value"));

            int addValue = int.Parse(csGameInfoController.GetInstance().GetItemXmlInfo("GameItem", "Item_12", "Value_Add"));

			leveValue += ((tValue - 1) * addValue);

            int leveProb = UnityEngine.Random.Range(0, 100);

			leveValue += 5;

            if (leveProb <= leveValue)
			{
				returnValue = addDamage;
			}
		}
		else
        {
			// Without Item_12 the threshold is 5, so the proc fires on 6 of the 100 possible
			// rolls.
			int leveProb = UnityEngine.Random.Range(0, 100);
			if (leveProb <= 5)
			{
				returnValue = addDamage;
			}
		}

		// mAttackPlusAdd scales the proc amount, truncated to int, only when the proc fired.
		if (returnValue > 0 && mHeroController.mAttackPlusAdd > 0f)
        {
			returnValue = (int)(returnValue * mHeroController.mAttackPlusAdd);
		}

		return returnValue;
    }
}
