/*
 * Builds a fixed dialog script when the object starts: a chain of conversation steps among three
 * portraits, a custom camera-shake step, a battle, a closing conversation and a final give-back
 * step. Each Add call takes the current tail node and returns the new tail, so steps run in the
 * order they are appended. The shake step passes its completion callback to OnShake, which stores
 * it until the camera shake ends and OnFinishShake runs it once.
 */
using UnityEngine;

public class Dialog_Christmas_03 : Dialog_Base
{
	/// <summary>
	/// Completion callback handed to the custom shake step; kept from OnShake until OnFinishShake,
	/// then cleared so it runs at most once.
	/// </summary>
	private VoidDelegate m_delegate;

	public Dialog_Christmas_03()
	{
	}

	private void Start()
	{
		// Each Add call returns the node it appended, so reassigning node keeps every later step
		// chained after the earlier ones.
		Dialog_Base.NTree node = this.GetRoot();
		string playerPortrait = this.GetPortrait(0);
		string santaPortrait = this.GetPortrait(1);
		string catPortrait = this.GetPortrait(2);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "年輕人，謝謝你陪我做這麼多事情。我要啟程回聖誕島啦，後會有期！咦，前面那是什麼？", 1);
		node = base.AddConversationAndWaitingInstruction(node, catPortrait, "黑幕...即將籠罩世界，加入黑暗，擁抱新世界吧...", 0);
		node = base.AddConversationAndWaitingInstruction(node, playerPortrait, "這貓怪怪的... 總覺得不太對勁...", 1);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "好可愛的貓，在聖誕島上沒有這種生物呢！我要把他帶回故鄉飼養。", 0);
		node = base.AddConversationAndWaitingInstruction(node, playerPortrait, "聖克勞斯，別過去！這隻貓跟其他暗影貓不太一樣！", 1);
		node = base.AddConversationAndWaitingInstruction(node, catPortrait, "來吧...聖克勞斯...讓貓奴的心態佔據你的心吧！這將使你變得更加強大，哈哈哈哈...", 0);
		node = base.AddConversationAndWaitingInstruction(node, playerPortrait, "他想靠著賣萌使你向黑暗屈服！聖克勞斯，你必須戰勝自己的心啊！", 1);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "我... 我沒辦法抗拒貓的誘惑... 不... 我不能向萌貓屈服......", 0);
		// The custom action is given a completion callback; OnShake stores it and the end of the
		// camera shake invokes it.
		node = base.AddCustomInstruction(node, new Dialog_Base.CustomAction(this.OnShake));
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "我... \n我是勞斯‧維達，黑暗的繼承人，我將永遠服從暗影貓的指示！", 0);
		node = base.AddConversationAndWaitingInstruction(node, catPortrait, "哈哈哈，沒有人可以抗拒黑暗的力量！勞斯‧維達，將你面前這個人殺了！", 1);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "是的，我的主人...", 0);
		node = base.AddConversationAndWaitingInstruction(node, playerPortrait, "........... 看來，只能試著把這聖誕老人打醒，才能淨化他的黑暗氣息了！不過，我得小心點，別把他給打死了...", 1);
		node = this.AddBeginBattleInstruction(node);
		node = this.AddWaitForEndInstruction(node, false);
		// A conversation step with no portrait and empty text, placed right after the battle ends
		// and before the next speaker.
		node = base.AddConversationInstruction(node, null, string.Empty, 0);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "呼，剛剛發生什麼事情？剛剛那隻可愛的小貓呢？", 1);
		node = base.AddConversationAndWaitingInstruction(node, catPortrait, "喵~~", 0);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "哎呀，在這啊... 把拔帶你回聖誕島住好不好啊？", 1);
		node = base.AddConversationAndWaitingInstruction(node, catPortrait, "喵~~", 0);
		node = base.AddConversationInstruction(node, null, string.Empty, 1);
		node = base.AddConversationAndWaitingInstruction(node, santaPortrait, "嘿，年輕人，雖然搞不太清楚剛剛發生什麼事情，不過謝謝你啦", 0);
		node = base.AddConversationAndWaitingInstruction(node, playerPortrait, "(看來，連暗影貓都一起被淨化了呢，不過，似乎並沒有改變他變成貓奴的命運...)", 1);
		node = this.AddGiveBackInstruction(node);
	}

	/// <summary>
	/// Waits delay seconds, then shakes the camera; ShakeCamera takes amplitude, frequency and time
	/// in that order, which differs from this method's parameter order.
	/// </summary>
	private System.Collections.IEnumerator Shake(float delay, float freq, float amp, float time)
	{
		yield return new WaitForSeconds(delay);
		MainGameRoot.ShakeCamera(amp, freq, time, new VoidDelegate(this.OnFinishShake));
	}

	private void OnFinishShake()
	{
		// The null check lets a shake with no pending callback finish quietly, and clearing
		// afterwards stops a repeated finish from running the callback again.
		if (this.m_delegate != null)
		{
			this.m_delegate();
			this.m_delegate = null;
		}
	}

	private void OnShake(VoidDelegate onFinish)
	{
		this.m_delegate = onFinish;
		// With these values the shake starts 0.8 seconds after the step, at frequency 25 and
		// amplitude 120, and lasts 1.5 seconds.
		base.StartCoroutine(this.Shake(0.8f, 25f, 120f, 1.5f));
	}
}
