/*
 * Queues three lines in Start, each building on the node the previous call returned, spoken by the
 * portraits GetPortrait gives for indexes 3, 2 and 1 in that order.
 */
using UnityEngine.UI;

/// <summary>
/// 遊牧者大戰死亡四重奏
/// </summary>
public class Dialog_05_07 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, GetPortrait(3), "遊牧者谷地可是我們遊牧者的家，你們可以隨便這樣進出都不用先打招呼的嗎？");
        root = AddConversationAndWaitingInstruction(root, GetPortrait(2), "這群叛徒出來自立門戶，可囂張的。我們一起來教訓教訓他們吧！", 1);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "哼，說我們是叛徒！也不看看過去齊武國當權者把國家搞成什麼鳥樣！\n懶得跟你說教了。兄弟們，教訓他們！");
    }
}
