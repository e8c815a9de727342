/*
 * Builds a two-way dialog in Start. After an opening line, normalNode holds the options node and
 * is the parent of two chains, in the order of its two option strings: the first starts the battle
 * at once, the second adds one line first. Both chains wait for the battle to end, show an empty
 * line with no portrait, exchange closing lines and end with a give-back step.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// 第5章 X 水之國 畢克亞大賽
/// </summary>
public class Dialog_05_04 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String a03 = GetPortrait (1);
        root = AddConversationInstruction(root, a03, "剛剛這場真是精彩啊！不知道在下有沒有這個榮幸能與您對戰一回呢？");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "當然", "您...講話一定要這麼客氣嗎？");

        root = AddBeginBattleInstruction(normalNode);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, a03, "果然人外有人，天外有天，小的我還是得再加緊練習啊...");
        root = AddConversationAndWaitingInstruction(root, Portrait, "承讓承讓。", 1);
        root = AddGiveBackInstruction(root);

        root = AddConversationAndWaitingInstruction(normalNode, a03, "等等對戰時，若是傷到了您，還請您別計較啊。");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);

        root = AddConversationInstruction(root, null, string.Empty);
        root = AddConversationAndWaitingInstruction(root, Portrait, "哎呀，傷到您了嗎？請您別計較啊！哈哈", 1);
        root = AddConversationAndWaitingInstruction(root, a03, "不會不會。");
        root = AddGiveBackInstruction(root);
    }
}
