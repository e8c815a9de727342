/*
 * Builds a dialog in Start where one opening line leads to a three-option node, and three chains
 * hang off normalNode in the order of its three option strings. Each chain has one or two lead-in
 * lines from p04, then a battle, a wait for its end, an empty line with no portrait, closing lines
 * and a give-back step.
 */
using System;
using UnityEngine.UI;

public class Dialog_10_05 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String p02 = GetPortrait(0);
        String p04 = GetPortrait(1);

        root = AddConversationInstruction(root, p04, "留下你身上的財寶，我們就留你活口！");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "這是哪裡？", "留下你身上的財寶，我們就留你活口！", "又來了，哪來這麼多海盜啊...");

        // This is the first chain; its closing lines differ from those of the other two.
        root = AddConversationAndWaitingInstruction(normalNode, p04, "留下財寶就跟你說，哈哈哈...");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, p04, "饒命啊，我跟你說這是哪裡！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "這是暗之國外海的小島啊，我只是想看看你會不會騙我們。\n這次就放你們走吧，不過船就「借」我們用囉！", 1);
        root = AddConversationAndWaitingInstruction(root, p04, "... ... ...");
        root = AddGiveBackInstruction(root);

        // The second chain starts from normalNode again, because root now ends the first chain.
        root = AddConversationAndWaitingInstruction(normalNode, p04, "找死！殺了他！");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, p04, "饒命啊！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "這次放你們走，離我們遠一點！不過，那艘船，我要了！", 1);
        root = AddConversationAndWaitingInstruction(root, p04, "... ... ...");
        root = AddGiveBackInstruction(root);


        // The third chain also starts from normalNode. It differs from the second only by an extra
        // lead-in line, and its closing lines match the second's.
        root = AddConversationAndWaitingInstruction(normalNode, p04, "想想老子我幹這行三十年了。五年前這行業興起，結果搞得現在這行業競爭說多激烈就有多激烈。海上的海盜比能搶的人還多，運氣不好還會遇到太強的送命。我打算搶完你們這票就洗手不幹了！");
        root = AddConversationAndWaitingInstruction(root, p04, "我幹嘛跟你們講這麼多，兄弟們，上啊！");
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, p04, "饒命啊！");
        root = AddConversationAndWaitingInstruction(root, Portrait, "這次放你們走，離我們遠一點！不過，那艘船，我要了！", 1);
        root = AddConversationAndWaitingInstruction(root, p04, "... ... ...");
        root = AddGiveBackInstruction(root);

    }
		

}
