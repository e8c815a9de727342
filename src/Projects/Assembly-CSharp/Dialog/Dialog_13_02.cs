/*
 * Builds a two-path dialogue tree with four fetched portraits. After a shared opening, an options
 * step splits the script. Each path has a different pre-battle exchange, then a battle. Both paths
 * end with the same two closing lines and a give-back step, which are written out once per path
 * because each chain is separate.
 */
using UnityEngine;

public class Dialog_13_02 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		NTree node = null;

		var portrait_light = GetPortrait(0);
		var portrait_fire = GetPortrait(1);
		var portrait_ice = GetPortrait(2);
		var portrait_thunder = GetPortrait(3);

		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "看我的黑暗魔法把世界都腐蝕殆盡吧！", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_fire, "看我的大地魔法來治療這個被腐蝕的世界...", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "你是在跟我唱反調嗎？", 0);
		root = AddConversationInstruction(root, portrait_fire, "我哪敢啊...", 0);

		// Both following chains start from this returned node, one per option.
		node = AddConversationWithOptionsInstruction(root, portrait_light, "(趁他們爭執，快攻擊他們)", "看我的渾沌魔法把你們通通毀滅！");

		root = AddConversationAndWaitingInstruction(node, portrait_fire, "竟然偷襲我們，受死吧！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);
		root = AddConversationInstruction(root, null, "", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "你...絕對不是等閒之輩...", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_light, "知道就好！", 1);
		root = AddGiveBackInstruction(root);

		// The second path starts from node rather than root, so it sits beside the first path and
		// does not follow it.
		root = AddConversationAndWaitingInstruction(node, portrait_fire, "什麼？你會渾沌魔法？怎麼可能！", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_light, "唬你們的，你媽媽沒跟你講過不要相信陌生人嗎？", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_fire, "找死！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);

		// From here to the end, this path repeats the first path's closing lines word for word.
		root = AddConversationInstruction(root, null, "", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "你...絕對不是等閒之輩...", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_light, "知道就好！", 1);
		root = AddGiveBackInstruction(root);

	}

}
