/*
 * Runs one linear dialogue chain with a battle. In the middle it inserts a custom step that shakes
 * the camera, and hands that step's completion callback back through a stored delegate. OnShake
 * keeps the callback, starts a coroutine that waits and then asks MainGameRoot to shake, and
 * OnFinishShake fires the kept callback when the shake ends.
 */
using UnityEngine;
using System.Collections;

public class Dialog_11_05 : Dialog_Base {
	VoidDelegate m_delegate;

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		var portrait_spirit = GetPortrait(1);

		root = AddConversationAndWaitingInstruction(root, portrait_spirit, "看來，這段時間的歷練讓你成長了不少呢！來吧，讓我看看你目前的實力吧，儘管使盡你的全力！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);
		root = AddConversationAndWaitingInstruction(root, portrait_spirit, "你的進步速度真是超出我的預期。\n來吧，回到正題，我們趕快來進行關閉傳送門的儀式吧！維拉特，你那邊準備好了嗎？", 0);
		// Here a speaker name string is passed in place of a portrait object.
		root = AddConversationAndWaitingInstruction(root, "Verrater", "是的，我們開始吧！", 1);
		root = AddCustomInstruction(root, OnShake);
		root = AddConversationAndWaitingInstruction(root, "HighPriest", "休想關閉傳送門！！", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_spirit, "糟了，黑衣人們又進攻了。顯然他們這次派出的都是精銳的角色，大家準備好應戰！", 1);
		root = AddGiveBackInstruction(root);
	}
	void OnShake(VoidDelegate onFinish){
		m_delegate = onFinish;
		// The arguments are in the order delay, freq, amp, time, so this call waits 0.8 s and then
		// shakes with amplitude 150 and frequency 30 for 1.5 s.
		StartCoroutine(Shake(0.8f, 30.0f, 150.0f, 1.5f));
	}
	IEnumerator Shake(float delay, float freq, float amp, float time){
		yield return new WaitForSeconds(delay);
		MainGameRoot.ShakeCamera(amp, freq, time, OnFinishShake);
	}
	void OnFinishShake(){
		if(m_delegate != null){
			// The delegate is cleared after it is called, so a repeated finish notification does
			// nothing.
			m_delegate();
			m_delegate = null;
		}
	}

}
