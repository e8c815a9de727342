/// <summary>
/// Chains a linear scene: exchanges between player and enemy portraits, one battle with its wait, a
/// null-speaker empty line, the enemy's exit line, then three named speakers and the player before
/// the final give-back.
/// </summary>
public class Dialog_00_01 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        // Slots 0 and 1 are read once, so every line uses the same speaker strings; Portrait is
        // used separately for one reply.
        string player = GetPortrait(0);
        string enemy = GetPortrait(1);

        root = AddConversationAndWaitingInstruction(root, "PsionicVortex", "(傳送門開啟後，裡面出現了一大群不明人士，並且對聯合王國展開突襲)", 0);
        root = AddConversationAndWaitingInstruction(root, enemy, "哈哈哈哈...雷納圖斯，這次看你怎麼應付這麼多人", 0);
        root = AddConversationAndWaitingInstruction(root, player, "快說！你們有什麼目的！不說出來就別怪我狠狠地教訓你們了。", 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "哈哈哈哈...雷納圖斯，年紀這麼大把了還這麼帶勁啊。不過，我想你連我們是誰都不知道吧，哈哈哈哈...", 0);
        root = AddConversationAndWaitingInstruction(root, enemy, "我們黑衣軍團這次來，就是來讓這個世界恢復到他原本該有的樣子的，我們團內每個人都視死如歸，你們拿什麼跟我們鬥？旁邊這些小兵嗎？哇哈哈哈...", 0);
        root = AddConversationAndWaitingInstruction(root, Portrait, "... ... ...", 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "你們若是趁早投降，我們的主子也許還會饒過你們這些卑微的小命吧！要不要考慮一下阿？", 0);
        root = AddConversationAndWaitingInstruction(root, player, "找死，看來不大展一下身手你們是不知道我的厲害的，接招吧！", 1);
        // No options come before the battle, so every run goes through the same steps in the same
        // order.
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        // A null speaker with empty text follows the wait, here with 1 as the last argument.
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "果然是寶刀未老，不過，我沒時間陪你玩了，我還得去準備些驚喜給你呢！", 0);
        root = AddConversationAndWaitingInstruction(root, player, "該死，竟然讓他給逃了！", 1);

        // After the fight three named enemies speak with last argument 0, and the player answers
        // with 1.
        root = AddConversationAndWaitingInstruction(root, "BlackMan01", "受死吧！", 0);
        root = AddConversationAndWaitingInstruction(root, "BlackWoman03", "受死吧！", 0);
        root = AddConversationAndWaitingInstruction(root, "BlackMan05", "上！", 0);
        root = AddConversationAndWaitingInstruction(root, player, "新兵們，準備應戰！", 1);
        root = AddGiveBackInstruction(root);
    }
}
