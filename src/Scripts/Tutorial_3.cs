/*
 * Scripts a tutorial lesson as a fixed list of steps registered in Start: timed pauses, guide
 * dialogue lines each followed by a waiting step, and highlight steps that point at cards in hand,
 * the mana bar, the nether zone and parts of a card. The lesson covers the five elements, a spell
 * that cannot be cycled, what happens when it is used without enough mana, and banishing to the
 * nether. Every step is added through methods inherited from Tutorial_Base, so the call order here
 * is the order of the lesson, and moving a call moves that step.
 */
using UnityEngine;

public class Tutorial_3 : Tutorial_Base
{
	// Use this for initialization
	void Start ()
	{
		AddWaitForSecondsInstruction( 1f );
		
		// Bracketed hex codes such as [ffef00] switch the text colour and [ffffff] switches back
		// to white; tags such as [nature] sit where the dialogue shows an element's emblem.
		AddConversationInstruction( "Duken", "歡迎你來到第四階段的課程。從這裡開始屬於進階課程，能進行到這裡，想必你已經對戰鬥有初步的認知了。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "在接下來的這個這個課程中，我們會針對這世界的狀態做個簡單的介紹，好讓你對戰鬥有更進一步的認識。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "我們所處的世界稱為[ffef00]維芬[ffffff]大陸，\n這世界是由五種元素構成的:\n自然，圖騰為[nature]。\n火焰，圖騰為[fire]。\n大地，圖騰為[earth]。\n霜水，圖騰為[water]。\n暗影，圖騰為[dark]。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "因此，這世界上的任何一個咒語，都是借助這五種元素的力量來發揮的。\n接下來，來看看你手上的五張咒語卡吧！" );
		AddWaitingInstruction();
		// Index -1 with the hand place is used where the text speaks of the whole hand; the
		// following steps use indices 0 to 4, one per card, in the order the text names the
		// elements.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, -1, null, 2,
			"真巧！你手上的五張咒語卡，正好各對應到了其中一種屬性。",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 0, null, 2,
			"這是自然[nature]的咒語。",
			MaskTool.TextPosition.Up );
		// Passing a child path instead of null narrows the highlight to that part of the same
		// card, here the element title bar the text mentions.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 0,
			"Anchor/CardFront/ElementLayer", 2,
			"上方有自然屬性專屬的標題欄。",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 1, null, 2,
			"這是火焰[fire]的咒語，\n上方有火焰屬性專屬的標題欄",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 2, null, 2,
			"這是大地[earth]的咒語，\n上方有大地屬性專屬的標題欄",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 3, null, 2,
			"這是霜水[water]的咒語，\n上方有霜水屬性專屬的標題欄",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"這是暗影[dark]的咒語，\n上方有暗影屬性專屬的標題欄",
			MaskTool.TextPosition.Up );
		AddConversationInstruction( "Duken", "先讓你隨便試試這些咒語的功能吧，等等我們再繼續..." );
		AddWaitingInstruction();
		// The player plays freely until this event is raised; afterwards, hand index 4 is the slot
		// the text calls the card just drawn.
		AddWaitForEventInstruction( BattleEventType.BE_PostCreatureAttack, 0, 0 );
		AddGiveBackInstruction();
		AddConversationInstruction( "Duken", "好了，我們繼續講解吧..." );
		AddWaitingInstruction();
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"來看看你剛抽到的這張卡片，點擊放大吧。",
			MaskTool.TextPosition.Left );
		// Waits just past InputManager.TransitionTime so the next highlight starts after the card
		// has finished enlarging; the 0.05 s margin follows every tap-to-zoom step.
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/ValueText", 2,
			"你看，這張卡片並沒有標出他[ffef00]循環[ffffff]的價值！\n像這樣的咒語，代表它[ffef00]無法循環[ffffff]",
			MaskTool.TextPosition.Down );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/ValueText", 2,
			"你大概會想問，如果法力不足的情況下，\n硬是使用這樣的咒語，會發生什麼事情呢？\n你的法力正好不足，直接試試看吧。",
			MaskTool.TextPosition.Down );
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"點擊卡片使用！",
			MaskTool.TextPosition.Right );
		// The card is used while mana is short; the next step points at the mana bar, which the
		// text says gained nothing.
		AddWaitForEventInstruction(  BattleEventType.BE_EndProcess, true );
		AddGiveBackInstruction();
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_UNKNOWN, -1, "Mana/ProgressBar_Mana", 2,
			"啊！咒語卡仍然用出去了。\n可是，你一點法力也沒得到呢...",
			MaskTool.TextPosition.UpRight );
		// This overload takes only a path and a number, with no place or index, and targets the
		// nether icon in the caster info.
		AddHoleInstruction(
			"CasterInfo/Icon_Player/Icon_Nether", 2,
			"點擊這邊，切換到[ffef00]虛空[ffffff]區。",
			MaskTool.TextPosition.UpRight );
		AddWaitForSecondsInstruction( 2f );
		AddHoleWaitingInstruction(
			0, 0,
			BattlePlace.BP_Nether, -1, null, 2,
			"這宇宙中存在著許多未知的異空間。\n一旦你使用了一個咒語，\n但是既不能[ffef00]施放[ffffff]，也不能[ffef00]循環[ffffff]，\n那麼這個咒語將會被[ffef00]放逐[ffef00]到[ffef00]虛空[ffffff]，\n也就是其中一個異空間之中。",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction(
			0, 0,
			BattlePlace.BP_Nether, -1, null, 2,
			"異世界的力量不是我們所能掌握的，\n所以一但咒語進入了[ffef00]虛空[ffffff]之中，\n就沒有再次出現的機會了。",
			MaskTool.TextPosition.Up );
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"接下來，先點擊這張卡片放大，我再跟你說明。",
			MaskTool.TextPosition.Left );
			AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddHoleWaitingInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/Description", 2,
			"來看這個咒語的[ffef00]異能[ffffff]，\n少數強大的咒語具有[ffef00]放逐[ffffff]的能力，記得善用這點。",
			MaskTool.TextPosition.Up );
		// Highlights a fixed rectangle, given by a position and the numbers 300 and 480, as the
		// blank area the player taps to put the enlarged card back.
		AddHoleInstruction(
			new Vector3( 418, 0, 0 ), 300, 480,
			"點擊空白處，將這張咒語先放回[ffef00]手牌區[ffffff]吧。",
			MaskTool.TextPosition.Left );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddConversationInstruction( "Duken", "這次的課程就差不多到這裡了，同樣地，簡單回顧一下重點:" );
		AddWaitingInstruction();
		// The recap restates the points taught above, so it has to change along with those steps.
		AddConversationInstruction( "Duken", "1.咒語由五種元素構成，分別是自然[nature]、火焰[fire]、大地[earth]、霜水[water]、暗影[dark]。\n2.使用咒語，卻既無法施放、也無法循環時，咒語將被[ffef00]放逐[ffffff]至[ffef00]虛空[ffffff]。\n3.少數咒語具有[ffef00]放逐[ffffff]的能力" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "接下來，一樣試著打倒我吧！" );
		AddWaitingInstruction();
	}
}
