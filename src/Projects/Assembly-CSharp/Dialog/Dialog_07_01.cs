/*
 * Queues a single line from the Portrait member in Start, passing the extra argument 1.
 */
using UnityEngine.UI;

public class Dialog_07_01 : Dialog_Base {

	// Use this for initialization
	void Start () {
        NTree root = GetRoot ();

        root = AddConversationAndWaitingInstruction(root, Portrait, "這地方充滿著死亡的氣息。\n為了蒐集隱形藥水的材料--亡者之息，一定得跟這些不死生物打個照面了。", 1);
	}
	

}
