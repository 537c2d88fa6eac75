/*
 * Controls the gold-mine result popup. OK reports the clear to the enemy controller and destroys
 * the popup, and a "TimeOverEnd" event swaps the time-over art for the fail art.
 */
using UnityEngine;

public class csGoldMineClearController : csEventReceiver 
{
    public csEnemyCreateController mEnemyCreateController = null;

    public UILabel mGoldLabel = null;

    public GameObject mTimeOverObj = null;
    public GameObject mFailObj = null;

    public void ButtonActionOk()
    {
        csBGMManager.PlayEffect("Sound_0_01_button1");

        mEnemyCreateController.GoldMineClear();
        Destroy(this.gameObject);
    }

    public override void Listener(string _tag = "", System.Collections.Generic.Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "TimeOverEnd")
        {
            mTimeOverObj.SetActive(false);
            mFailObj.SetActive(true);
        }
    }
}
