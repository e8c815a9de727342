/// <summary>
/// Chains three waited lines with no battle or give-back step; two speakers come from GetPortrait
/// slots 0 and 1, and one is named directly.
/// </summary>
public class Dialog_02_01 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, GetPortrait(0), "(你來到了港口邊)", 0);
        root = AddConversationAndWaitingInstruction(root, "Duken", "嘿，新兵，那邊那個騎著畢克亞的看起來不會太強，交給你了！", 1);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "看我的畢克亞咬死你們，哈哈哈哈！！", 0);
    }
}
