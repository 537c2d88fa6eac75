/*
 * Destroys mParentObj when one is assigned, otherwise this component's own GameObject.
 */
using UnityEngine;

public class csAnimationDestroy : MonoBehaviour 
{
	public GameObject mParentObj;

	public void DestoryGameObject()
	{
		if(mParentObj != null)
		{
			Destroy(mParentObj);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
