/*
 * Builds a one-time guide made only of conversation: four lines of advice after a repeated defeat,
 * each followed by a wait. OnCompleted records its flag.
 */
using System;
using UnityEngine;

public class Director_Dead2 : Director_Base
{
    protected override void Start()
    {
        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("Arndris", "嘿，又遇到挫折了嗎？再接再厲吧！\n每個關卡都有標明適合的等級，如果等級太低，可以考慮先把等級練高！");
        AddWaitingInstruction();
        AddConversationInstruction("Arndris", "也別忘了穿上適合你的裝備，並且配合[ffef00]每日任務[ffffff]與[ffef00]活動妖精關卡[ffffff]，來強化你的裝備！\n別小看這些裝備的能力，穿滿以後可是很強大的！");
        AddWaitingInstruction();
        AddConversationInstruction("Arndris", "另外，[ffef00]活動妖精關卡[ffffff]與[ffef00]競技場[ffffff]都是很適合練等級的場所呢！獎勵也很豐盛，記得多打這些關卡磨練一下。");
        AddWaitingInstruction();
        AddConversationInstruction("Arndris", "加油喔！");
        AddWaitingInstruction();
        // With no highlights and no branches, the sequence is identical for every player and any
        // open panel.
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Dead2);
    }
}
