/*
 * s_count tracks how many Begin calls are still unmatched. The spinner is created on the first one
 * and removed when End brings the count back to 0, so Begin, Begin, End keeps it shown.
 */
using UnityEngine;

// 等待伺服器時的轉圈圖示, 擋住畫面的操作; Begin/End 成對呼叫, 可重疊
public static class Loading
{
    private static int s_count = 0;
    private static GameObject s_loadingObj = null;

    public static void Begin()
    {
        ++s_count;
        if (s_loadingObj == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Tool/Loading");
            s_loadingObj = UITools.AddGameObject(prefab, GameObject.Find("/UI Root").transform);
        }
    }

    public static void End()
    {
        // Extra End calls leave the count at 0 instead of going negative.
        if (s_count > 0)
        {
            --s_count;
        }
        if (s_count == 0 && s_loadingObj != null)
        {
            UITools.RemoveGameObject(s_loadingObj);
            s_loadingObj = null;
        }
    }
}
