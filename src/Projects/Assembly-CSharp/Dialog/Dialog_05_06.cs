/*
 * Builds a dialog in Start where one opening line leads to a two-option node, and each option gets
 * its own chain: a line from the portrait at index 1, a battle, a wait for its end, an empty line
 * with no portrait, two closing lines and a give-back step.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// 芙蕾雅槍林彈雨
/// </summary>
public class Dialog_05_06 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String portrait = GetPortrait (1);
        root = AddConversationInstruction(root, portrait, "從神樹的氣息中，可以看到每個人靈魂的輪廓。但是你的輪廓卻是如此地模糊不清。");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "這是好事還是壞事呢？", "我該不會是什麼未來的大魔王之類的吧？");

        root = AddConversationAndWaitingInstruction(normalNode, portrait, "這不是好事，也不是壞事。\n能不能與你進行一場比試呢？我想從你身上瞭解更多事情。");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty);
        root = AddConversationAndWaitingInstruction(root, Portrait, "結果如何呀？", 1);
        root = AddConversationAndWaitingInstruction(root, portrait, "... (沉默不語)");
        root = AddGiveBackInstruction(root);

        // The second chain starts again from normalNode rather than from root, because root now
        // points at the end of the first chain; apart from its first line it matches that chain
        // step for step.
        root = AddConversationAndWaitingInstruction(normalNode, portrait, "天機不可洩漏啊。\n能不能與你進行一場比試呢？，我想從你身上瞭解更多事情。");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);

        root = AddConversationInstruction(root, null, string.Empty);
        root = AddConversationAndWaitingInstruction(root, Portrait, "結果如何呀？", 1);
        root = AddConversationAndWaitingInstruction(root, portrait, "... (沉默不語)");
        root = AddGiveBackInstruction(root);
    }
}
