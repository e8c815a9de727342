/*
 * Scripts the closing lesson, a team battle, as steps registered in Start, with two camera-shake
 * steps inserted through AddCustomInstruction. Each shake step receives a completion callback,
 * stores it in m_delegate, and starts the Shake coroutine. Shake waits a delay and then asks
 * MainGameRoot.ShakeCamera to shake and call OnFinishShake, which fires the stored callback once.
 * Later steps point at participants by number pairs and wait for life-change and death events of
 * particular ones.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_5 : Tutorial_Base
{
	/// <summary>
	/// Holds the single pending completion callback; a second shake started before the first
	/// finishes replaces it.
	/// </summary>
	VoidDelegate m_delegate;

	// Use this for initialization
	void Start ()
	{
		AddWaitForSecondsInstruction( 2 );
		
		AddConversationInstruction( "Duken", "看來，你已經對整個戰鬥模式有了相當程度的認識了！我想，你可以從新手課程中畢業了，恭喜你！\n晚點記得到你的[ffef00]個人信箱[ffffff]中領取課程通過的獎勵喔。" );
		AddWaitingInstruction();
		
		AddCustomInstruction( OnShake1 );
		AddConversationInstruction( "Duken", "發生了什麼事情！？" );
		AddWaitingInstruction();
		AddCustomInstruction( OnShake2 );
		AddConversationInstruction( "Soldier01", "報告，有不明敵人入侵，前方陷入一片混亂。雷納圖斯指揮官派我來通知全體學員一起加入防禦堡壘的行列。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "哎呀，新兵，真不巧，剛好在這種時候遇到了這種事情。\n就當作是個緣份吧，我等等跟你一組共同奮戰吧，順便也帶你瞭解一些團體戰鬥的技巧。" );
		AddWaitingInstruction();
		
		AddConversationInstruction( "BlackMan05", "嘿嘿嘿，你們這些養尊處優的人們，通通受死吧！！" );
		AddWaitingInstruction();
		
		AddConversationInstruction( "Duken", "敵人來了，別擔心，我會在前線替你抵擋傷害，你就盡情的發揮所學，攻擊他們吧！" );
		AddWaitingInstruction();
		
		AddConversationInstruction( "Duken", "首先，先跟你提醒一下，戰鬥中時，參與戰鬥的每一個角色，都稱為[ffef00]施法者[ffffff]。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "我想你在練習中也有注意到過，[ffef00]施法者[ffffff]們參與戰鬥時，是需要極度地聚精會神的。因此，每個[ffef00]施法者[ffffff]所攻擊的對象，也就是所謂的「[ffef00]目標[ffffff]」，是無法變更的，直到這個[ffef00]目標[ffffff]死亡為止。" );
		AddWaitingInstruction();
		// The number pairs pick participants as the text names them: 0,0 is the player, 1,0 the
		// main enemy and target, 0,1 the guide who gets hurt, and 1,1 the black-clad enemy hiding
		// behind.
		AddHoleWaitingInstruction( 
			0, 0, 
			BattlePlace.BP_UNKNOWN, 2, null, 2,
			"正如之前的課程所提到過的，\n這是你的角色資訊，可點擊以觀看細節。",
			MaskTool.TextPosition.Right );
		AddHoleWaitingInstruction( 
			1, 0, 
			BattlePlace.BP_UNKNOWN, 2, null, 2,
			"而這是你的主要敵人資訊，這個敵人也就是你的[ffef00]目標[ffffff]。",
			MaskTool.TextPosition.Left );
		// The path overload highlights whole portrait columns, left for allies and right for the
		// other enemies.
		AddHoleWaitingInstruction( 
			"Background/Left", 2, 
			"畫面左方是你隊友的頭像。你與你的隊友們統稱為[ffef00]友方[ffffff]。",
			MaskTool.TextPosition.Right );
		AddHoleWaitingInstruction( 
			"Background/Right", 2, 
			"反之，畫面右方的頭像是你的其餘敵人，\n再加上你原本的[ffef00]目標[ffffff]，\n統稱為[ffef00]敵方[ffffff]。",
			MaskTool.TextPosition.Left );
		AddConversationInstruction( "Duken", "有些咒語的效果，可以發揮到你的其他隊友身上。在團體作戰的時候請務必好好利用" );
		AddWaitingInstruction();
		AddHoleInstruction(
			0, 0, 
			BattlePlace.BP_Hand, 2, null, 2,
			"哇，你竟然懂得使用「振奮結界」！\n快把他放入[ffef00]戰場[ffffff]發揮功效吧。",
			MaskTool.TextPosition.Up );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		AddHoleInstruction(
			0, 0, 
			BattlePlace.BP_Hand, 2, null, 2,
			"趁著你的法力充足，\n趕快施放吧。",
			MaskTool.TextPosition.Right );
		AddWaitForEventInstruction(  BattleEventType.BE_EndProcess, true );
		AddGiveBackInstruction();
		AddConversationInstruction( "Duken", "接下來，我們專心面對敵人吧。他們兩個敵人的目標都是我，所以你可以放心地攻擊。" );
		AddWaitingInstruction();
		// Waits for a life change on pair 0,1, the guide, before the text asks the player to heal.
		AddWaitForEventInstruction(  BattleEventType.BE_PostLifeChange, 0, 1, BattlePlace.BP_UNKNOWN, -1 );
		AddHoleWaitingInstruction(
			0, 1,
			BattlePlace.BP_UNKNOWN, -1, null, 2,
			"哎呀，我剛剛受傷了。你似乎懂得一點治療咒語呢！等等幫忙治療一下吧",
			MaskTool.TextPosition.Right );
		AddGiveBackInstruction();
		AddWaitForEventInstruction(  BattleEventType.BE_PostCreatureAttack, 0, 0, BattlePlace.BP_UNKNOWN,-1, true);
		AddGiveBackInstruction();
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"輪到你了，幫忙治療我吧。\n點擊這張咒語卡。",
			MaskTool.TextPosition.Left );
		AddWaitForSecondsInstruction( InputManager.TransitionTime + 0.05f );
		// A cycle value of 0 is shown here, in contrast to the earlier lesson's card, which had no
		// value at all.
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/ValueText", 2,
			"這張咒語卡的[ffef00]循環[ffffff]價值是0。",
			MaskTool.TextPosition.Down );
		AddHoleWaitingInstruction( 
			0, 0,
			BattlePlace.BP_Hand, 4,
			"Anchor/CardFront/Description", 2,
			"[cycle]的圖示表示[ffef00]循環[ffffff]時才會發動的特殊異能。",
			MaskTool.TextPosition.Up );
		AddHoleInstruction(
			0, 0,
			BattlePlace.BP_Hand, 4, null, 2,
			"使用它來治療我吧。",
			MaskTool.TextPosition.Right );
		AddWaitForEventInstruction(  BattleEventType.BE_EndProcess, true );
		AddGiveBackInstruction();
		AddHoleWaitingInstruction(
			0, 1,
			BattlePlace.BP_UNKNOWN, -1, null, 2,
			"太感謝你了！我的生命力回復了。",
			MaskTool.TextPosition.Right );
		AddConversationInstruction( "Duken", "你的實力比我想像中的強上許多呢！看來這場戰鬥不會太困難了，我們加緊腳步把敵人殲滅吧" );
		AddWaitingInstruction();
		// Waits for the first enemy, 1,0, to die before pointing at the next one, 1,1.
		AddWaitForEventInstruction(  BattleEventType.BE_PostDead, 1, 0, BattlePlace.BP_UNKNOWN,-1);
		AddHoleWaitingInstruction(
			1, 0,
			BattlePlace.BP_UNKNOWN, -1, null, 2,
			"太好了，解決一個敵人了。",
			MaskTool.TextPosition.Left );
		AddHoleWaitingInstruction(
			1, 1,
			BattlePlace.BP_UNKNOWN, -1, null, 2,
			"接下來，把這個剛剛一直躲藏在後方的黑衣人也一併解決掉吧！",
			MaskTool.TextPosition.Left );
		AddGiveBackInstruction();
		// This wait uses BE_PreDead for the last enemy, where the first kill used BE_PostDead; the
		// farewell lines follow it.
		AddWaitForEventInstruction(  BattleEventType.BE_PreDead, 1, 1, BattlePlace.BP_UNKNOWN,-1);
		AddConversationInstruction( "Duken", "打得太漂亮了！你絕對是我遇過的新兵中，潛力最強的一個。這邊的戰鬥先告一段落了，恭喜你從進階課程中畢業了。" );
		AddWaitingInstruction();
		AddConversationInstruction( "Duken", "那麼，我就先去協助其他人戰鬥了。有緣再見啦！我想下次在見到你的時候，你實力肯定已經更上一層樓了。" );
		AddWaitingInstruction();
		AddGiveBackInstruction();
	}
	
	/// <summary>
	/// The custom step keeps the callback and starts a light shake: 0.5 s delay, frequency 7,
	/// amplitude 60, lasting 0.5 s.
	/// </summary>
	void OnShake1( VoidDelegate onFinish )
	{
		m_delegate = onFinish;
		StartCoroutine( Shake( 0.5f, 7f, 60f, 0.5f ) );
	}
	
	/// <summary>
	/// A stronger second shake, paired with the soldier's alarm: 0.8 s delay, frequency 25,
	/// amplitude 120, lasting 1.5 s.
	/// </summary>
	void OnShake2( VoidDelegate onFinish )
	{
		m_delegate = onFinish;
		StartCoroutine( Shake( 0.8f, 25f, 120f, 1.5f ) );
	}
	
	/// <summary>
	/// Parameters arrive as delay, freq, amp, time, but ShakeCamera takes amp first, then freq and
	/// time; keep this reordering when changing either side.
	/// </summary>
	IEnumerator Shake( float delay, float freq, float amp, float time  )
	{
		yield return new WaitForSeconds( delay );
		MainGameRoot.ShakeCamera( amp, freq, time, OnFinishShake );
	}
	
	/// <summary>
	/// This is the callback handed to ShakeCamera. It runs the stored callback and clears the
	/// field, so a repeated finish does nothing and a finish with nothing stored is ignored.
	/// </summary>
	void OnFinishShake()
	{
		if( m_delegate != null )
		{
			m_delegate();
			m_delegate = null;
		}
	}
}
