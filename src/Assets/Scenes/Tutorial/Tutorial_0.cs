/*
 * Scripts the first guided battle lesson by appending steps in Start: timed pauses, character
 * dialogue, highlighted targets with explanatory text, and waits for battle events. Each click
 * prompt in this file is followed by a timed wait or an event wait, which sits between the prompt
 * and the next message. The hand indices and HUD paths have to line up with the cards and bars the
 * battle shows, because every message describes a specific card or bar at that spot.
 */
using UnityEngine;

/// <summary>
/// Start is the only member. It calls the inherited Add* builders, so the whole lesson is defined
/// by the order of those calls.
/// </summary>
public class Tutorial_0 : Tutorial_Base
{
    // Use this for initialization
    void Start()
    {
        Selection E_Hand_2   = new Selection() { m_place = BattlePlace.BP_Hand, m_cardIndex = 2 };
        Selection E_NULL     = new Selection() { m_place = BattlePlace.BP_UNKNOWN, m_cardIndex = -1 };
        Selection E_Hand_1   = new Selection() { m_place = BattlePlace.BP_Hand, m_cardIndex = 1 };

        AddWaitForSecondsInstruction(2.0f);
        AddConversationInstruction("Mico", "哈囉，新兵，剛來聯合王國不久吧？我是訓練營的初級班導師米可，我們先來小小對戰一下吧，讓我看看你的資質如何。");
        AddWaitingInstruction();
        AddConversationInstruction("Mico", "還不太懂對戰方式嗎？沒關係的！我一步一步引導你來攻擊吧");
        AddWaitingInstruction();
        // BP_Hand with index -1 targets the hand zone as a whole rather than one card, which
        // matches the message introducing the hand area.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, -1, null, 2, "這是你的[ffef00]手牌區[ffffff]，裡面的五張卡片就是你可以用來[ffef00]使用[ffffff]的[ffef00]咒語卡[ffffff]。\n[ffef00]咒語卡[ffffff]可以用來[ffef00]施放[ffffff]各式各樣的技能喔！", MaskTool.TextPosition.Up);
        // Playing a card takes two taps. This prompt asks for the first tap on card 1, the timed
        // wait lets the zoom transition run, and then the same card is highlighted again for the
        // confirming tap.
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 1, null, 2, "來試著[ffef00]使用[ffffff]這張[ffef00]火箭術[ffffff]吧！\n先點擊這張卡片", MaskTool.TextPosition.Down);
        // Waits 0.05 s beyond InputManager.TransitionTime. If that were 0.3 s, the pause would be
        // 0.35 s, so the next highlight comes after the card has settled.
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 1, null, 2, "這時候會進入確認模式，再次點擊就可以使用這張卡片啦！", MaskTool.TextPosition.Right);
        // The confirming tap is not awaited directly. The script resumes on the post-life-change
        // event that the spell's damage raises.
        AddWaitForEventInstruction(BattleEventType.BE_PostLifeChange, true);
        AddConversationInstruction("Mico", "哎呀！你真的放出來攻擊我了，好痛，我剛還沒說完呢！");
        AddWaitingInstruction();
        AddGiveBackInstruction();
        // Between two give-back steps, the script waits for BE_EndProcess, so the highlight on
        // hand slot 3 follows the end of the first card's processing.
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, true);
        AddGiveBackInstruction();
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 3, null, 2, "正好你手上還有一張[ffef00]火箭術[ffffff]，再次點擊放大這張卡片吧！", MaskTool.TextPosition.Down);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        // A child path under the card, such as Anchor/CardFront/CostText, narrows the hole from
        // the whole card to one label on it.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 3, "Anchor/CardFront/CostText", 0, "每張卡片右上角這數字是這張卡片的[ffef00]法力消耗[ffffff]，你的法力要夠多才能[ffef00]施放[ffffff]這張卡片。", MaskTool.TextPosition.Down);
        // BP_UNKNOWN with -1 selects no battle card, so the path alone picks the HUD mana bar.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Mana/ProgressBar_Mana", 2, "這是你的[ffef00]法力值[ffffff]，[mana]這個圖案就是法力的代表圖案喔！\n你的法力正好還夠放這張火箭術呢！", MaskTool.TextPosition.UpRight);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 3, "Anchor/CardFront/AttackText", 0, "這是這張[ffef00]火箭術[ffffff]的攻擊力，進行攻擊後你的對手會直接損失這麼多的血量。", MaskTool.TextPosition.Right);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 3, null, 2, "好啦，趁著你法力還夠，[ffef00]施放[ffffff]這張卡片攻擊我試試看！", MaskTool.TextPosition.Right);
        AddWaitForEventInstruction(BattleEventType.BE_PostLifeChange, true);
        // The first argument is 1 here, where the player's bars use 0, and the message speaks of
        // the opponent losing 120 life. This step points at the other side's life bar.
        AddHoleWaitingInstruction(1, 0, BattlePlace.BP_UNKNOWN, -1, "Life/ProgressBar_Life", 2, "哎呀，你看我被扣了120點血量！[life]這個圖案會被用來代表血量，要記得喔！", MaskTool.TextPosition.DownLeft);
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, true);
        AddGiveBackInstruction();
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Action/ProgressBar_Action", 2, "法力值下方黃色的這條是你的行動力", MaskTool.TextPosition.UpRight);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Action/ProgressBar_Action", 2, "行動力關係到你一回合能使用的卡片張數，\n每次使用一張咒語卡就固定消耗[ffef00]100點[ffffff]。\n行動力一樣有個代表圖案[action]。", MaskTool.TextPosition.UpRight);
        // The dialogue's arithmetic: two cards at 100 action each used 200, which leaves 100,
        // enough for exactly one more card.
        AddConversationInstruction("Mico", "你剛剛已經出過兩張卡片囉，所以用掉了200行動力，現在剩下100點，代表你還可以出1張卡片，之後就輪到我的回合了！嘿嘿...");
        AddWaitingInstruction();
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Mana/ProgressBar_Mana", 2, "哎呀！你法力用完了。\n別擔心，你這時候一樣可以使用卡片，\n只是卡片會直接被捨棄換成法力給你。", MaskTool.TextPosition.UpRight);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 1, null, 2, "點擊這張火球術。", MaskTool.TextPosition.Down);
        AddWaitForSecondsInstruction(InputManager.TransitionTime + 0.05f);
        // Cycling costs 100 action and yields 100 mana, the same flat 100 per card that the
        // previous step states for casting.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 1, null, 2, "把卡片用來換取法力同樣會消耗行動力[action]100。並且換成法力[mana]100。", MaskTool.TextPosition.Right);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, 1, "Anchor/CardFront/ValueText", 0, "這邊也有提示換取的法力值喔，\n少數特殊卡片可能會有不同的數值，\n這邊就會用比較醒目的顏色代替。", MaskTool.TextPosition.Down);
        AddHoleInstruction(0, 0, BattlePlace.BP_Hand, 1, null, 2, "好啦，廢話不多說了，再次點擊使用這張卡片換取法力吧！", MaskTool.TextPosition.Right);
        // Only BE_EndProcess is awaited here because cycling deals no damage, unlike the earlier
        // casts that waited on BE_PostLifeChange.
        AddWaitForEventInstruction(BattleEventType.BE_EndProcess, true);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Action/ProgressBar_Action", 2, "現在你的行動力用完了，回合馬上就會自動結束了！", MaskTool.TextPosition.UpRight);
        AddGiveBackInstruction();
        // There are two BE_PostBeginTurn waits in a row: the first for the opponent's turn
        // starting, the second for the player's turn returning, matching the two messages.
        AddWaitForEventInstruction(BattleEventType.BE_PostBeginTurn, true);
        AddConversationInstruction("Mico", "輪到我的回合啦！");
        AddWaitingInstruction();
        AddGiveBackInstruction();
        AddWaitForEventInstruction(BattleEventType.BE_PostBeginTurn, true);
        AddConversationInstruction("Mico", "又輪到你囉。");
        AddWaitingInstruction();
        AddGiveBackInstruction();
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_UNKNOWN, -1, "Action/ProgressBar_Action", 2, "輪到你的時候就會回復一些行動力呢！\n行動回復力跟你角色能力有關喔，請記得以後一定要強化這方面的能力！", MaskTool.TextPosition.UpRight);
        AddConversationInstruction("Mico", "再來跟你講一個小技巧吧，再看看你的[ffef00]手牌區[ffffff]。");
        AddWaitingInstruction();
        // Bracketed hex tags mark highlighted words in the text, and tokens such as [cast] and
        // [cycle] stand in for the icons the messages describe.
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, -1, null, 2, "有些卡片旁邊會有[ffef00]黃色[ffffff]光暈，有些則是[7fffff]藍色[ffffff]光暈。", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, -1, null, 2, "[ffef00]黃色[ffffff]光暈的卡片代表你的法力足夠，使用這樣的卡片會消耗法力進行攻擊。\n這個動作我們稱做[ffef00]施放[ffffff]，有個代表圖案[cast]。", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, -1, null, 2, "[7fffff]藍色[ffffff]光暈的卡片代表你的法力不足，使用這樣的卡片就會把卡片捨棄換成法力。\n這個動作我們稱做[ffef00]循環[ffffff]，有個代表圖案[cycle]。", MaskTool.TextPosition.Up);
        AddHoleWaitingInstruction(0, 0, BattlePlace.BP_Hand, -1, null, 2, "所以使用卡片前記得先看清楚光暈的顏色喔！\n哈哈，我常常沒看清楚結果把原本想拿來攻擊的咒語卡換成法力了。", MaskTool.TextPosition.Up);
        AddConversationInstruction("Mico", "這場教學就上到這裡啦，接下來我們把這場戰鬥打完吧！");
        AddWaitingInstruction();
        // This overload adds filter values. With 1 in the first slot, as in the opponent's
        // life-bar step, it pairs with the closing message in which the opponent admits defeat.
        AddWaitForEventInstruction(BattleEventType.BE_PreDead, 1, 0, BattlePlace.BP_UNKNOWN, -1, false);
        AddConversationInstruction("Mico", "天啊，我竟然輸了！你學習的速度還真驚人。接下來繼續進入下一堂課程吧，杜肯那個老頭子會教你更多戰鬥技巧的。再會啦，新兵！");
        AddWaitingInstruction();
        AddGiveBackInstruction();
    }
}
