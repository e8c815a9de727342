/// <summary>
/// Chains a boar line, a two-option choice returning sub, and one waited reply per option; both
/// replies carry the same text, so either choice leads to the same line.
/// </summary>
public class Dialog_03_04 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        NTree sub = null;

        string boar = GetPortrait(1);
        root = AddConversationInstruction(root, boar, "吼~~~~~~~~~~~", 0);

        sub = AddConversationWithOptionsInstruction(root, Portrait, "該死的戰豬，滾開！", "嘿嘿，晚上有個烤乳豬大餐可以吃啦！", null);
        root = AddConversationAndWaitingInstruction(sub, boar, "吼~~~~~~~~~~~", 0);

        root = AddConversationAndWaitingInstruction(sub, boar, "吼~~~~~~~~~~~", 0);
    }
}
