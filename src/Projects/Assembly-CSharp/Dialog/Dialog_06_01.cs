/*
 * Queues a linear dialog in Start with speakers given by name strings; an empty line with no
 * portrait splits it into two exchanges.
 */
using UnityEngine.UI;

public class Dialog_06_01 : Dialog_Base {

    // Use this for initialization
    void Start () {
        NTree root = GetRoot ();
        // Lines are added in speaking order, and each call's result becomes the base for the next,
        // so reordering these calls changes the order in which the lines are shown.
        root = AddConversationAndWaitingInstruction(root, "Renatus", "看來，我們必須想辦法將傳送門關閉，否則黑衣人源源不絕地進攻，雖然他們實力不強，但是這樣下去我們遲早會被攻陷。");
        root = AddConversationAndWaitingInstruction(root, "Verrater", "雷納圖斯大人，我看這傳送門跟黑暗物質有點關聯。我正好做過這方面的研究，這部分交給我吧！", 1);
        root = AddConversationAndWaitingInstruction(root, "Renatus", "維拉特，那就麻煩你了。");

        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, "Duken", "好在目前暫時沒有黑衣人再衝進來。\n嘿，你不是那個新兵嗎？正好你也在這，不如我們來一場小小的測驗吧！別擔心，我們不會使出全力的。");
        root = AddConversationAndWaitingInstruction(root, "Inka", "等等杜肯那個老狐狸要是放了石牆術擋你的生物，你就盡量用直擊法術轟他吧。[ffef00]生物咒語面對會阻擋的石牆是非常劣勢的[ffffff]！", 1);
    }
}
