/*
 * Builds a dialog tree in Start in which an opening line leads to a two-option choice. The loop
 * builds both branches under that options node: branch 0 has one reply and branch 1 has three
 * extra lines. Each branch then repeats the same pre-battle lines, battle start, wait for the
 * battle end, closing line and give back.
 */
using UnityEngine;

public class Dialog_Christmas_02 : Dialog_Base
{
    void Start()
    {
        NTree root = GetRoot();
        NTree n2p = null;
        string port0 = GetPortrait(0);
        string port1 = GetPortrait(1);
        string port2 = GetPortrait(2);
        NTree node = AddConversationInstruction(root, port0, "嘿，小子啊，剛剛謝謝你的幫忙，不然我可能小命不保啦！我等等要去發禮物了，可不可以麻煩你陪我一起呢？這塊大陸最近似乎不太安分，我一個人有點害怕...", 0);
        n2p = AddConversationWithOptionsInstruction(node, port2, "好啊", "你塊頭這麼大，怎麼這麼膽小...", null);

        // i matches the branch index, because children are added to n2p in loop order.
        for (int i = 0; i < 2; ++i)
        {
            if (i == 0)
                node = AddConversationAndWaitingInstruction(n2p, port0, "太好了！", 0);
            else
            {
                node = AddConversationAndWaitingInstruction(n2p, port2, "你塊頭這麼大，怎麼這麼膽小...", 1);
                node = AddConversationAndWaitingInstruction(node, port0, "(捲起袖子)怎樣，是有意見嗎？", 0);
                node = AddConversationAndWaitingInstruction(node, port2, "沒事沒事，我們去發禮物吧！", 1);
            }
            node = AddConversationAndWaitingInstruction(node, port1, "哇，是聖誕老人！快給我禮物啊！", 0);
            node = AddConversationAndWaitingInstruction(node, port0, "別急別急，禮物馬上到！我的馴鹿比較莽撞一點，小朋友，閃遠一點，不然你會被撞傷喔。", 1);
            // Uses a fixed portrait name rather than a slot portrait.
            node = AddConversationAndWaitingInstruction(node, "PuppetA01", "[ffef00]這是個特別的關卡，你不能讓小朋友或聖克勞斯任一方陣亡喔。只要你能夠成功地讓小朋友獲得6件聖誕禮物，這關就完成了！[ffffff] ", 0);
            node = AddBeginBattleInstruction(node);
            node = AddWaitForEndInstruction(node);
            node = AddConversationInstruction(node, null, string.Empty, 1);
            node = AddConversationAndWaitingInstruction(node, port1, "(被馴鹿撞得滿身是傷)謝謝聖誕老人，明年我還要更多禮物！", 0);
            node = AddGiveBackInstruction(node);
        }
    }
}
