/// <summary>
/// Chains a three-way choice: the enemy speaks, the player picks one of three options, and three
/// chains begun from the returned sub each run replies, battle, wait, a null-speaker empty line and
/// closing speech before a give-back.
/// </summary>
public class Dialog_04_03 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        NTree sub = null;
        // Portrait slots 0 to 2 are read once into locals, so every branch uses the same three
        // speaker strings.
        string soldier = GetPortrait(0);
        string enemy = GetPortrait(1);
        string soldier2 = GetPortrait(2);

        root = AddConversationInstruction(root, enemy, "愚蠢的人們，真神即將接管這個殘破的世界了！\n別在抵抗了，迎接新世界的到來吧。", 0);
        // All three option texts are non-null here, and exactly three chains follow from sub, one
        // per option in written order.
        sub = AddConversationWithOptionsInstruction(root, soldier, "受死吧，敗類！", "我就是你的真神，還不趕快下跪。", "今天天氣真好...");

        // Branch for the first option text; root carries this branch through to its give-back.
        root = AddConversationAndWaitingInstruction(sub, enemy, "哼！不知天高地厚的小子。", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "你還真有兩把刷子。不過...這只是個開始...", 0);
        root = AddGiveBackInstruction(root);



        // Restarting from sub begins the second branch, which adds two extra waited lines after
        // the enemy's defeat line.
        root = AddConversationAndWaitingInstruction(sub, enemy, "竟敢汙衊真神，罪該萬死！", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "不.....難道....你........(斷氣)", 0);
        root = AddConversationAndWaitingInstruction(root, soldier, "這傢伙好像有什麼話沒說完，可惜了", 1);
        root = AddConversationAndWaitingInstruction(root, soldier2, "是啊，我們下手是不是太重了...", 1);
        root = AddGiveBackInstruction(root);

        // Third branch opens with soldier2 speaking before the enemy, the reverse of the other two
        // branches.
        root = AddConversationAndWaitingInstruction(sub, soldier2, "今天天氣哪裡好了...", 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "還在那邊廢話，這世界是該好好整頓整頓了...", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, enemy, "喔...不... 竟然輸給了這種貨色.......", 0);
        root = AddGiveBackInstruction(root);
    }
}
