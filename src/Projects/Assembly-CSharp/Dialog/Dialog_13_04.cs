/*
 * Runs a long linear cutscene with one battle and four camera-shake steps placed between
 * conversation lines. Each custom shake step gives OnShake a completion callback. That callback is
 * held in m_delegate until the coroutine-started shake reports back through OnFinishShake. The
 * next shake step writes over the field, and there is only one field, so it relies on each shake
 * finishing before the next shake step starts.
 */
using UnityEngine;
using System.Collections;

public class Dialog_13_04 : Dialog_Base {
	/// <summary>
	/// Holds the completion callback of the shake step currently running. It is null between
	/// shakes.
	/// </summary>
	VoidDelegate m_delegate;

	// Use this for initialization
	void Start () {
		var root = GetRoot();

		var portrait_great_priest = GetPortrait(1);

		var portrait_enemy_4 = GetPortrait(2);
		var portrait_enemy_3 = GetPortrait(3);
		var portrait_enemy_0 = GetPortrait(0);

		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "渾沌...降臨吧...", 0);
		// The first of four shake steps. Each one is followed by a narration line voiced by the
		// inherited Portrait.
		root = AddCustomInstruction(root, OnShake);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(一股強烈的異界氣息壓得你喘不過氣來，從前方的黑色迷霧中，慢慢露出了一個人影，你深信這股可怕的氣息就是從他身上散發出來的)", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "凡人們是逃不過宿命的侵襲的...", 0);
		root = AddCustomInstruction(root, OnShake);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(身邊大部分的士兵們，面對這麼強的的存在，紛紛都開始亂了步調，再這樣下去，聯合王國一定會失守的)", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "沒有人可以阻止我們的！哇哈哈哈哈...", 0);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(明明知道這是個極為困難的敵人，但是看起來還是得硬著頭皮上了。你找了身旁幾個實力堅強的同夥一同衝了上去)", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_4, "喝啊！", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_3, "上！！", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_0, "嘩！", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "哈哈哈，螻蟻般的小鬼，不自量力！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);

		// After the battle, an empty line with no portrait is put in before the great priest's
		// next line.
		root = AddConversationInstruction(root, null, "", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "呃啊....沒想到你們...", 0);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(你們不敢相信竟然可以擊敗他，可是還來不及開心，更可怕的事情發生了)", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "渾沌使者，請賜予我無上的力量吧！", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_great_priest, "(念起咒語)Unicenje zivljenja kot nicvredna je vrhovni moc preporoda daj mi", 0);
		root = AddConversationAndWaitingInstruction(root, "BlackMan01", "(念起咒語)Jaz sem pripravljen zrtvovati svoje zivljenje za vas koncni moci", 0);
		root = AddConversationAndWaitingInstruction(root, "BlackWoman02", "(念起咒語)Jaz sem pripravljen zrtvovati svoje zivljenje za vas koncni moci", 0);
		root = AddConversationAndWaitingInstruction(root, "BlackWoman03", "(念起咒語)Jaz sem pripravljen zrtvovati svoje zivljenje za vas koncni moci", 0);
		root = AddConversationAndWaitingInstruction(root, "BlackMan04", "(念起咒語)Jaz sem pripravljen zrtvovati svoje zivljenje za vas koncni moci", 0);
		root = AddConversationAndWaitingInstruction(root, "BlackWoman05", "(念起咒語)Jaz sem pripravljen zrtvovati svoje zivljenje za vas koncni moci", 0);
		// This shake step comes after the five chant lines, which are voiced by speaker names and
		// not by portraits.
		root = AddCustomInstruction(root, OnShake);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(你看到了所有黑衣人放下了武器，雙手高舉著。不一會兒的功夫，一陣血雷劈在所有黑衣人身上，瞬間，所有黑衣人化為灰燼！)", 1);

		root = AddConversationAndWaitingInstruction(root, Portrait, "(在場所有士兵都被這幕嚇傻了，紛紛開始逃竄。而你也見到了大神官所在處出現了一個召喚儀式。", 1);
		root = AddConversationAndWaitingInstruction(root, Portrait, "快，破壞那個儀式！", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "這儀式帶來的氣息，我以前遇過，不妙...", 0);
		root = AddCustomInstruction(root, OnShake);
		root = AddConversationAndWaitingInstruction(root, Portrait, "(緊接著，儀式中出現了一道傳送門，一個巨大的惡魔從傳送門中緩緩出現)", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "糟了，是傳說中異界三魔將之一的阿芙蘿。我們幾個大祭司負責壓制住傳送門，士兵們，快趁他還沒完全現身之前將牠擊退！", 0);
		root = AddGiveBackInstruction(root);
	}
	void OnShake(VoidDelegate onFinish){
		m_delegate = onFinish;
		// The arguments go in the order delay, freq, amp, time: it waits 0.8 s, then shakes at
		// amplitude 150 and frequency 30 for 1.5 s.
		StartCoroutine(Shake(0.8f, 30.0f, 150.0f, 1.5f));
	}
	IEnumerator Shake(float delay, float freq, float amp, float time){
		yield return new WaitForSeconds(delay);
		// The amplitude is passed first here, so ShakeCamera gets 150, 30 and 1.5. OnFinishShake
		// is handed over as the done callback.
		MainGameRoot.ShakeCamera(amp, freq, time, OnFinishShake);
	}
	void OnFinishShake(){
		if(m_delegate != null){
			// The callback is invoked and then cleared, so a second finish notification after it
			// finds null and does nothing.
			m_delegate();
			m_delegate = null;
		}
	}
}
