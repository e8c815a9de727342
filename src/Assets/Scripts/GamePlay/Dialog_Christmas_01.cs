/*
 * Builds a dialog tree in Start from the portraits of slots 0 to 2. After the opening lines, an
 * options node splits into two branches. The first goes straight to a battle, waits for its end,
 * shows closing lines and gives back. The second adds one more line, then a second options node
 * whose three options each get an identical copy of that battle branch.
 */
using UnityEngine;

public class Dialog_Christmas_01 : Dialog_Base
{
    void Start()
    {
        NTree root = GetRoot();
        NTree n2p = null;
        string port0 = GetPortrait(0);
        string port1 = GetPortrait(1);
        string port2 = GetPortrait(2);

        NTree node = AddConversationAndWaitingInstruction(root, port1, "去死吧，肥胖的老頭子！", 0);
        node = AddConversationAndWaitingInstruction(node, port0, "說我胖沒有關係，但是你竟敢說我是老頭子！！老子明明才五百多歲！你去死吧！", 1);
        node = AddConversationAndWaitingInstruction(node, port0, "(只見聖克勞斯身上冒出了暴怒的光芒，攻擊力大幅增加了)", 1);
        node = AddConversationInstruction(node, port1, "聖誕老人在聖誕節暴怒啦，救命阿！", 0);
        // The first child added below becomes branch 0, and the child added to n2p after that
        // branch is finished becomes branch 1.
        n2p = AddConversationWithOptionsInstruction(node, port2, "我必須幫助聖克勞斯", "我必須幫助沼澤妖精", null);
        node = AddConversationAndWaitingInstruction(n2p, port1, "我只是個小妖精，別這樣，饒命啊~~", 0);
        node = AddBeginBattleInstruction(node);
        node = AddWaitForEndInstruction(node);
        // Empty conversation shown once the battle has ended, before the closing lines.
        node = AddConversationInstruction(node, null, string.Empty, 1);
        node = AddConversationAndWaitingInstruction(node, port0, "小子啊，感謝你的幫助，我的禮物袋裡面咒語卡還蠻多的，歡迎你拿一些去，沒問題的。", 0);
        node = AddConversationAndWaitingInstruction(node, port2, "(這句話怎麼覺得好耳熟...)", 1);
        node = AddGiveBackInstruction(node);

        node = AddConversationInstruction(n2p, port0, "(你看到憤怒中的聖克勞斯扔出了一顆火球，竟然把地板炸出了一個十米寬的大坑洞，是不是該重新考量一下這個決定？)", 0);
        n2p = AddConversationWithOptionsInstruction(node, port2, "我必須幫助聖克勞斯", "我必須幫助聖克勞斯", "我必須幫助聖克勞斯");
        // One child per option, so whichever of the three options is picked, the same branch runs.
        for (int i = 0; i < 3; ++i)
        {
            node = AddConversationAndWaitingInstruction(n2p, port1, "我只是個小妖精，別這樣，饒命啊~~", 0);
            node = AddBeginBattleInstruction(node);
            node = AddWaitForEndInstruction(node);
            node = AddConversationInstruction(node, null, string.Empty, 1);
            node = AddConversationAndWaitingInstruction(node, port0, "小子啊，感謝你的幫助，我的禮物袋裡面咒語卡還蠻多的，歡迎你拿一些去，沒問題的。", 0);
            node = AddConversationAndWaitingInstruction(node, port2, "(這句話怎麼覺得好耳熟...)", 1);
            node = AddGiveBackInstruction(node);
        }
    }
}
