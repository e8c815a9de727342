/*
 * Adds and removes a marker child named "Exclamation" on a button. AttachTo does nothing if one is
 * already there, so repeated calls leave a single marker, and DetachFrom finds it by the same
 * name.
 */
using UnityEngine;

// 按鈕右上角的 "!" 提示
public static class Exclamation
{
    private const string c_name = "Exclamation";

    public static void AttachTo(GameObject go, int offset = 0)
    {
        if (go.transform.Find(c_name) != null)
        {
            return;
        }
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Tool/Exclamation");
        GameObject mark = UITools.AddGameObject(prefab, go.transform);
        mark.name = c_name;
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            // Half the widget size minus offset: a 100 by 40 widget with offset 5 puts the mark at
            // (45, 15, -1).
            mark.transform.localPosition = new Vector3(widget.width * 0.5f - offset, widget.height * 0.5f - offset, -1f);
        }
    }

    public static void DetachFrom(GameObject go)
    {
        Transform mark = go.transform.Find(c_name);
        if (mark != null)
        {
            UITools.RemoveGameObject(mark.gameObject);
        }
    }
}
