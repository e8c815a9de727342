/*
 * Queues two lines in Start: the Portrait member speaks first, then the portrait GetPortrait
 * returns for index 1.
 */
using UnityEngine.UI;

public class Dialog_07_02 : Dialog_Base {

	// Use this for initialization
	void Start () {
        NTree root = GetRoot ();
        root = AddConversationAndWaitingInstruction(root, Portrait, "看來，音卡提到的火山岩就在這了！", 1);
        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "嘿嘿，你就是最近那個一直在壞事的小子吧。看你在這荒涼的地方還能向誰求救，哇哈哈哈！");
	}

}
