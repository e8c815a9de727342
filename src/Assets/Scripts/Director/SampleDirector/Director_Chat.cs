/*
 * Builds a one-time guide in which a character talks to the player, highlights the social menu and
 * then its chat entry, and closes with a last line of dialogue. OnCompleted records the player
 * flag.
 */
using System;
using UnityEngine;

public class Director_Chat : Director_Base
{
    protected override void Start()
    {
        /* 弓箭女 - 聊天室說明。 */
        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("Inka", "嘿，我是音卡。\n如果你閒著的話，可以去跟其他老兵們多多聊天增廣見聞喔！");
        AddWaitingInstruction();
        AddConversationInstruction("Inka", "什麼？你不知道營區裡面有個專門的聊天室啊？我帶你過去吧！");
        AddWaitingInstruction();

        // MainOptions/Option05
        AddHoleInstruction("MainOptions/Option05", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(0.6f);

        // 點選進入「聊天室」MainPanel/V_Social/Options/Scroll/Chat
        AddHoleInstruction("MainPanel/V_Social/Options/Scroll/Chat", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f);

        AddConversationInstruction("Inka", "就是這裡啦！跟大家打聲招呼吧。有什麼問題可以盡量發問喔，相信很多人願意回答你的。");
        AddWaitingInstruction();
        // Called only after every step above has been added, so the base start logic sees the
        // whole sequence.
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Chat);
    }
}
