/*
 * Builds a dialog in Start where one line leads to a two-option node, and each option gets a
 * single reply line attached to normalNode in option order, with no battle or give-back step.
 */
using System;
using UnityEngine.UI;

public class Dialog_08_03 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String p02 = GetPortrait (1);

        root = AddConversationInstruction(root, p02, "留下你身上的財寶，我們就留你活口！");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "不好", "好");

        root = AddConversationAndWaitingInstruction(normalNode, Portrait, "想都別想！", 1);
        root = AddConversationAndWaitingInstruction(normalNode, Portrait, "好啊，如果你打得贏我們...", 1);
    }
		

}
