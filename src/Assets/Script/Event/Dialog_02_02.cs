/// <summary>
/// Chains two waited lines whose speakers come from GetPortrait slots 0 and 1, with no battle step.
/// </summary>
public class Dialog_02_02 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, GetPortrait(0), "(你來到了密卷文庫)", 1);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "哈哈哈，你中了我的埋伏了，看我的暗影箭！", 0);
    }
}
