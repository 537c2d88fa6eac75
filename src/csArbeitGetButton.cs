/*
 * Collect button: plays a coin sound, ends its hero's Arbeit at the button's position, then
 * destroys itself.
 */
using UnityEngine;

public class csArbeitGetButton : MonoBehaviour
{
    public csHouseHeroController mHeroController;
    public UISprite mGetItemSprite;

    public void ButtonActionGet()
    {
        csBGMManager.PlayEffect("Sound_0_17_retro_coin");
        mHeroController.ArbeitEnd(this.transform.position);
        Destroy(this.gameObject);
    }
}
