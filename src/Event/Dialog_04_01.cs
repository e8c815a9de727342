/*
 * Chains a two-option scene whose branches both begin from sub with a battle start and a wait,
 * then differ only in their closing lines before each give-back.
 */
using UnityEngine;

public class Dialog_04_01 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        NTree sub = null;

        root = AddConversationInstruction(root, "Soldier01", "救命啊~~~~~~~~~~~~", 0);
        sub = AddConversationWithOptionsInstruction(root, Portrait, "別怕，我來保護你了！", "不過就幾隻夜影，怕成這樣，你也太沒用了吧。", null);

        // First branch; root follows it through to its own give-back.
        root = AddBeginBattleInstruction(sub);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, "Soldier01", "謝謝你，你是我的英雄...", 0);
        root = AddGiveBackInstruction(root);

        // The second chain begins again at sub, so each option gets its own battle start instead
        // of sharing one.
        root = AddBeginBattleInstruction(sub);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, "Soldier01", "嗚嗚嗚~~~~~~~~~~~~", 0);
        root = AddConversationAndWaitingInstruction(root, Portrait, "好啦，幫你趕走他們了，別再哭啦。", 1);
        root = AddGiveBackInstruction(root);
    }
}
