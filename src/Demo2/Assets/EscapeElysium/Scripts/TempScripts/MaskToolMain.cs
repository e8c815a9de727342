/*
 * A MaskTool whose SetupEmpty calls SetupHiding(false). Its own static Initialize hides the base
 * one: it instantiates the MaskToolMain prefab from Resources under parent and returns that
 * component.
 */
using UnityEngine;

// 主畫面導覽 (Director_*) 用的遮罩工具: 與 MaskTool 相同, 多了清空畫面
public class MaskToolMain : MaskTool {

    public void SetupEmpty() {
        SetupHiding(false);
    }

    public static new MaskToolMain Initialize(Transform parent) {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Tool/MaskToolMain");
        GameObject go = UITools.AddGameObject(prefab, parent);
        return go.GetComponent<MaskToolMain>();
    }
}
