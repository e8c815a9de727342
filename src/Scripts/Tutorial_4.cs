/*
 * Scripts the lesson on trap and ritual spells as steps registered in Start through Tutorial_Base.
 * It zooms the trap card at hand index 3 and walks through its frame, gem, trigger condition and
 * effect. It then has the player cycle a card to reach 200 mana, cast the trap, and watch it work
 * during the guide's turn. Next it zooms the ritual card at index 4 and explains its progress
 * values and condition before the closing recap. Steps point at hand slots by index, so the
 * dialogue only matches if those slots hold the cards it describes.
 */
using UnityEngine;

public class Tutorial_4 : Tutorial_Base
{
	// Use this for initialization
	void Start ()
	{
		AddWaitForSecondsInstruction( 2 );
		
		AddConversationInstruction( "Duken", "恭喜你又通過了上一階段的課程了，看來你這個新進的真是不簡單。那麼我們趕緊再進行接下來的課程吧。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "這次我要教你兩種不同類型的咒語 - [ffef00]陷阱[ffffff]與[ffef00]儀式[ffffff]。\n這兩種咒語類型都相當特別，使用上也比較複雜。" );
		AddWaitingInstruction();
		AddHoleWaitingInstruction( 
			0, 0, 
			BattlePlace.BP_Hand, -1, null, 2,
			"你目前手牌區中正好有[ffef00]陷阱[ffffff]卡。",
			MaskTool.TextPosition.Up );
		AddHoleInstruction(
			0, 0, 
			BattlePlace.BP_Hand, 3, null, 2,
			"點擊放大來看看這張卡的特別之處吧。",
			MaskTool.TextPosition.Left );
		// This is the same zoom delay as the other tap-to-enlarge steps, letting the card finish
		// enlarging before the frame is highlighted.
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 3, null, 2,
			"這是[ffef00]陷阱[ffffff]咒語卡\n專屬的外框。",
			MaskTool.TextPosition.Right );
		// Card parts are addressed by paths under Anchor/CardFront; this lesson uses Gem,
		// Condition, Description, LifeText and AttackText.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 3,
			"Anchor/CardFront/Gem", 2,
			"中間這個是[ffef00]陷阱[ffffff]的專屬符號。\n另外，因為這張卡是[water]水屬性的，\n所以符號下面的底圖是藍色的。",
			MaskTool.TextPosition.Down );
		// Two consecutive steps on the same Condition path give two dialogue pages over one
		// unchanged highlight.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 3,
			"Anchor/CardFront/Condition", 2,
			"不過最特別的是，\n下面咒語描述的部分，\n多了一個不一樣的欄位。",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 3,
			"Anchor/CardFront/Condition", 2,
			"這個區域稱為[ffef00]陷阱[ffffff]的[ffef00]觸發條件[ffffff]。",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 3,
			"Anchor/CardFront/Description", 2,
			"[trigger]這個圖示後方的說明，\n代表條件達成之後，會發生的作用。",
			MaskTool.TextPosition.Up );
		AddConversationInstruction( "Duken", "特別說明一下，[ff1010]你的對手只能看到你的陷阱的屬性，而無法知道這張陷阱卡究竟是哪張！[ffffff]。相反地，你也無法得知對手使用的[ffef00]陷阱[ffffff]是什麼。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "[ffef00]陷阱[ffffff]常被[ffef00]施法者[ffffff]們用來牽制敵手，使敵人處於未知的危險之中，因而不敢貿然行動。" );
		AddWaitingInstruction();
		// This is the fixed blank-area rectangle tapped to close the zoomed card, with text on its
		// left.
		AddHoleInstruction(
			new Vector3( 418, 0, 0 ), 300, 480,
			"請點擊右邊空白處，\n把這張[ffef00]陷阱[ffffff]放回手牌區\n我們先來把法力存到200。",
			MaskTool.TextPosition.Left );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		// Index -1 highlights the whole hand so the player may pick any card to cycle; the wait
		// below holds the script until that action's processing ends.
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, -1, null, 2,
			"你自己選一張來[ffef00]循環[ffffff]吧",
			MaskTool.TextPosition.Up );
		AddWaitForEventInstruction(  BattleEventType.BE_EndProcess );
		AddGiveBackInstruction();
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 3, null, 2,
			"好了，來使用剛剛這張[ffef00]陷阱[ffffff]試試看。",
			MaskTool.TextPosition.Left );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 3, null, 2,
			"再次點擊施放",
			MaskTool.TextPosition.Right );
		AddWaitForEventInstruction(  BattleEventType.BE_EndProcess, true );
		// After the cast, the trap is looked for on the ground: first the whole area with -1, then
		// slot 0 for its life value.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Ground, -1, null, 2,
			"就如同[ffef00]生物[ffffff]與[ffef00]結界[ffffff]一樣，\n[ffef00]陷阱[ffffff]施放過後會進入[ffef00]戰場[ffffff]。",
			MaskTool.TextPosition.Up );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Ground, 0,
			"Anchor/CardFront/LifeText", 2,
			"且同樣擁有生命值，\n一樣地，若受到太多傷害，\n[ffef00]陷阱[ffffff]會被摧毀而進入[ffef00]墳場[ffffff]之中。",
			MaskTool.TextPosition.Up );
		// The next waits follow the guide's turn: a creature attack, then a cast that the dialogue
		// says the trap countered, then another creature attack. Give-back steps surround each
		// dialogue line.
		AddGiveBackInstruction();
		AddWaitForEventInstruction( BattleEventType.BE_PostCreatureAttack, true );
		AddConversationInstruction( "Duken", "接下來輪到我了，雖然我知道你的[ffef00]場上[ffffff]有什麼[ffef00]陷阱[ffffff]，不過，既然這是教學，我就讓你看看這陷阱的效果吧！" );
		AddWaitingInstruction();
		AddGiveBackInstruction();
		AddWaitForEventInstruction( BattleEventType.BE_PostCast, true );
		AddConversationInstruction( "Duken", "我剛剛施放的法術果然被反制了。" );
		AddWaitingInstruction();
		AddGiveBackInstruction();
		AddWaitForEventInstruction( BattleEventType.BE_PostCreatureAttack, true );
		AddGiveBackInstruction();
		AddConversationInstruction( "Duken", "好了，接下來來介紹[ffef00]儀式[ffffff]吧。" );
		AddWaitingInstruction();
		// Index 4 is the slot the text calls the card just drawn during the waits above.
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"你剛剛正好抽到了一張[ffef00]儀式[ffffff]的咒語卡，\n點擊放大看看。",
			MaskTool.TextPosition.Left );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"這是[ffef00]儀式[ffffff]咒語卡\n專屬的外框。",
			MaskTool.TextPosition.Right );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/Gem", 2,
			"中間這個是[ffef00]儀式[ffffff]的專屬符號。\n另外，因為這張卡是[dark]暗屬性的，\n所以符號下面的底圖是暗紫色的。",
			MaskTool.TextPosition.Down );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"跟[ffef00]陷阱[ffffff]有點像的是，\n[ffef00]儀式[ffffff]的功能描述區\n同樣分成兩個區塊。",
			MaskTool.TextPosition.Right );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/Description", 2,
			"上方與[ffef00]陷阱[ffffff]觸發效果類似，\n[trigger]圖示後方，描述了[ffef00]儀式[ffffff]完成後的效果",
			MaskTool.TextPosition.Up );
		// On a ritual card the AttackText part shows the progress pair instead of attack, current
		// value above and required value below, as the next step explains.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/AttackText", 2,
			"[ffef00]儀式[ffffff]沒有攻擊力，\n取而代之的是所謂的[ffef00]儀式進度[ffffff]",
			MaskTool.TextPosition.Right );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/AttackText", 2,
			"上方的數字代表的是[ffef00]當前進度[ffffff]，\n而下方的數字代表的是[ffef00]需求進度[ffffff]",
			MaskTool.TextPosition.Right );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/Condition", 2,
			"你必須藉由達成指定的條件來推進[ffef00]儀式進度[ffffff]",
			MaskTool.TextPosition.Up );
		// Condition is highlighted twice again, first for how progress is gained and then for the
		// trigger when it reaches the requirement.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/Condition", 2,
			"當[ffef00]進度[ffffff]達到需求時，\n[ffef00]儀式[ffffff]功能就會觸發。",
			MaskTool.TextPosition.Up );
		// The same blank-area rectangle closes the zoomed ritual card before the recap.
		AddHoleInstruction(
			new Vector3( 418, 0, 0 ), 300, 480,
			"好了，先把這張牌放回手牌區吧",
			MaskTool.TextPosition.Left );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddConversationInstruction( "Duken", "[ffef00]陷阱[ffffff]跟[ffef00]儀式[ffffff]屬於較為進階的咒語技巧，所以一些使用上的細節就請你日後好好體會囉。\n那我們這門課程就到這裡告一段落了，再來重點回顧一下吧。" );
		AddWaitingInstruction();
		// The recap lists three points, matching the trap and ritual steps above; keep them in
		// step if the lesson changes.
		AddConversationInstruction( "Duken", "1.[ffef00]陷阱[ffffff]需完成指定條件才會發揮功能。\n2.敵方無法知道你所[ffef00]施放[ffffff]的[ffef00]陷阱[ffffff]的內容\n3.[ffef00]儀式[ffffff]需要累積[ffef00]進度[ffffff]才會發揮功能。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "接下來，就請你善用使用這些[ffef00]陷阱[ffffff]以及[ffef00]儀式[ffffff]來跟我對戰吧！" );
		AddWaitingInstruction();
	}
}
