// Stand-in for EZ GUI's UIScrollList: a list of items and a scroll position from 0 to 1.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
    private List<UIListItemContainer> items = new List<UIListItemContainer>();

    public float ScrollPosition { get; private set; }

    public float ContentExtents
    {
        get
        {
            float sum = 0f;
            foreach (UIListItemContainer item in items)
                if (item != null)
                    sum += item.height;
            return sum;
        }
    }

    public void ClearList(bool destroy)
    {
        if (destroy)
        {
            foreach (UIListItemContainer item in items)
                if (item != null)
                    Destroy(item.gameObject);
        }
        items.Clear();
        ScrollPosition = 0f;
    }

    public void AddItem(UIListItemContainer item)
    {
        if (item == null)
            return;
        // This stub only reparents the item and lays nothing out, unlike EZ GUI, which positions
        // added items along the list.
        item.transform.parent = transform;
        items.Add(item);
    }

    public void ScrollListTo(float pos)
    {
        ScrollPosition = Mathf.Clamp01(pos);
    }
}
