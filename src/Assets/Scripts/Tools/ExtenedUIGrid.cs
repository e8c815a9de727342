/*
 * Collects the grid's direct children in transform order, skipping those whose own active flag is
 * off when hideInactive is set, then reorders them with onCustomSort if one is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

// UIGrid 加上取得 (依 onCustomSort 排序後的) 子物件清單
public class ExtenedUIGrid : UIGrid
{
    public List<Transform> GetChildListEx()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        if (onCustomSort != null)
        {
            list.Sort(onCustomSort);
        }
        return list;
    }
}
