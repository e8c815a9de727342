/*
 * Queues two lines in Start, one from the portrait at index 1 and then the player's reply, with no
 * battle or give-back step.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// 遊牧者與之戰
/// </summary>
public class Dialog_05_09 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        String a02 = GetPortrait (1);
        root = AddConversationAndWaitingInstruction (root, a02, "既然來了，就別想走。");

        root = AddConversationAndWaitingInstruction(root, Portrait, "看來我們只能強行通過了。", 1);
    }
}
