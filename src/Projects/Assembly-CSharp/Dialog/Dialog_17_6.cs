/*
 * One linear chain: a challenge line, a battle, two farewell lines, an empty separator, then
 * narration through the inherited Portrait and a give-back step.
 */
using UnityEngine;

public class Dialog_17_6 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();

		var portrait_karter = GetPortrait(1);

		root = AddConversationAndWaitingInstruction(root, portrait_karter, "你總算來到了這裡，請瑾記著先前幾道關卡所教給你的，來吧，孩子，勇敢地面對這最後一道關卡吧。", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);
		root = AddConversationAndWaitingInstruction(root, portrait_karter, "很好，你確實成長了。你的人生即將邁向一個未知的篇章，記住，別害怕面對任何未知的冒險，只有這樣，才能為這個即將受到摧殘的世界帶來希望。", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_karter, "再會了...孩子...(卡塔爾的影像從你眼中慢慢消失)", 0);
		// Here the empty portrait-less line comes after the farewell lines, not straight after the
		// battle as in the other scripts.
		root = AddConversationInstruction(root, null, "", 0);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(你眼睛張開，你仍然伊那神樹之下盤坐著，身邊坐著神樹議會的人們。剛剛發生的一切，彷彿像是一場夢境一般)", 1);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(你站起身，向議會的人們告別，並準備返回聯合王國。)", 1);
		root = AddGiveBackInstruction(root);
	}
}
