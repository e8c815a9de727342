/*
 * A two-line linear exchange with speakers given by name string. No battle or give-back step is
 * added.
 */
using UnityEngine;

public class Dialog_14_01 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		root = AddConversationAndWaitingInstruction(root, "SoldierE01", "報告，傳送門關閉的過程似乎不太穩定，裡面開始竄出一些奇怪的魔物。", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "大家做好準備，清除這些魔物！", 0);
	}

}
