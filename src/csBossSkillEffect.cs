/*
 * Holds the two sprite slots that csEnemyController sets to the current boss icon.
 */
using UnityEngine;

public class csBossSkillEffect : MonoBehaviour {
    public UISprite mBossSprite;
    public UISprite mBossSprite_1;
}
