/*
 * Builds a dialogue tree that starts with a battle straight after a two-line greeting. An empty
 * separator line and the boss's verdict follow, and then comes an options step. Each of the two
 * paths from that step is a different boss reply, followed by the same direction line and a
 * give-back step.
 */
using UnityEngine;

public class Dialog_15_07 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		NTree node = null;

		var portrait_mogao = GetPortrait(0);
		var portrait_boss = GetPortrait(1);

		root = AddConversationAndWaitingInstruction(root, portrait_mogao, "喇西嘛大師，總算見到您了。雷納圖斯請我來... ...", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "喝啊！廢話別多說，接招吧！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);

		root = AddConversationInstruction(root, null, "", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "你這小伙子果然不同凡響，雷納圖斯沒看錯你...", 0);

		// Both replies below hang off this returned node.
		node = AddConversationWithOptionsInstruction(root, portrait_mogao, "承讓承讓", "大師不愧是大師，一出手便知有沒有...");

		root = AddConversationAndWaitingInstruction(node, portrait_boss, "無論你是否相信命運，你肩負著比你想像中還要大很多的使命需要完成。不過，你還沒有準備好面對這一切。", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "前往自然之國吧，去找到伊那神樹接受靈魂的洗滌，面對你真正的命運吧。", 0);
		root = AddGiveBackInstruction(root);

		// The second path starts from node again. Only its first line differs from the first path.
		root = AddConversationAndWaitingInstruction(node, portrait_boss, "唉，雖說你是命定之人，但是你浮躁的個性不禁讓人懷疑是否預言被錯誤地解讀。", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "前往自然之國吧，去找到伊那神樹接受靈魂的洗滌，面對你真正的命運吧。", 0);
		root = AddGiveBackInstruction(root);
	}

}
