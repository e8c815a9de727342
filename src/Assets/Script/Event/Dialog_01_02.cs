/// <summary>
/// Chains an encounter for BlackWoman05: an opening line, battle start, a wait for the end and a
/// defeat line, closed by a give-back instruction.
/// </summary>
public class Dialog_01_02 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, "BlackWoman05", "去死吧！！！愚蠢的人們！", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationAndWaitingInstruction(root, "BlackWoman05", "不......... (倒地)", 0);

        root = AddGiveBackInstruction(root);
    }
}
