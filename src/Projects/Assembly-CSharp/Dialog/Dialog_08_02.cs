/*
 * Builds a two-option dialog in Start and supplies the camera-shake step it uses. Both option
 * chains show the theft lines, run OnShake through AddCustomInstruction, then fight, wait for the
 * battle's end and close with a give-back step. OnShake keeps the step's completion callback,
 * Shake waits and then starts the camera shake, and OnFinishShake calls the kept callback when the
 * shake reports it is done.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Dialog_08_02 : Dialog_Base {

    /// <summary>
    /// Holds the completion callback of the pending shake. Only one is held, so calling OnShake
    /// again before the shake ends replaces it.
    /// </summary>
    private VoidDelegate m_delegate;

	// Use this for initialization
	void Start () {
        NTree root = GetRoot ();
        NTree normalNode = null;
        String p01 = GetPortrait (0);
        String p02 = GetPortrait (1);
        String p03 = GetPortrait (2);

        root = AddConversationInstruction(root, "SoldierF02", "我們正經過齊武國的漢林港，再過去一些就到沙特寧了，順道在這裡做個補給吧。");

        normalNode = AddConversationWithOptionsInstruction(root, p01,
            "好啊", "太好了！坐到暈船了，終於可以下船休息一下。");

        root = AddConversationAndWaitingInstruction(normalNode, p02, "伊那之精是我的啦，哈哈哈，你們這群蠢貨。");
        root = AddConversationAndWaitingInstruction(root, p01, "(你摸一摸身上，發現伊那之精在神不知鬼不覺中被偷走了)\n他偷走了伊那之精，快追上去！", 1);
        root = AddConversationInstruction(root, p02, "(對方逃到一半，突然轉身對大夥冷笑)\n你們中了我的陷阱啦！哈哈哈，看我的爆炸陷阱。");
        // OnShake is passed as a method group and receives the completion callback for this step.
        root = AddCustomInstruction(root, OnShake);
        root = AddConversationAndWaitingInstruction(root, p01, "糟了！大家小心。", 1);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, p02, "伊那之精還你，行行好，我家還有妻小等著我養，放了我吧...");
        root = AddConversationAndWaitingInstruction(root, p01, "以後別亂偷東西，快走吧！", 1);
        root = AddGiveBackInstruction(root);

        root = AddConversationAndWaitingInstruction(normalNode, p02, "伊那之精是我的啦，哈哈哈，你們這群蠢貨。");
        root = AddConversationAndWaitingInstruction(root, p01, "(你摸一摸身上，發現伊那之精在神不知鬼不覺中被偷走了)\n他偷走了伊那之精，快追上去！", 1);
        root = AddConversationInstruction(root, p02, "(對方逃到一半，突然轉身對大夥冷笑)\n你們中了我的陷阱啦！哈哈哈，看我的爆炸陷阱。");
        root = AddCustomInstruction(root, OnShake);
        root = AddConversationAndWaitingInstruction(root, p01, "放了什麼陷阱還大聲講出來，這小偷腦袋壞了吧。", 1);
        root = AddBeginBattleInstruction(root);
        root = AddWaitForEndInstruction(root, false);
        root = AddConversationInstruction(root, null, string.Empty, 1);
        root = AddConversationAndWaitingInstruction(root, p02, "伊那之精還你，行行好，我家還有妻小等著我養，放了我吧...");
        root = AddConversationAndWaitingInstruction(root, p01, "(你補了一道電光術把他打死)", 1);
        root = AddConversationAndWaitingInstruction(root, p02, "呃啊......(倒地)");
        root = AddConversationAndWaitingInstruction(root, p03, "為什麼要打死他呢？", 1);
        root = AddConversationAndWaitingInstruction(root, p01, "你傻了嗎？他肯定是黑衣人的同夥啊，不然怎麼會知道這是伊那之精？", 1);
        root = AddConversationAndWaitingInstruction(root, p03, "太精闢了...", 1);
        root = AddGiveBackInstruction(root);

    }


    private void OnShake(VoidDelegate onFinish){
        m_delegate = onFinish;
        // Shake(0.8f, 25f, 120f, 1.5f) waits 0.8 seconds, then calls ShakeCamera(120, 25, 1.5,
        // OnFinishShake).
        StartCoroutine (Shake (0.8f, 25f, 120f, 1.5f));
    }

    IEnumerator Shake(float delay, float freq, float amp, float time){
        yield return new WaitForSeconds (delay);
        // ShakeCamera takes amp before freq, the reverse of this method's parameter order, so the
        // two must not be swapped when they are passed on.
        MainGameRoot.ShakeCamera (amp, freq, time, OnFinishShake);
    }

    private void OnFinishShake(){
        // The null check and the reset make the callback run at most once per OnShake; any later
        // finish report does nothing.
        if (m_delegate != null) {
            m_delegate();
            m_delegate = null;
        }
    }
}
