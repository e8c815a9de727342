/*
 * Queues one line in Start from the portrait stored in map, which GetPortrait returns for index 1.
 */
using UnityEngine.UI;

public class Dialog_10_01 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        string map = GetPortrait (1);

        root = AddConversationAndWaitingInstruction(root, map, "吼~~~");
    }
        

}
