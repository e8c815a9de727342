/*
 * Queues three lines in Start, alternating between the portrait at index 1 and the Portrait
 * member, with no battle or options.
 */
using System;
using UnityEngine.UI;

public class Dialog_08_04 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        String p02 = GetPortrait (1);
        root = AddConversationAndWaitingInstruction(root, p02, "留下你身上的財寶，我們就留你活口！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "你們這些海盜台詞怎麼都一樣", 1);
        root = AddConversationAndWaitingInstruction(root, p02, "找死！");
    }


        

}
