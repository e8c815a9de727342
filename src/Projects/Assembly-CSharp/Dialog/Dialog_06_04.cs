/*
 * Queues two lines in Start from the speakers named Inka and Renatus, with no battle, options or
 * give-back step.
 */
using UnityEngine.UI;


public class Dialog_06_04 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, "Inka", "雷納圖斯，這小子真得很厲害啊，你也來跟他打一場吧！");
        root = AddConversationAndWaitingInstruction(root, "Renatus", "嗯，剛剛你從安狄絲身上學到了反制法術的陷阱咒吧。我擅長使用直擊法術直接攻擊對手，面對像我這樣的對手最好的應對方式就是[ffef00]使用陷阱來反制[ffffff]了。\n來試試看吧。");
    }
}
