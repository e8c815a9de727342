/*
 * A two-line linear exchange, both lines voiced by portrait index 1. No battle or give-back step
 * is added.
 */
using UnityEngine;

public class Dialog_16_9 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();

		var portrait_boss = GetPortrait(1);

		
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "原來，就是你嗎？", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "看來之前低估你的實力了，不過，這次你別想繼續前進了！", 0);

	}

}
