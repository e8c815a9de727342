/*
 * Builds a branching dialog in Start: each Add call takes the node to build on and returns the
 * node the next step goes under. After the opening line, normalNode holds the two-option node and
 * is the parent of two chains, attached in the order of its option strings. The first chain starts
 * a battle at once, the second adds a line first, and both end with closing lines and a give-back
 * step.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// 第5章 X 火之國 海盜船事件
/// </summary>
public class Dialog_05_02 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String a02 = GetPortrait (1);
        root = AddConversationInstruction (root, a02, "嘿，剛那場戰鬥真精彩啊！\n不過我可沒剛剛那個士兵這麼好應付囉。");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "放馬過來吧！", "每個被我擊敗的人都跟我說過他不好應付...");

        root = AddBeginBattleInstruction(normalNode);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, a02, "果然有點實力，這場算你贏了。下次見面再來好好討教討教。");
        root = AddGiveBackInstruction(root);

        root = AddConversationAndWaitingInstruction(normalNode, a02, "口氣還真不小啊...\n讓你見識一下我們火之國高階法師的實力！");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);

        root = AddConversationInstruction(root, null, string.Empty);
        root = AddConversationAndWaitingInstruction(root, Portrait, "哎呀，沒有很難應付嘛...", 1);
        root = AddConversationAndWaitingInstruction(root, a02, "... ...");
        root = AddGiveBackInstruction(root);

    }
}
