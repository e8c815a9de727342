/*
 * Queues two lines in Start, from the portrait at index 1 and then the Portrait member, with no
 * battle or options.
 */
using System;
using UnityEngine.UI;

public class Dialog_10_06 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        String p03 = GetPortrait(1);

        root = AddConversationAndWaitingInstruction(root, p03, "這群人偷走了我們珍貴的厄奈恩水晶，殺了他們！！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "天啊，暗之國的人一路追到這裡...", 1);
    }
        

}
