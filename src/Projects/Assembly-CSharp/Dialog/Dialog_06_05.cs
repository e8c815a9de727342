/*
 * Queues five lines in Start in speaking order, switching between the speakers named Verrater and
 * Renatus; the two Renatus lines pass the extra argument 1 and the others do not.
 */
using UnityEngine.UI;


public class Dialog_06_05 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();

        root = AddConversationAndWaitingInstruction(root, "Verrater", "雷納圖斯，我已經研究出傳送門關閉的方式了！");
        root = AddConversationAndWaitingInstruction(root, "Verrater", "疑，看你們跟這個新兵玩得這麼起勁，我也來會會他。");
        root = AddConversationAndWaitingInstruction(root, "Renatus", "新兵，別緊張，維拉特擅長設置儀式。儀式需要較長的發動時間，若你能快速取勝或是使用一些能拆除儀式的咒語，都能讓你佔不少上風。", 1);
        root = AddConversationAndWaitingInstruction(root, "Renatus", "剛剛示範給你看的[ffef00]虛無幻焰[ffffff]就是針對儀式所設計的法術，試著使用看看。", 1);
        root = AddConversationAndWaitingInstruction(root, "Verrater", "嘿，雷納圖斯，都還沒開戰你就把我底牌全掀啦。");
    }
}
