/*
 * Builds a dialog in Start with two portraits fetched by index, three opening lines, and then a
 * two-option node kept in normalNode. Each option's chain has its own lead-in lines, then a
 * battle, a wait for its end, an empty line with no portrait, two closing lines and a give-back
 * step. The closing steps are the same in both chains.
 */
using System;
using UnityEngine.UI;

public class Dialog_09_02 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        // p01 comes from index 0 and p02 from index 1, while the options node itself uses the
        // Portrait member.
        String p01 = GetPortrait (0);
        string p02 = GetPortrait (1);

        root = AddConversationAndWaitingInstruction(root, p02, "(擺脫了剛剛那群士兵，你快速地追上了其他人，卻發現大伙又遭遇了另一群敵人)\n嘿嘿嘿，偷了我們國家的東西還想跑？");
        root = AddConversationAndWaitingInstruction(root, "SoldierE02", "怎麼辦，它看起來不太好應付啊，我們死定了！", 1);
        root = AddConversationInstruction(root, "SoldierW02", "報告，小的我略懂傳送儀式，要不要讓我試著發動看看？");

        normalNode = AddConversationWithOptionsInstruction(root, Portrait,
            "好，靠你了！", "一路殺過去就好啦！");

        root = AddConversationAndWaitingInstruction(normalNode, "SoldierW02", "遵命，不過儀式發動需要一段時間，你們要先幫我擋一陣子，別讓他們打斷我。");
        root = AddConversationAndWaitingInstruction(root, p01, "好的！各位弟兄，我們現在開始，傾盡全力抵擋敵人，務求保護儀式！\n上啊！！", 1);

        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, "SoldierW02", "完成了！\n(儀式隨即發動，所有人瞬間被傳送到一個未知的地方)");
        root = AddConversationAndWaitingInstruction(root, p01, "呼，雖然不知道這是哪裡，不過總算安全了。\n大家先到處偵查一下吧，我們再來研究看看怎麼回到聯合王國。", 1);
        root = AddGiveBackInstruction(root);

        // This chain begins from normalNode again instead of root, because root holds the end of
        // the first chain; it has one more lead-in line than the first.
        root = AddConversationAndWaitingInstruction(normalNode, p02, "嘿嘿嘿，你們知不知道我是誰？\n(剛說完，大祭司舉起右手，一陣黑色陰影侵入一個士兵之中，士兵應聲倒地)");
        root = AddConversationAndWaitingInstruction(root, p01, "你還是趕快準備傳送儀式吧！靠你了！", 1);
        root = AddConversationAndWaitingInstruction(root, "SoldierW02", "遵命，不過儀式發動需要一段時間，你們要先幫我擋一陣子，別讓他們打斷我。");
        root = AddConversationAndWaitingInstruction(root, p01, "唉，感覺是個不太可靠的儀式。算了，反正也沒別的選擇了，大家加油吧！", 1);

        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);

        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, "SoldierW02", "完成了！\n(儀式隨即發動，所有人瞬間被傳送到一個未知的地方)");
        root = AddConversationAndWaitingInstruction(root, p01, "呼，雖然不知道這是哪裡，不過總算安全了。\n大家先到處偵查一下吧，我們再來研究看看怎麼回到聯合王國。", 1);
        root = AddGiveBackInstruction(root);

      
    }


}
