/*
 * Queues one line in Start from the portrait GetPortrait returns for index 1.
 */
using UnityEngine.UI;

public class Dialog_08_01 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();

        root = AddConversationAndWaitingInstruction(root, GetPortrait(1), "把伊那之精交出來！");
    }
}
