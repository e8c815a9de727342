/// <summary>
/// Builds the BlackMan01 encounter as speech, battle, wait and speech, each step hung on the node
/// the previous call returned, with a give-back instruction last.
/// </summary>
public class Dialog_01_03 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, "BlackMan01", "你這小兵，剛好來讓我練習一下地脈能量的力量有多強大！嘿嘿嘿嘿...", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationAndWaitingInstruction(root, "BlackMan01", "你......不...可...能...(倒地)", 0);

        root = AddGiveBackInstruction(root);
    }
}
