/*
 * Builds a one-time guide made only of conversation: four lines of advice after a defeat, each
 * followed by a wait. OnCompleted marks its flag.
 */
using System;
using UnityEngine;

public class Director_Dead1 : Director_Base
{
    protected override void Start()
    {
        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("Arndris", "嘿，遇到打不贏的關卡了嗎？別灰心喔，有很多方式可以強化你的角色");
        AddWaitingInstruction();
        AddConversationInstruction("Arndris", "首先，請至角色頁面確認天賦點數是否點滿了呢？建議先把[ffef00]生命上限[ffffff]與[ffef00]行動回復力[ffffff]點高喔！");
        AddWaitingInstruction();
        AddConversationInstruction("Arndris", "另外，也別忘記攜帶[ffef00]足量的卡牌[ffffff]再進入戰鬥！\n別忘了，戰鬥中一旦咒語卡抽完，就立即戰敗了！");
        AddWaitingInstruction();
        AddConversationInstruction("Arndris", "加油喔！");
        AddWaitingInstruction();
        // Nothing is highlighted, so this sequence does not depend on which panel is open.
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Dead1);
    }
}
