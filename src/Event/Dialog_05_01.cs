/// <summary>
/// Chains a fixed encounter with one speaker taken from GetPortrait slot 1: two lines, battle
/// start, wait for the end, a closing line and a give-back, with no player choice.
/// </summary>
public class Dialog_05_01 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        string dwarfKing = GetPortrait(1);

        root = AddConversationAndWaitingInstruction(root, dwarfKing, "你來自聯合王國是吧？", 0);
        root = AddConversationAndWaitingInstruction(root, dwarfKing, "雷納圖斯跟我也是有點交情，要我們出兵協助你們當然可以。不過介不介意切磋切磋一下呢？", 0);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);

        root = AddConversationAndWaitingInstruction(root, dwarfKing, "你說你才剛加入聯合王國軍隊不久啊？看來聯合王國的軍隊實力不容小覷啊！", 0);
        root = AddGiveBackInstruction(root);
    }
}
