/// <summary>
/// Chains an encounter script. Each Add call receives the node the previous call returned, giving
/// speech, battle start, wait for its end, closing speech, then give-back.
/// </summary>
public class Dialog_01_01 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, "BlackMan03", "膽敢跟我們組織作對的通通都得死！！！", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationAndWaitingInstruction(root, "BlackMan03", "一切都太遲啦，哈哈哈哈... ...\n(倒地)", 0);

        root = AddGiveBackInstruction(root);
    }
}
