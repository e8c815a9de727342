/*
 * Scripts the third lesson, on card abilities, barrier cards and the deck count, as steps appended
 * in Start. The player first cycles hand slot 2 to raise mana to what the card in slot 3 costs,
 * then casts it, and the opponent's turn shows that card's effect halving damage. Later steps
 * point at a newly drawn card in slot 4 and open its details through scene paths under Input
 * Manager. The script ends on a wait for the opponent's death event.
 */
using UnityEngine;

public class Tutorial_2 : Tutorial_Base
{
    // Use this for initialization
    void Start()
    {
        AddWaitForSecondsInstruction(2.0f);
        AddConversationInstruction("Duken", "恭喜你又通過了第二階段的測試。接下來，我們要教你更多特殊的咒語能力。");
        AddWaitingInstruction();
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 2, "Anchor/CardFront/Description", 2, "大多數的咒語卡下方都有說明文字，\n告訴你這個咒語所擁有的特殊能力，也就是[ffef00]異能[ffffff]", MaskTool.TextPosition.Down);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 2, null, 2, "點擊這張卡片放大來觀看吧。", MaskTool.TextPosition.Down);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 2, "Anchor/CardFront/Description", 2, "一般的[ffef00]異能[ffffff]會直接將功能寫出來，\n你可以直接從字面上瞭解這個能力。", MaskTool.TextPosition.Up);
        // Per the messages, the player holds 200 mana and needs 300. Cycling one card adds 100
        // (200 + 100 = 300), which is why slot 2 is cycled next.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 2, "Anchor/CardFront/CostText", 2, "哎呀，不過你現在只有200點法力，\n先試著存法力到300吧。", MaskTool.TextPosition.Down);
        // The card pointed to at slot 4 is the one the later prompts reach at slot 3. That fits a
        // hand that closes the gap left by cycling slot 2.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 4, null, 2, "要儲存法力到需求的數量，\n你必須先準備其他法力消耗差不多的咒語卡。\n正好，你手上還有另一張「石膚術」，\n等等我們來施放這張。", MaskTool.TextPosition.Left);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 2, null, 2, "點擊這張卡片，\n先[ffef00]循環[ffffff]它換取法力。", MaskTool.TextPosition.Right);
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, true);
        AddGiveBackInstruction();
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 3, null, 2, "現在，\n你的法力足夠了。", MaskTool.TextPosition.Right);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 3, null, 2, "請你使用剛剛的\n這張卡試試看。", MaskTool.TextPosition.Right);
        // Waits on BE_PostEndTurn rather than a card event, since casting uses up the player's
        // action and the turn ends, as the next message says.
        AddWaitForEventInstruction(BattleEventType.BE_PostEndTurn, true);
        AddConversationInstruction("Duken", "你的行動力用完囉，輪到我的回合了。正好可以來看看「石膚術」的效果。");
        AddWaitingInstruction();
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_PostLifeChange, true);
        // A worked number from the message: the 120 damage, halved by the cast card's effect,
        // lands as 60.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Life/ProgressBar_Life", 2, "你看，我的「地脈衝擊」原本應該對你造成120傷害的，\n因為「石膚術」的效果，讓傷害降低了一半呢！", MaskTool.TextPosition.UpRight);
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_PostCreatureAttack, true);
        AddGiveBackInstruction();
        AddConversationInstruction("Duken", "又輪到你的回合了。");
        AddWaitingInstruction();
        // BP_UNKNOWN, -1 and a null path give this hole no battle card and no HUD element. The
        // message asks for a tap on the player's portrait.
        AddHoleInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, null, 2, "如果你想查看你的「石膚術」還剩下多久，\n可以直接點擊你的頭像查看各種增益狀態的資訊。", MaskTool.TextPosition.Right);
        AddWaitForSecondsInstruction(0.5f);
        // Positioned by Vector3.zero with 3000 by 3000 instead of by place or path. The message
        // asks for a tap on empty space to close the portrait panel.
        AddHoleInstruction(Vector3.zero, 3000, 3000, "點擊空位回到戰鬥中。", MaskTool.TextPosition.Up);
        AddWaitForSecondsInstruction(2.0f);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 4, null, 2, "有注意到嗎？\n你剛剛從[ffef00]咒語庫[ffffff]中，\n抽出了一張不一樣類型的咒語卡呢！\n點擊放大看看吧。", MaskTool.TextPosition.Left);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 4, null, 2, "這種是[ffef00]結界[ffffff]卡，\n同樣地，\n有著不一樣的外框。", MaskTool.TextPosition.Right);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 4, "Anchor/CardFront/Gem", 2, "中間也有\n[ffef00]結界[ffffff]專屬的符號。", MaskTool.TextPosition.Right);
        AddConversationInstruction("Duken", "[ffef00]結界[ffffff]卡跟[ffef00]生物[ffffff]卡類似，可是不會攻擊。\n每個結界都有自己特有的能力，隨著你不斷地練習，你以後會學會更多不一樣的結界咒語的！");
        AddWaitingInstruction();
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 4, "Anchor/CardFront/Description", 2, "這張卡片的功能是「阻擋」。\n不懂沒有關係，咒語卡上面都有附上詳細說明。", MaskTool.TextPosition.Up);
        // Scene paths under Input Manager reach the detail button and then, after 2.5 seconds, the
        // explanation frame the message refers to.
        AddHoleInstruction("Input Manager/Mask/Button", 2, "點擊這裡查看詳細說明", MaskTool.TextPosition.UpLeft);
        AddWaitForSecondsInstruction(2.5f);
        AddHoleWaitingInstruction("Input Manager/Frame/Explanation", 2, "沒錯，\n如果你把這張[ffef00]結界[ffffff]卡放入戰場上，\n那麼我的[ffef00]生物[ffffff]就打不到你了，\n而是會攻擊這個石牆。", MaskTool.TextPosition.Left);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 4, null, 2, "不過，\n這效果暫時用不到，\n把它[ffef00]循環[ffffff]掉吧。", MaskTool.TextPosition.Right);
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, true);
        AddGiveBackInstruction();
        AddConversationInstruction("Duken", "對了，我剛剛提到了[ffef00]咒語庫[ffffff]這東西。\n[ffef00]咒語庫[ffffff]就是存放你所有咒語卡的地方，戰鬥中所有的咒語卡都是從[ffef00]咒語庫中[ffffff]抽出來的。");
        AddWaitingInstruction();
        // The path Count picks the deck counter. The second step on it warns that an empty deck
        // loses the battle.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Count", 2, "這邊的數字就是顯示你的[ffef00]咒語庫[ffffff]中，\n還剩下多少咒語卡在裡面。", MaskTool.TextPosition.UpRight);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Count", 2, "但是，有一點要特別注意，\n[ff1010]一旦你的[ffef00]咒語庫[ff1010]中沒有卡片[ffffff]，你就戰敗了！", MaskTool.TextPosition.UpRight);
        AddConversationInstruction("Duken", "好了，這次的課程又告一段落了。再次幫你回顧一下重點吧:");
        AddWaitingInstruction();
        AddConversationInstruction("Duken", "1.[ffef00]結界[ffffff]與[ffef00]生物[ffffff]類似，但是不會攻擊，且具有專屬的[ffef00]異能[ffffff]。\n2.[ffef00]咒語庫[ffffff]中的咒語卡一旦被抽光，就立刻戰敗！");
        AddWaitingInstruction();
        AddConversationInstruction("Duken", "接下來，一樣試著打倒我吧！");
        AddWaitingInstruction();
        // Uses the same opponent-death filter as the first lesson's ending, 1, 0, BP_UNKNOWN, -1,
        // ahead of the closing dialogue.
        AddWaitForEventInstruction(BattleEventType.BE_PreDead, 1, 0, BattlePlace.BP_UNKNOWN, -1, false);
        AddConversationInstruction("Duken", "你是我遇過的新兵中，潛力數一數二的。加油！我相信你會闖出好名堂的。");
        AddWaitingInstruction();
        AddConversationInstruction("Duken", "那麼，我們的基礎新手教學課程就到這邊結束囉，你之後可以參加我們的進階課程。也記得別忘記去信箱領取你的獎勵喔。屆時再見啦，新兵！");
        AddWaitingInstruction();
        AddGiveBackInstruction();
    }
}
