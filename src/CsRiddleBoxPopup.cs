/*
 * Shows a label holding a stored count. On close, it asks the popup controller for the next event
 * popup and then destroys itself.
 */
using UnityEngine;

public class csRiddleBoxPopup : csPopupBase
{
    public UILabel mCountLabel;

    void Start()
    {
        string cheatingCount = csPlayerSecure.GetInstance().GetString("RiddleBoxNoTimeCount");
        cheatingCount = cheatingCount.Replace("Count_" , string.Empty);
        // A stored "Count_2" becomes "2"; an empty value shows "3".
        if(cheatingCount == string.Empty)
        {
            cheatingCount = "3";
        }

        string str = LO.UILabelString("Text_1_696");
        str = str.Replace("[VALUE]", cheatingCount);

        mCountLabel.text = str;
    }

    public override void
        ButtonActionClose()
    {
        mMainController.mPopupController.SecondEventPopup();
        Destroy(this.gameObject);
    }
}
