/*
 * Builds one linear dialog in Start with no options: opening lines, a line from the speaker named
 * by the string Nomads01, the player's reply, a battle, a wait for its end, an empty line with no
 * portrait, two closing lines and a give-back step.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// 遊牧者
/// </summary>
public class Dialog_05_08 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        String a02 = GetPortrait (1);

        root = AddConversationAndWaitingInstruction(root, a02, "通通給我退下！");
        // Unlike the lines around it, this step uses AddConversationInstruction rather than the
        // waiting variant.
        root = AddConversationInstruction(root, "Nomads01", "老大...他們先無故闖進我們的地盤...我", 1);
        root = AddConversationAndWaitingInstruction(root, a02, "閉嘴！");
        root = AddConversationAndWaitingInstruction(root, a02, "不好意思，我們遊牧者在外頭習慣了，比較沒有禮數。\n這位領頭的，剛見你身手不凡，不知道願不願意跟我切磋切磋？若是能打贏我，日後這谷地任你通過。");
        root = AddConversationAndWaitingInstruction(root, Portrait, "看起來，我也沒別的選擇了。", 1);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, a02, "果然...");
        root = AddConversationAndWaitingInstruction(root, a02, "這場戰鬥真過癮啊，哈哈哈。堅持下去，你日後必成大器。\n請自由通過吧，我會通知手下們不許阻擾你們。");
        root = AddGiveBackInstruction(root);
    }
}
