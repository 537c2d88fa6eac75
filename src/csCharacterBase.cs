/*
 * Adds to the event receiver a virtual SubHp hook whose base body ignores every argument, so
 * damage takes effect only in overriding subclasses.
 */
using UnityEngine;

// 캐릭터 베이스
// 아군, 몬스터 베이스
public class csCharacterBase : csEventReceiver
{
	public virtual void SubHp(	int _damage, 
								bool _cri = false,
								GameObject _obj = null,
								bool _type =false,
								bool _knockback = false, 
								float _knockvalue = 0.2f, 
								bool _stun = false,
								int _plus = 0,
								float _down = 0.0f,
								bool _ignore = false,
								bool _reflect = false,
								bool _silence = false,
								bool _damageUp = false){}
}
