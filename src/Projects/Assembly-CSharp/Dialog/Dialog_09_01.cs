/*
 * Queues six lines in Start in speaking order, each built on the node the previous call returned.
 * The local map holds the portrait for index 1 and speaks one line; the other lines come from the
 * Portrait member or the speaker named SoldierE02.
 */
using UnityEngine.UI;

public class Dialog_09_01 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        string map = GetPortrait (1);
        root = AddConversationAndWaitingInstruction(root, Portrait, "呼，靠著隱形藥水的幫忙，總算取得了大量厄奈恩水晶。你們趕快先往海邊前進吧，會有聯合王國的後援來接應。", 1);
        root = AddConversationAndWaitingInstruction(root, "SoldierE02", "是！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "(此時，隱形藥水效果剛好結束)\n糟了，我們現身了！", 1);
        root = AddConversationAndWaitingInstruction(root, map, "這群人從哪竄出來的？快抓住他們！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "你們趕快先走，我來擋著他們！", 1);
        root = AddConversationAndWaitingInstruction(root, "SoldierE02", "是！");
    }
}
