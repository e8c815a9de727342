/// <summary>
/// Chains a two-option encounter: two lines, then an options instruction returning sub, from which
/// each choice gets its own chain of battle start, wait, a null-speaker empty line, closing speech
/// and give-back.
/// </summary>
public class Dialog_04_02 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        NTree sub = null;

        root = AddConversationAndWaitingInstruction(root, "SkeletonSoldier", "吼~ 吼~~", 0);
        root = AddConversationInstruction(root, "Soldier01", "看我燒死你們...\n怎麼打不痛... 哇哇哇...救命啊！", 0);
        sub = AddConversationWithOptionsInstruction(root, Portrait, "這骷髏兵不好對付，我們一起並肩作戰吧！", "看你這樣子就知道平常上課沒好好練習，唉...", null);
        // First chain from sub: battle starts at once, and root follows this branch through to its
        // give-back.
        root = AddBeginBattleInstruction(sub);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, "Soldier01", "你是我的救命恩人，以後你遇到什麼困難我一定幫到底！", 0);
        root = AddGiveBackInstruction(root);

        // Reassigning from sub begins the second chain; the chain built above is left complete as
        // its own branch.
        root = AddConversationAndWaitingInstruction(sub, "Soldier01", "我知道錯了，幫一下，別袖手旁觀啊...", 0);
        // This branch adds a player line before its battle, so this choice reaches the fight one
        // step later.
        root = AddConversationAndWaitingInstruction(root, Portrait, "知道錯就好...", 1);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 0);
        root = AddConversationAndWaitingInstruction(root, Portrait, "以後要好好練習啊...", 1);
        root = AddConversationAndWaitingInstruction(root, "Soldier01", "好啦...知道了...", 0);
        root = AddGiveBackInstruction(root);
    }
}
