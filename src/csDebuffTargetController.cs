/*
 * Tracks up to four debuffs on a target as parallel slots, each with a UISprite icon, a type
 * string and a class string, and mOnDebuff holds how many leading slots are filled. OnEnable must
 * size the two string lists to four before OnDebuff or OffDebuff index them, and mDebuffSprite
 * must hold at least four sprites. OnDebuff writes to the next free slot, or shifts every slot
 * down and drops the oldest when all four are full. OffDebuff removes one slot and moves the later
 * ones down, so filled slots stay contiguous from slot 0. GetDebuff and GetDebuffClass hand out
 * copies of the string lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class csDebuffTargetController : MonoBehaviour {
	
	/// <summary>
	/// Count of filled slots, from 0 to 4; the next new debuff goes into slot mOnDebuff.
	/// </summary>
	private int mOnDebuff = 0;
	public List<UISprite> mDebuffSprite = new List<UISprite>();
	private List<string> mDebuffType = new List<string>();
	private List<string> mDebuffClass = new List<string>();
	
	void OnEnable() {
		// The Count check means the four cleared entries are added only on the first enable, so
		// disabling and re-enabling keeps the current slots.
		if(mDebuffType.Count==0) {
			mDebuffType.Add(string.Empty);
			mDebuffType.Add(string.Empty);
			mDebuffType.Add(string.Empty);
			mDebuffType.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
			mDebuffClass.Add(string.Empty);
		}
	}
	
	/// <summary>
	/// Returns the slot index the debuff was placed in, or 4 when all slots were full and the list
	/// was shifted. A type that is already present changes nothing and also returns 0. Example:
	/// with A, B and C filled, OnDebuff("D", ...) writes slot 3, shows all four sprites and returns
	/// 3.
	/// </summary>
	public int OnDebuff(string _type, string _spritename, string _class) {
		if(!mDebuffType.Contains(_type)) {
			if(mOnDebuff==0) {
				mDebuffSprite[0].gameObject.SetActive(true);
				mDebuffSprite[1].gameObject.SetActive(false);
				mDebuffSprite[2].gameObject.SetActive(false);
				mDebuffSprite[3].gameObject.SetActive(false);
				
				mDebuffSprite[0].spriteName = _spritename;
				
				mOnDebuff = 1;
				mDebuffType[0] = _type;
				mDebuffClass[0] = _class;
				return 0;
			} else if(mOnDebuff==1) {
				mDebuffSprite[0].gameObject.SetActive(true);
				mDebuffSprite[1].gameObject.SetActive(true);
				mDebuffSprite[2].gameObject.SetActive(false);
				mDebuffSprite[3].gameObject.SetActive(false);
				
				mDebuffSprite[1].spriteName = _spritename;
				
				mOnDebuff = 2;
				mDebuffType[1] = _type;
				mDebuffClass[1] = _class;
				return 1;
			} else if(mOnDebuff==2) {
				mDebuffSprite[0].gameObject.SetActive(true);
				mDebuffSprite[1].gameObject.SetActive(true);
				mDebuffSprite[2].gameObject.SetActive(true);
				mDebuffSprite[3].gameObject.SetActive(false);
				
				mDebuffSprite[2].spriteName = _spritename;
				
				mOnDebuff = 3;
				mDebuffType[2] = _type;
				mDebuffClass[2] = _class;
				return 2;
			} else if(mOnDebuff==3) {
				mDebuffSprite[0].gameObject.SetActive(true);
				mDebuffSprite[1].gameObject.SetActive(true);
				mDebuffSprite[2].gameObject.SetActive(true);
				mDebuffSprite[3].gameObject.SetActive(true);
				
				mDebuffSprite[3].spriteName = _spritename;
				
				mOnDebuff = 4;
				mDebuffType[3] = _type;
				mDebuffClass[3] = _class;
				return 3;
			} else if(mOnDebuff==4) {
				mDebuffSprite[0].gameObject.SetActive(true);
				mDebuffSprite[1].gameObject.SetActive(true);
				mDebuffSprite[2].gameObject.SetActive(true);
				mDebuffSprite[3].gameObject.SetActive(true);
				
				mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
				mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
				mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
				mDebuffSprite[3].spriteName = _spritename;
				
				mDebuffType[0] = mDebuffType[1];
				mDebuffType[1] = mDebuffType[2];
				mDebuffType[2] = mDebuffType[3];
				mDebuffType[3] = _type;
				
				mDebuffClass[0] = mDebuffClass[1];
				mDebuffClass[1] = mDebuffClass[2];
				mDebuffClass[2] = mDebuffClass[3];
				mDebuffClass[3] = _class;
				return 4;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Removes the debuff at _index. _type only has to be present in some slot; it is not checked
	/// against the slot at _index. Later filled slots are found from the sprites' activeSelf and
	/// moved down by one, the last filled sprite is hidden, and mOnDebuff is set to the new count.
	/// Example: with A, B and C filled, OffDebuff(0, "A") leaves B and C in slots 0 and 1, hides
	/// sprite 2 and sets mOnDebuff to 2. An _index outside 0 to 3 does nothing.
	/// </summary>
	public void OffDebuff(int _index, string _type) {
		if(mDebuffType.Contains(_type)) {
			if(_index==3) {
				mDebuffSprite[3].gameObject.SetActive(false);
				mOnDebuff = 3;
				mDebuffType[3] = string.Empty;
				mDebuffClass[3] = string.Empty;
			} else if(_index==2) {
				if(mDebuffSprite[3].gameObject.activeSelf) {
					mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
					mDebuffSprite[3].gameObject.SetActive(false);
					mOnDebuff = 3;
					
					mDebuffType[2] = mDebuffType[3];
					mDebuffType[3] = string.Empty;
					mDebuffClass[2] = mDebuffClass[3];
					mDebuffClass[3] = string.Empty;
				}else {
					mDebuffSprite[2].gameObject.SetActive(false);
					mOnDebuff = 2;
					mDebuffType[2] = string.Empty;
					mDebuffClass[2] = string.Empty;
				}
			} else if(_index==1) {
				if(mDebuffSprite[2].gameObject.activeSelf) {
					if(mDebuffSprite[3].gameObject.activeSelf) {
						mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
						mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
						mDebuffSprite[3].gameObject.SetActive(false);
						mOnDebuff = 3;
						
						mDebuffType[1] = mDebuffType[2];
						mDebuffType[2] = mDebuffType[3];
						mDebuffType[3] = string.Empty;
						mDebuffClass[1] = mDebuffClass[2];
						mDebuffClass[2] = mDebuffClass[3];
						mDebuffClass[3] = string.Empty;
					}else {
						mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
						mDebuffSprite[2].gameObject.SetActive(false);
						mOnDebuff = 2;
						
						mDebuffType[1] = mDebuffType[2];
						mDebuffType[2] = string.Empty;
						mDebuffClass[1] = mDebuffClass[2];
						mDebuffClass[2] = string.Empty;
					}
				}else {
					mDebuffSprite[1].gameObject.SetActive(false);
					mOnDebuff = 1;
					mDebuffType[1] = string.Empty;
					mDebuffClass[1] = string.Empty;
				}
			} else if(_index==0) {
				if(mDebuffSprite[1].gameObject.activeSelf) {
					if(mDebuffSprite[2].gameObject.activeSelf) {
						if(mDebuffSprite[3].gameObject.activeSelf) {
							mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
							mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
							mDebuffSprite[2].spriteName = mDebuffSprite[3].spriteName;
							mDebuffSprite[3].gameObject.SetActive(false);
							mOnDebuff = 3;
							
							mDebuffType[0] = mDebuffType[1];
							mDebuffType[1] = mDebuffType[2];
							mDebuffType[2] = mDebuffType[3];
							mDebuffType[3] = string.Empty;
							mDebuffClass[0] = mDebuffClass[1];
							mDebuffClass[1] = mDebuffClass[2];
							mDebuffClass[2] = mDebuffClass[3];
							mDebuffClass[3] = string.Empty;
						}else {
							mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
							mDebuffSprite[1].spriteName = mDebuffSprite[2].spriteName;
							mDebuffSprite[2].gameObject.SetActive(false);
							mOnDebuff = 2;
							
							mDebuffType[0] = mDebuffType[1];
							mDebuffType[1] = mDebuffType[2];
							mDebuffType[2] = string.Empty;
							mDebuffClass[0] = mDebuffClass[1];
							mDebuffClass[1] = mDebuffClass[2];
							mDebuffClass[2] = string.Empty;
						}
					}else {
						mDebuffSprite[0].spriteName = mDebuffSprite[1].spriteName;
						mDebuffSprite[1].gameObject.SetActive(false);
						mOnDebuff = 1;
						
						mDebuffType[0] = mDebuffType[1];
						mDebuffType[1] = string.Empty;
						mDebuffClass[0] = mDebuffClass[1];
						mDebuffClass[1] = string.Empty;
					}
				}else {
					mDebuffSprite[0].gameObject.SetActive(false);
					mOnDebuff = 0;
					mDebuffType[0] = string.Empty;
					mDebuffClass[0] = string.Empty;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns a copy, so callers can read the slot types without changing this controller's list;
	/// after OnEnable it always has four entries, with unfilled slots holding the cleared value.
	/// </summary>
	public List<string> GetDebuff() {
		return new List<string>(mDebuffType);
	}
	
	public List<string> GetDebuffClass() {
		return new List<string>(mDebuffClass);
	}
}
