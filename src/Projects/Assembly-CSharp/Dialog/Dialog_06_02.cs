/*
 * Queues two lines from the speaker named Inka in Start, the second following the first, with no
 * battle or options.
 */
using UnityEngine.UI;

public class Dialog_06_02 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, "Inka", "嘿，小子，剛那場表現不錯啊！\n你從杜肯那老頭子身上學會用石牆術了對吧，來個現學現賣吧！");

        root = AddConversationAndWaitingInstruction(root, "Inka", "看我用生物進攻，接招吧！別忘了放[ffef00]石牆術[ffffff]來反制我喔^_<。");
    }
}
