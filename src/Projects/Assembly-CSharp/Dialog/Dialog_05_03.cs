/*
 * Queues four lines in a fixed order from Start, each call building on the node the previous one
 * returned; speakers are given either by a name string or by the Portrait member.
 */
using UnityEngine.UI;

/// <summary>
/// 第5章 X 水之國米德爾前置事件
/// </summary>
public class Dialog_05_03 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, "SoldierW02", "歡迎來到水之國首都米德爾。國王阿弗龍交代我們一定要邀請你們來參加我們正巧在舉行的畢克亞大賽。");
        root = AddConversationAndWaitingInstruction(root, Portrait, "沒有畢克亞可以嗎？", 1);
        root = AddConversationAndWaitingInstruction(root, "SoldierW02", "沒有關係的，您是我們的貴賓。我們這就派出水之國勇士與您切磋。");
        root = AddConversationAndWaitingInstruction(root, "SoldierW01", "赫啊！", 1);
    }
}
