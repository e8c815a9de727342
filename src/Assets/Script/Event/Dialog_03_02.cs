/// <summary>
/// Chains a branching exchange: two lines, then an options instruction whose returned node sub
/// starts two separate chains, written in the same order as the option texts.
/// </summary>
public class Dialog_03_02 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        NTree sub = null;

        root = AddConversationAndWaitingInstruction(root, "Inka", "這些黑衣人怎麼源源不絕地過來，簡直就是蝗蟲過境。\n雷納圖斯，你可是欠我一條命啊，快來幫幫老娘！", 0);
        root = AddConversationInstruction(root, "Renatus", "我正在一個打五個，自顧不暇啊... ...\n嘿，這不是那個新來的小子嗎！？抱歉一直記不起來你的名字，去幫音卡料理幾個敵人吧！", 0);

        sub = AddConversationWithOptionsInstruction(root, Portrait, "是的", "幫忙以後有獎勵嗎，指揮官？", null);
        root = AddConversationAndWaitingInstruction(sub, "Renatus", "太好了，小心應付啊！", 0);

        // Starts again from sub, not from the root set just above, so the previous reply stays a
        // one-step branch.
        root = AddConversationAndWaitingInstruction(sub, "Renatus", "有啊，等等賞你一個火球術。", 0);
        root = AddConversationAndWaitingInstruction(root, Portrait, "... ...", 1);
    }
}
