/*
 * Sets fixed Chinese captions on the filter panel's four headings, its title, and the Label
 * children of the three ability toggles when the object wakes.
 */
using System;
using UnityEngine;

public class Sprite_Filter : MonoBehaviour {
    /// <summary>
    /// Each path must exist under this transform, or Find returns null and the GetComponent call
    /// throws.
    /// </summary>
    void Awake() {
        transform.Find("Label").GetComponent<UILabel>().text = "過濾器";
        transform.Find("Element").GetComponent<UILabel>().text = "元素類型";
        transform.Find("Type").GetComponent<UILabel>().text = "卡片種類";
        transform.Find("Cost").GetComponent<UILabel>().text = "法力消耗";
        transform.Find("Rarity").GetComponent<UILabel>().text = "稀有度";
        transform.Find("Cyclable/Label").GetComponent<UILabel>().text = "可循環";
        transform.Find("Attackable/Label").GetComponent<UILabel>().text = "可攻擊";
        transform.Find("Castable/Label").GetComponent<UILabel>().text = "可施法";
    }
}
