/*
 * Chains a linear scene in which two custom instructions shake the camera between lines. Each
 * shake handler receives a VoidDelegate, stores it, and starts a coroutine that waits and then
 * calls MainGameRoot.ShakeCamera; OnFinishShake calls the stored delegate only once the shake
 * reports that it is done.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Dialog_03_03 : Dialog_Base
{
    // Use this for initialization
    void Start()
    {
        NTree root = GetRoot();
        NTree sub = null;

        root = AddConversationAndWaitingInstruction(root, "Renatus", "炎...殺...咒...  嘩！", 0);
        root = AddCustomInstruction(root, OnShake1);
        root = AddConversationAndWaitingInstruction(root, "BlackWoman02", "雷納圖斯，你再怎麼厲害也無法同時攻擊這麼多人吧，哇哈哈哈！", 0);
        root = AddConversationAndWaitingInstruction(root, "Renatus", "火...焰...風...暴... 嚇！", 0);
        root = AddCustomInstruction(root, OnShake2);

        root = AddConversationAndWaitingInstruction(root, "BlackMan03", "哇...... (斷氣)", 0);
        root = AddConversationAndWaitingInstruction(root, "BlackWoman01", "太...小看你啦......(倒地)", 0);
        root = AddConversationAndWaitingInstruction(root, "BlackWoman02", "沒用的，殺死了一個，我們還有千千萬萬個！！\n弟兄們，他快不行了，大家快上！", 0);
        root = AddConversationAndWaitingInstruction(root, "Renatus", "小兄弟，別顧著看，幫幫忙吧。最右邊那位看起來很弱，交給你了！", 0);

        root = AddConversationAndWaitingInstruction(root, Portrait, "沒問題...", 1);
    }

    /// <summary>
    /// Holds one pending callback; starting a second shake before OnFinishShake runs would replace
    /// the first.
    /// </summary>
    VoidDelegate m_delegate;
    

    void OnShake1(VoidDelegate onFinish)
    {
        m_delegate = onFinish;
        // Trace: after 0.5 s this calls ShakeCamera(60, 7, 0.5, OnFinishShake), because Shake
        // reorders its arguments so amp comes first.
        StartCoroutine(Shake(0.5f, 7f, 60, 0.5f));
    }

    void OnShake2(VoidDelegate onFinish)
    {
        m_delegate = onFinish;
        // Trace: after 0.8 s this calls ShakeCamera(120, 25, 1.5, OnFinishShake).
        StartCoroutine(Shake(0.8f, 25, 120, 1.5f));
    }

    IEnumerator Shake(float delay, float freq, float amp, float time)
    {
        yield return new WaitForSeconds(delay);
        MainGameRoot.ShakeCamera(amp, freq, time, OnFinishShake);
    }

    void OnFinishShake()
    {
        // Clearing the delegate after the call makes a repeated finish notification do nothing.
        if(m_delegate != null)
        {
            m_delegate();
            m_delegate = null;
        }
    }


}
