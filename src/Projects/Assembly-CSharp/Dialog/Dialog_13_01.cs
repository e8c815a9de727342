/*
 * Builds a four-speaker dialogue tree. Four portraits are fetched by index, followed by a shared
 * opening exchange and then an options step. Two paths branch from that step. Each path has its
 * own lines and its own battle, followed by an empty line, closing lines and a give-back step. The
 * same returned node is the start of both paths, so the two chains must be built from it and never
 * from root.
 */
using UnityEngine;

public class Dialog_13_01 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		NTree node = null;

		var portrait_light = GetPortrait(0);
		var portrait_fire = GetPortrait(1);
		var portrait_ice = GetPortrait(2);
		var portrait_thunder = GetPortrait(3);

		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "嘿嘿，毛頭小子找上門啦！老伴啊，把他烤來吃怎樣啊？", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_fire, "唉呀，我比較想把他冰起來，弄個人型冰雕放在家裡觀賞啦..", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "可是我肚子好餓啊...", 0);
		// The line just before the choice uses the non-waiting conversation variant, as at the
		// other option points in these scripts.
		root = AddConversationInstruction(root, portrait_fire, "不管，不管啦...", 0);

		// Four portraits are in play, but the options are voiced by the ice portrait.
		node = AddConversationWithOptionsInstruction(root, portrait_ice, "你們是誰？", "夠了沒");

		// This is the first path. It opens with the "who are you" reply, which matches the first
		// option.
		root = AddConversationAndWaitingInstruction(node, portrait_thunder, "我們是傳說中的「冰火五重天」啊，你連這都沒聽過，有沒有搞錯？", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_fire, "你什麼時候幫我們取了個這麼好聽的外號啊？你讓我越來越愛你了！", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "好啦，別廢話了，我們趕快先來收拾收拾他們吧。", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_fire, "好！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);
		root = AddConversationInstruction(root, null, "", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_light, "這什麼「冰火跛腳天」，廢話這麼多還不是不堪一擊。", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "你們就算能擊敗我們，也不可能擊敗我們的大神官的，哈哈哈哈哈哈.....", 0);
		root = AddGiveBackInstruction(root);

		// This is the second path. It starts again from node, so reaching it depends only on the
		// option picked and not on anything in the first path.
		root = AddConversationAndWaitingInstruction(node, portrait_fire, "嗚嗚，他罵我...", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "小子你找死！我們現在就解決掉你們兩個！", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_light, "我只是在旁邊站著什麼話都沒講啊。", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_thunder, "沒幫我們講話也算是敵人，一起解決掉吧！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);

		// As after the first battle, an empty portrait-less line comes before the closing
		// exchange.
		root = AddConversationInstruction(root, null, "", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_ice, "呼，真驚險...", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_light, "你下次要不要考慮，少說兩句話。", 1);
		root = AddGiveBackInstruction(root);
	}

}
