/*
 * A two-line linear exchange between named speakers. Its strings sit inside the marker comments.
 * No battle or give-back step is added.
 */
using UnityEngine;

public class Dialog_14_02 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		//dontTranslate>>>>>>
		root = AddConversationAndWaitingInstruction(root, "Verrater", "糟了！傳送門要爆炸了，小心！", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "注意，[ffef00]所有人立刻施展防禦魔法[ffffff]，務必將傷害將到最低。", 0);
		//<<<<<<dontTranslate
	}

}
