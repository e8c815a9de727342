/*
 * Builds a one-time guide that opens the settings menu, highlights its collection entry and
 * explains in conversation that newly learned spells earn a reward. OnCompleted marks the flag as
 * done.
 */
using System;
using UnityEngine;

public class Director_Collection : Director_Base
{
    protected override void Start()
    {
        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("Inka", "嗨，你知不知道每次學會新的咒語時，\n是可以跟王國訓練中心領取獎勵的呢？");
        AddWaitingInstruction();

        // 點進入「圖鑑」MainPanel/VI_Setting/Menu(Clone)/ScrollView/Table/Collection
        AddHoleInstruction("MainOptions/Option06", 2, false, "請點擊這裡", MaskToolMain.TextPosition.UpLeft);
        AddWaitForSecondsInstruction(0.6f);
        AddHoleInstruction("MainPanel/VI_Setting/Menu(Clone)/ScrollView/Table/Collection", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f);

        AddConversationInstruction("Inka", "這是咒語卡圖鑑，這邊不但可以瀏覽所有咒語卡，有新學會的咒語時還可以領取金幣獎勵唷！");
        AddWaitingInstruction();
        // Runs after all steps are added, with no branches, so every player gets the same
        // sequence.
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Collection);
    }
}
