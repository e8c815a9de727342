/*
 * Loads the HintDialog prefab and instantiates it, passes the text and callback to its
 * MessageDialog, then parents it under "/UI Root" while keeping its local position, rotation and
 * scale.
 */
using UnityEngine;
using Object = UnityEngine.Object;

// 說明用的訊息框: 只有確認鈕 (與 MessageDialog.ShowNoOpt 相同, 另一個外觀)
public static class HintDialog
{
    public static void Show(string text, VoidDelegate onFinish = null)
    {
        GameObject prefab = Resources.Load("Prefabs/Tool/HintDialog", typeof(GameObject)) as GameObject;
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.GetComponent<MessageDialog>().ShowMessage(text, onFinish);
        go.transform.SetParent(GameObject.Find("/UI Root").transform, false);
    }
}
