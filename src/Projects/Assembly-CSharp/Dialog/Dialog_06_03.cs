/*
 * Builds a dialog in Start where setup lines lead into a battle, and the options node after it
 * splits the ending. The first option's chain is only a give-back step, while the second adds two
 * lines before its own give-back.
 */
using System;
using UnityEngine.UI;


public class Dialog_06_03 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String a01 = GetPortrait(1);

        root = AddConversationAndWaitingInstruction(root, "Inka", "哈，你真有兩把刷子。照你學習的速度看起來，再過個兩三年，搞不好我使出全力都打不贏你了。");
        root = AddConversationAndWaitingInstruction(root, "Arndris", "音卡，妳也太抬舉他了。換我來跟他對戰一場試試看。");

        root = AddConversationAndWaitingInstruction(root, "Inka", "安狄絲，人家還是新人，別打過頭啊。");
        root = AddConversationAndWaitingInstruction(root, "Inka", "偷偷跟你說，安狄絲擅長使用各種水屬性的反制陷阱，所以你要避免用法術跟她硬拼。");
        root = AddConversationAndWaitingInstruction(root, "Inka", "不過，嘿嘿，我剛剛有教你使用呼喚[ffef00]森林獵犬[ffffff]的咒語吧，這咒語剛好可以用來克制她的陷阱咒語喔，別跟她說我有教你這個唷。\n上吧，不用怕她，哈哈。");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, "Arndris", "你竟然懂得拆除陷阱，太出乎我意料了。這場我認輸。");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "您過獎了....", "音卡剛剛偷偷教我的");

        // The give-back step attaches straight to normalNode, so this option adds no further
        // lines.
        root = AddGiveBackInstruction(normalNode);

        // This chain starts from normalNode again, not from root, because root now holds the end
        // of the first option's chain.
        root = AddConversationAndWaitingInstruction(normalNode, "Arndris", "音卡，妳...");
        root = AddConversationAndWaitingInstruction(root, "Inka", "你這死小子，竟然馬上戳破我！", 1);
        root = AddGiveBackInstruction(root);
    }
}
