/*
 * Popup base whose default close destroys the popup's own GameObject.
 */
using UnityEngine;

public class csPopupBase : csEventReceiver
{
    public csMainGameController mMainController;

    public virtual void ButtonActionClose() {
        Destroy(gameObject);
    }
}
