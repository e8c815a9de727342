/*
 * Scripts the second lesson, on creature cards, as steps appended in Start. It takes the player
 * from casting the creature in hand slot 2, to seeing it on the ground, cycling for mana, watching
 * its attack and life cost, and then its death and the graveyard pile. Waits on
 * BE_PreCreatureAttack, BE_PostCreatureAttack and BE_PreChangePlace tie later highlights to
 * moments in combat, so the step order follows the order in which the battle raises those events.
 */
using UnityEngine;

public class Tutorial_1 : Tutorial_Base
{
    // Use this for initialization
    void Start()
    {
        // Reusable selections for the one step that takes Selection objects instead of separate
        // place and index arguments: hand slot 2, and an empty selection of BP_UNKNOWN with -1.
        Selection E_Hand_2 = new Selection() { m_place = BattlePlace.BP_Hand, m_cardIndex = 2 };
        Selection E_NULL = new Selection() { m_place = BattlePlace.BP_UNKNOWN, m_cardIndex = -1 };

        AddWaitForSecondsInstruction(2.0f);
        AddConversationInstruction("Duken", "很高興你通過了第一階段的測試，進入了第二階段的課程，我是這次課程的訓練師杜肯。在這個課程中，我會指導你如何召喚[ffef00]生物[ffffff]來進行戰鬥。");
        AddWaitingInstruction();
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 2, null, 2, "請你點擊放大這張咒語卡。", MaskTool.TextPosition.Up);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 2, null, 2, "這是一張[ffef00]生物[ffffff]卡，\n可以看得出來，\n它的外框與\n上一個課程使用到\n的[ffef00]法術[ffffff]卡不一樣。", MaskTool.TextPosition.Right);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 2, "Anchor/CardFront/Gem", 2, "此外，\n[ffef00]生物[ffffff]卡的中間會標有這樣的記號，\n方便辨識。", MaskTool.TextPosition.Right);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 2, "Anchor/CardFront/AttackText", 2, "[ffef00]生物[ffffff]卡與[ffef00]法術[ffffff]卡同樣具有攻擊力，\n不同的是，\n生物卡在[ffef00]施法[ffffff]後會進入[ffef00]戰場[ffef00]。", MaskTool.TextPosition.Right);
        // This overload takes E_Hand_2 and E_NULL with the mana bar path, so the creature card and
        // the mana bar figure in one step. Unlike the other hole calls, it also takes a boolean,
        // here false.
        AddHoleInstruction(E_Hand_2, null, E_NULL, "Mana/ProgressBar_Mana", 2, false, "你的法力正好足夠，\n點擊這張卡，\n施放看看吧！", MaskTool.TextPosition.Right);
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, true);
        AddGiveBackInstruction();
        // Once cast, the creature is pointed to at BP_Ground index 0, since it is the only card
        // summoned so far.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Ground, 0, null, 2, "你看！\n你剛剛施放的[ffef00]生物[ffffff]來到了這裡！", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Ground, -1, null, 2, "我們將這個區域稱作[ffef00]戰場[ffffff]。\n除了[ffef00]法術[ffffff]卡以外，所有咒語卡都要進入[ffef00]戰場[ffffff]後才會發揮效果。", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Mana/ProgressBar_Mana", 2, "你的法力剛好也用完了，\n試著用上一個課程的內容，\n[ffef00]循環[ffffff]其他咒語卡來取得法力吧。", MaskTool.TextPosition.UpRight);
        // No card is highlighted for this cycle. The message leaves the choice of card to the
        // player, and the next step is gated on BE_EndProcess alone.
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, false);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, null, 2, "你順利取得法力了，\n不過行動力也用完啦。\n輪到我的回合了！", MaskTool.TextPosition.UpRight);
        AddGiveBackInstruction();
        // The filtered wait on BE_PreCreatureAttack puts the explanation before the creature
        // attacks. The later BE_PostCreatureAttack wait then shows the life drop afterwards.
        AddWaitForEventInstruction(BattleEventType.BE_PreCreatureAttack, 0, 0, BattlePlace.BP_UNKNOWN, -1, true);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Ground, -1, null, 2, "又輪到你的回合了！\n這次，你的場上有剛剛召喚的生物。\n生物每回合會盡責的朝你的對手攻擊\n，看著它攻擊吧！", MaskTool.TextPosition.Up);
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_PostCreatureAttack, true);
        // Repeats the tap, transition wait and waiting-hole pattern used for hand cards, this time
        // on the ground card, so that its LifeText can be shown enlarged.
        AddHoleInstruction(0, 0, BattlePlace.BP_Ground, 0, null, 2, "咦，攻擊完之後。似乎有個數字改變了！\n讓我們先點擊放大看看吧。", MaskTool.TextPosition.Up);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Ground, 0, "Anchor/CardFront/LifeText", 2, "這是生物的[ffef00]生命值[ffffff]，\n當生物[ffef00]生命值[ffffff]歸0的時候死亡。", MaskTool.TextPosition.Down);
        // Per the message, each attack costs the creature a flat 50 life. A creature with 150 life
        // would reach 0 on its third attack.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Ground, 0, "Anchor/CardFront/LifeText", 2, "生物們其實是用自己的生命來捍衛主人的喔！\n他們攻擊時，自己也會損失固定50點生命。\n所以請好好愛護它們...", MaskTool.TextPosition.Down);
        AddHoleInstruction(0, 0, BattlePlace.BP_Ground, 0, null, 2, "請再次點擊，\n將卡片放回戰場上。", MaskTool.TextPosition.Right);
        AddConversationInstruction("Duken", "這回合接下來，就讓你自己試著召喚更多生物，對敵人進行攻擊吧。");
        AddWaitingInstruction();
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_OnBeginTurn, 0, 0, BattlePlace.BP_UNKNOWN, -1, false);
        AddGiveBackInstruction();
        // BE_PreChangePlace marks the creature leaving the ground. The highlight still uses ground
        // index 0 while the message says it goes to the graveyard.
        AddWaitForEventInstruction(BattleEventType.BE_PreChangePlace, true);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Ground, 0, null, 2, "你所召喚生物為了保護你，奮戰到生命結束了。\n死亡的生物，將會進入[ffef00]墳場[ffffff]之中。", MaskTool.TextPosition.UpRight);
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_PostCreatureAttack, true);
        AddGiveBackInstruction();
        // Targets the pile icon by scene path only. The 2-second wait after it covers the pile
        // view opening before slot 5 inside it is highlighted.
        AddHoleInstruction("CasterInfo/Icon_Player/Icon_Pile", 2, "你的生物剛陣亡了。\n點擊[ffef00]墳場[ffffff]圖示，查看目前[ffef00]墳場[ffffff]中的咒語卡吧。", MaskTool.TextPosition.UpRight);
        AddWaitForSecondsInstruction(2.0f);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Pile, 5, null, 2, "你看，它正靜靜地躺在這呢。\n不過，也別過度哀傷了，這個世界中的生命是不斷循環再生的。", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Pile, 5, null, 2, "很多情況下，死亡的生物都有機會再次出現喔。\n這些方法就等待你以後自行發現了！", MaskTool.TextPosition.Up);
        // Index -1 on BP_Pile covers the whole pile, where the earlier cycled cards also appear.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Pile, -1, null, 2, "不過，我想你也發現了，\n之前[ffef00]循環[ffffff]來回復法力的生物們，\n也出現在[ffef00]墳場[ffffff]之中。", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Pile, -1, null, 2, "沒錯，[ffef00]循環[ffffff]過後的卡也是會直接進入[ffef00]墳場[ffffff]的。\n請記得在未來的戰鬥中，善用這點。", MaskTool.TextPosition.Up);
        AddConversationInstruction("Duken", "這次課程就到這裡了，再幫你回顧一下這次課程的重點內容吧:");
        AddWaitingInstruction();
        AddConversationInstruction("Duken", "1.[ffef00]法術[ffffff]以外的咒語施法後會進入[ffef00]戰場[ffffff]上。\n2.[ffef00]生物[ffffff]攻擊時會固定損失50點生命，至死方休。\n3.死亡的[ffef00]生物[ffffff]會從戰場進入[ffef00]墳場[ffffff]之中。\n4.[ffef00]循環[ffffff]過後的咒語也會進入[ffef00]墳場[ffffff]之中。");
        AddWaitingInstruction();
        AddConversationInstruction("Duken", "接下來，試著使用生物來擊敗我吧！");
        AddWaitingInstruction();
    }
}
