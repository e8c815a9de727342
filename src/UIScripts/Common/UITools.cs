/*
 * Static helpers shared by UI screens, several of them GameObject extensions. The AddGameObject
 * overloads build on one another: each ends in Instantiate plus SetParent, then sets position and
 * scale if given. The tweener helpers drive every UITweener under an object, and the label helpers
 * keep at most one empty-list hint per parent, found by its fixed name.
 */
using UnityEngine;
using Object = UnityEngine.Object;

// 介面共用工具: 產生/移除物件, 播放 Tweener, 調整顏色, 空清單的提示文字
public static class UITools
{
    /// <summary>
    /// whiteColor also marks an unchanged value in GetColor.
    /// </summary>
    public static readonly Color whiteColor = new Color(1f, 1f, 1f, 1f);
    public static readonly Color halfColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static readonly Color grayColor = new Color(0.3f, 0.3f, 0.3f, 1f);
    public static readonly Color brightColor = new Color(0.7f, 0.7f, 0.7f, 1f);

    /// <summary>
    /// GetColor returns these for a positive or a negative difference.
    /// </summary>
    public static readonly Color buffColor = new Color(0f, 1f, 0f, 1f);
    public static readonly Color nerfColor = new Color(1f, 0f, 0f, 1f);

    private const string c_labelName = "_EmptyLabel";

    #region 物件
    public static GameObject AddGameObject(this GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        // Passing false keeps the prefab's local position, rotation and scale relative to the new
        // parent instead of keeping its world pose.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject AddGameObject(this GameObject prefab, Transform parent, Vector3 position)
    {
        GameObject go = AddGameObject(prefab, parent);
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject AddGameObject(this GameObject prefab, Transform parent, Vector3 position, Vector3 scale)
    {
        GameObject go = AddGameObject(prefab, parent, position);
        go.transform.localScale = scale;
        return go;
    }

    public static GameObject AddGameObject(string resourcePath, Transform parent)
    {
        return AddGameObject(Resources.Load<GameObject>(resourcePath), parent);
    }

    public static GameObject AddGameObject(string resourcePath, Transform parent, Vector3 position)
    {
        return AddGameObject(Resources.Load<GameObject>(resourcePath), parent, position);
    }

    // 先脫離父物件, 讓同一幀的 UIGrid.Reposition 不再算到它
    public static void RemoveGameObject(GameObject go)
    {
        go.transform.SetParent(null, false);
        Object.Destroy(go);
    }
    #endregion

    #region Tweener
    // 播放物件上所有的 Tweener; 有指定 callback 時, 掛在最晚結束的那一個上 (參數為該 Tweener)
    public static void PlayAllTweener(GameObject go, bool forward, MonoBehaviour target = null, string callbackName = null, bool oneShot = false)
    {
        // Without the includeInactive flag only tweeners on active objects are found, so inactive
        // children neither play nor receive the callback.
        UITweener[] tweeners = go.GetComponentsInChildren<UITweener>();
        UITweener last = null;
        foreach (UITweener tw in tweeners)
        {
            // The test is strictly greater, so among equal durations the first one found wins:
            // durations 0.3, 0.5, 0.5 pick the first 0.5. Delays are not counted.
            if (last == null || tw.duration > last.duration)
            {
                last = tw;
            }
        }

        if (last != null && target != null && !string.IsNullOrEmpty(callbackName))
        {
            EventDelegate del = new EventDelegate(target, callbackName);
            // A callback method that takes a parameter gets the chosen tweener as its first
            // argument.
            if (del.parameters != null && del.parameters.Length > 0)
            {
                del.parameters[0].value = last;
            }
            // Add skips a delegate already calling the same method on the same target, so repeated
            // calls do not stack. The copy it stores shares the parameter slots, so the value set
            // above goes with it.
            EventDelegate.Add(last.onFinished, del, oneShot);
        }

        foreach (UITweener tw in tweeners)
        {
            tw.Play(forward);
        }
    }

    public static void ActiveAndPlayAllTweener(GameObject go)
    {
        go.SetActive(true);
        // Activating first lets PlayAllTweener find the tweeners, and resetting makes them replay
        // from the start.
        ResetToBegin(go);
        PlayAllTweener(go, true);
    }

    public static void ResetToBegin(GameObject go)
    {
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
        {
            // Sampling at 0 puts the object in its start pose at once, and disabling stops the
            // tweener from advancing until it is played again.
            tw.tweenFactor = 0f;
            tw.Sample(0f, false);
            tw.enabled = false;
        }
    }

    public static void ResetToEnd(GameObject go)
    {
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
        {
            tw.tweenFactor = 1f;
            tw.Sample(1f, false);
            tw.enabled = false;
        }
    }
    #endregion

    #region 顏色
    /// <summary>
    /// Replaces the color of every widget, inactive ones included; MultiplyColor scales the current
    /// colors instead.
    /// </summary>
    public static void AdjustColor(this GameObject go, Color color)
    {
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.color = color;
        }
    }

    public static void MultiplyColor(GameObject go, Color color)
    {
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            // Multiplication compounds: white times halfColor gives 0.5 grey, and a second call
            // gives 0.25.
            widget.color = widget.color * color;
        }
    }

    // 數值與原始值的差: 增益為綠, 減益為紅, 不變為白
    public static Color GetColor(int diff)
    {
        if (diff > 0)
        {
            return buffColor;
        }
        if (diff < 0)
        {
            return nerfColor;
        }
        return whiteColor;
    }
    #endregion

    #region 空清單提示
    public static void AddLabel(Transform parent, string text, int depth)
    {
        // Removing first keeps at most one hint label per parent.
        RemoveLabel(parent);
        GameObject go = new GameObject(c_labelName);
        go.transform.SetParent(parent, false);
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        label.depth = depth;
    }

    public static void RemoveLabel(Transform parent)
    {
        // Find without a path looks only at direct children.
        Transform label = parent.Find(c_labelName);
        if (label != null)
        {
            RemoveGameObject(label.gameObject);
        }
    }
    #endregion
}
