/// <summary>
/// Chains two waited lines, speakers read from GetPortrait slots 2 then 1, both passing 0 as the
/// last argument.
/// </summary>
public class Dialog_02_03 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();

        root = AddConversationAndWaitingInstruction(root, GetPortrait(2), "你剛殺了我們的弟兄是吧？", 0);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "大哥，別跟這小鬼廢話了，直接收拾他吧！", 0);
    }
}
