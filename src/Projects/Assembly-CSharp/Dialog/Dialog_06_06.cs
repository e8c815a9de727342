/*
 * Builds a linear dialog in Start: one line, a battle, a wait for its end, a closing line and a
 * give-back step, with no empty line after the battle.
 */
using UnityEngine.UI;

public class Dialog_06_06 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, "Duken", "新兵，剛剛看你又進步不少了啊！我再來認真跟你打一場吧。");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);

        root = AddConversationAndWaitingInstruction(root, "Duken", "哎呀，我這老骨頭連個小士兵都打不贏啦。\n一直覺得跟你挺有緣的，這個魔法戒指就送給你吧！這戒指蘊含著治療的能量，可以讓你在戰場上獲得源源不絕的生命力。好好珍惜它吧。");
        root = AddGiveBackInstruction(root);
    }
}
