/*
 * Computes a row index from an item's y position instead of running the base item update.
 */
using UnityEngine;

public class csQuestWrapContent : UIWrapContent
{
    protected override void UpdateItem(Transform item, int index)
    {
        int realIndex = Mathf.RoundToInt(item.localPosition.y / itemSize);
        realIndex = Mathf.Abs(realIndex);
    }
}
