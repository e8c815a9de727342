/*
 * The opening tutorial. After a greeting, it leads the player through the Campaign menu into the
 * first chapter. It explains energy cost and the energy bar, then the opponent portrait and target
 * arrow, and finally has the player confirm to start a battle. The only value computed at build
 * time is which stage node to highlight, derived from the current character ID.
 */
using UnityEngine;

public class Director_Start : Director_Base
{
    protected override void Start()
    {
        // 先等一下CD
        AddWaitForSecondsInstruction(1f, true);

        // 安伯柔絲：「你好，歡迎來到聯合王國。現在沒時間介紹我自己了。新兵營區正遭受到攻擊。先去幫助大家擊退黑衣人入侵吧！」
        AddConversationInstruction("Renatus", "你好，歡迎來到聯合王國。\n現在沒時間介紹我自己了。新兵營區正遭受到攻擊。先去幫助大家擊退黑衣人入侵吧！");

        // 等待到使用者點下螢幕
        AddWaitingInstruction();
        
        // 提示章節按鈕
        AddHoleInstruction
        (
            "MainOptions/Option01"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Left
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示戰役按鈕
        AddHoleInstruction
        (
            "MainPanel/I_Level/Modes(Clone)/Campaign"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Right
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示第1個已解鎖的章節
        AddHoleInstruction
        (
            "MainPanel/I_Level/Campaign(Clone)/ScrollView/Table/ChapterNode(Clone)"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Down
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示體力標籤
        AddHoleInstruction
        (
            "MainPanel/I_Level/Chapter(Clone)/ScrollView/Table/StageNode(Clone)/"
            , "Energy"
            , "Cost"
            , 2
            , true
            , "進行戰役需要消耗能量。"
            , MaskToolMain.TextPosition.Down
        );

        // 提示體力數值
        AddHoleInstruction
        (
            "PlayerInfo/Energy/"
            , "ProgressBar/Foreground"
            , "Text"
            , 2
            , true
            , "你的剩餘能量顯示在這裡。\n別擔心，能量會隨著時間補充回來，\n而且每次升級後都會再次補滿。"
            , MaskToolMain.TextPosition.Down
        );

        // 提示第1個已解鎖的關卡
        AddHoleInstruction
        (
            "MainPanel/I_Level/Chapter(Clone)/ScrollView/Table"
            , GetSuitableStageIndex()
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Down
        );

        // 等一下CD
        AddWaitForSecondsInstruction(1.5f, true);

        // 提示對手頭像
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/T2S0"
            , 2
            , true
            , "這是你對手的頭像。"
            , MaskToolMain.TextPosition.Down
        );

        // 提示目標箭號
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/"
            , "T1S0"
            , "T2S0"
            , 2
            , true
            , "中間的箭頭表示\n你們互相以對方為[ffef00]目標[ffffff]。\n別忘了，大部分的[ffef00]咒語[ffffff]卡\n都是對著目標使用的。"
            , MaskToolMain.TextPosition.Right
        );

        // 提示確認
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/Confirm"
            , 2
            , false
            , "點擊這裡加入戰局"
            , MaskToolMain.TextPosition.Up
        );

        // Called after the full sequence is queued.
        base.Start();
    }
    
    protected override void OnCompleted()
    {
        // Records the first tutorial's completion flag.
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Start, true);
    }

    /// <summary>
    /// Computes the index of the stage node to highlight from the current character's ID. For IDs 0
    /// to 3 this gives 0→0, 1→2, 2→1 and 3→0.
    /// </summary>
    int GetSuitableStageIndex()
    {
        short cid = MainGameRoot.s_playerData.CurrentCharacter.ID;
        return (3 - cid) % 3;
    }
}
