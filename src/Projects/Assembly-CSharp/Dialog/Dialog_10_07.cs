/*
 * Builds this scene's dialogue tree when the component starts. Each Add call takes a node and
 * returns the node after it, so reassigning root keeps extending one path. The options step splits
 * the script into two paths that both start from that step, and each path ends with a battle, a
 * closing line and a give-back step.
 */
using UnityEngine;

public class Dialog_10_07 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		NTree node = null;

		var portrait_mogao = GetPortrait(1);

		root = AddConversationAndWaitingInstruction(root, Portrait, "總算來到庫薩安的領地了，這邊應該安全了吧。前面那片叢林看起來有不少食材，我們來補充一下糧食吧。", 1);
		root = AddConversationInstruction(root, portrait_mogao, "(正穿越叢林時)我是守護這片叢林的精靈，你們要取用這片叢林的資源，必須先證明你們的實力！", 0);

		// Both choices hang off this returned node. The first path below opens by repeating the
		// first option's text, "來吧！", which is how the two paths line up with the two options.
		node = AddConversationWithOptionsInstruction(root, Portrait, "來吧！", "有沒有搞錯，吃個東西也要先考試喔？");

		root = AddConversationAndWaitingInstruction(node, Portrait, "來吧！", 1);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);
		// After the battle, an empty line with no portrait is put before the next spoken line, as
		// after the other battles in these scripts.
		root = AddConversationInstruction(root, null, "", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_mogao, "你已經通過我們的考驗了，自行取用這篇森林的資源吧。", 0);
		root = AddGiveBackInstruction(root);

		// This path starts from node again rather than from root, so it branches off the options
		// step instead of following the first path's give-back.
		root = AddConversationAndWaitingInstruction(node, portrait_mogao, "你暴怒的性格是這片森林所忌諱的，請你立刻離開這裡，我們不會提供你任何資源。", 0);
		root = AddConversationAndWaitingInstruction(root, Portrait, "不用測試了，太好了，我們就硬搶吧！", 1);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);
		root = AddConversationInstruction(root, null, "", 0);
		root = AddConversationAndWaitingInstruction(root, Portrait, "弟兄們，大家補給完趕緊回船上吧！", 1);
		root = AddGiveBackInstruction(root);
	}
}
