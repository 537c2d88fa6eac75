/*
 * Fills a popup at start from secure storage. It shows a percentage with its "Per_" prefix
 * removed, the current and next values as stored, and a localized name line whose [VALUE] is the
 * user nickname.
 */
using UnityEngine;

public class csTwitterPopup : MonoBehaviour
{
    public UILabel mNameLabel;

    public UILabel mPerLabel;
    public UILabel mCurrentLabel;
    public UILabel mNextLabel;


    void Start()
    {
        string yearPer = csPlayerSecure.GetInstance().GetString("YearPer");
        yearPer = yearPer.Replace("Per_", string.Empty);
        mPerLabel.text = yearPer + "%";

        string currentYear = csPlayerSecure.GetInstance().GetString("CurrentYear");
        mCurrentLabel.text = currentYear;

        string nextYear = csPlayerSecure.GetInstance().GetString("NextYear");
        mNextLabel.text = nextYear;

        string name = LO.UILabelString("Text_1_693");

        string nickname = csPlayerSecure.GetInstance().GetString("UserNickName");
        Debug.Log("NickName == " + nickname);
        // An empty nickname or "-" is treated as unset, and a localized fallback text fills
        // [VALUE] instead.
        if(nickname != string.Empty && nickname != "-")
        {
            name = name.Replace("[VALUE]", nickname);
        }
        else
        {
            name = name.Replace("[VALUE]", LO.UILabelString("Text_1_695"));
        }
        mNameLabel.text = name;
        Debug.Log("NickName == " + mNameLabel.text);
    }
}
