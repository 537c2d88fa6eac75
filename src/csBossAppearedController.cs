using UnityEngine;

/// <summary>
/// Holds references for the boss appearance display only.
/// </summary>
public class csBossAppearedController : MonoBehaviour 
{
	public csAnimationReceiver mAnimationReceiver;
	public UISprite mBossSprite;
}
