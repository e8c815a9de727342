/*
 * A short linear exchange with no battle or give-back step. The first speaker is given by name and
 * the second by a fetched portrait.
 */
using UnityEngine;

public class Dialog_13_03 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();

		var portrait_mogao = GetPortrait(1);

		root = AddConversationAndWaitingInstruction(root, "SoldierN01", "野獸大軍來襲啦！大家快防守陣地！", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_mogao, "放棄抵抗吧...", 0);
	}

}
