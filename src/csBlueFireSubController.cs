/*
 * Relays trigger hits for a blue-fire effect, with behaviour chosen by mType. In "Fire" mode, each
 * entering collider tagged mTag or "Wall" is handed straight to mController.StartFire, unless it
 * is an ore enemy. In "Bomb" mode, such colliders are collected in mSelectObj while they overlap
 * the trigger and are removed again on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class csBlueFireSubController : MonoBehaviour {

	public csBlueFireController mController;
	public string mType = string.Empty;
	public List<GameObject> mSelectObj = new List<GameObject>();
	public string mTag = string.Empty;

	void OnTriggerEnter2D(Collider2D other){

		// Ore enemies are screened out in both modes, so they never start a fire and never enter
		// the list.
		if(mType == "Fire"){
			if(other.tag == mTag || other.tag == "Wall"){
				if(other.gameObject != null){
					csEnemyBase tempEnemy = other.gameObject.GetComponent<csEnemyBase>();
					bool tempOreObj = false;
					if(tempEnemy != null){
						if(tempEnemy.mIsOre){
							tempOreObj = true;
						}
					}
					if(!tempOreObj){
						mController.StartFire(other.gameObject);
					}
				}
			}
		}else if(mType == "Bomb"){
			if(other.tag == mTag || other.tag == "Wall"){
				// The Contains check keeps an object from being listed twice if a second enter
				// arrives before its exit.
				if(!mSelectObj.Contains(other.gameObject)){
					csEnemyBase tempEnemy = other.gameObject.GetComponent<csEnemyBase>();
					bool tempOreObj = false;
					if(tempEnemy != null){
						if(tempEnemy.mIsOre){
							tempOreObj = true;
						}
					}
					if(!tempOreObj){
						mSelectObj.Add(other.gameObject);
					}
				}
			}
		}

	}
	
	void OnTriggerExit2D(Collider2D other){
		if(mType == "Bomb"){
			if(other.tag == mTag || other.tag == "Wall"){
				if(mSelectObj.Contains(other.gameObject)){
					mSelectObj.Remove(other.gameObject);
				}
			}
		}
	}


}
