using UnityEngine;

/// <summary>
/// Turns a BoxCollider on and off so the cover blocks input only while it is enabled.
/// </summary>
public class csBlackCoverMainComponent : MonoBehaviour 
{
	public BoxCollider mCollider;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void HideAction()
	{
		
	}

	public void EnableBlockingBox()
	{
		mCollider.enabled = true;
	}

	public void DisableBlockingBox()
	{
		mCollider.enabled = false;
	}
}
