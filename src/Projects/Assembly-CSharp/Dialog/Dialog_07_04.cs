/*
 * Builds a dialog in Start where two opening lines lead to a two-option node, and two chains hang
 * off normalNode in option order. The first chain adds one line before the battle, and the second
 * starts the battle at once. Both wait for the battle to end, show an empty line with no portrait,
 * and end on the same closing line and a give-back step.
 */
using System;
using UnityEngine.UI;

public class Dialog_07_04 : Dialog_Base {

	// Use this for initialization
	void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String boss = GetPortrait (1);
        root = AddConversationAndWaitingInstruction(root, Portrait, "呼，這裡好冷... \n怎麼颳起了暴風雪！不太對勁。", 1);
        root = AddConversationInstruction(root, boss, "哈哈哈，嚐嚐我冰雪魔法的威力吧！");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "這點小魔法別想困住我。", "又是黑衣人，有完沒完？");

        root = AddConversationAndWaitingInstruction(normalNode, boss, "嚇啊！");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, boss, "拉格納雷克大人遲早會回歸的，啊啊啊.......(倒地)");
        root = AddConversationAndWaitingInstruction(root, Portrait, "呼，總算是合出「伊那之精」了，趕快帶回聯合王國吧！", 1);
        root = AddGiveBackInstruction(root);

        root = AddBeginBattleInstruction(normalNode);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty);
        root = AddConversationAndWaitingInstruction(root, Portrait, "呼，總算是合出「伊那之精」了，趕快帶回聯合王國吧！", 1);
        root = AddGiveBackInstruction(root);
	}
}
