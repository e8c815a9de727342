/*
 * Builds a one-time guide for card drawing. It may first ask the player to close a reward window,
 * then opens the draw screen and explains three offers before a closing conversation. OnCompleted
 * records the flag.
 */
using System;
using UnityEngine;

public class Director_Draw : Director_Base
{
    protected override void Start()
    {
        AddWaitForSecondsInstruction(2f);

        // RewardTeller(Clone) / Scalable/Frame
        // 讓他先把獎勵視窗先關閉
        if (m_uiRoot.Find("RewardTeller(Clone)") != null)
        {
            // The RewardTeller check runs while Start builds the list, not after the two-second
            // wait queued above, so this close step is added only if the window is already open
            // then.
            AddHoleInstruction("RewardTeller(Clone)/Scalable/Frame", 2, false, "請點擊關閉視窗", MaskToolMain.TextPosition.Up);
            AddWaitForSecondsInstruction(1f);
        }

        AddConversationInstruction("Bachelor", "嗨，我是來自地之國的大學士。看到你身上帶了一些具有魔法能量的[ffef00]能量石[ffffff]。我這邊有一些咒語卷軸，如果你需要的話我可以跟你交換。\n另外，你如果要拿你身上多餘的金幣跟我交換我也很樂意。");
        AddWaitingInstruction();
        AddHoleInstruction("MainOptions/Option04", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1f);

        // Unlike the other navigation clicks here, this step has no wait after it.
        AddHoleInstruction("MainPanel/IV_DrawCard/CardDrawer(Clone)/Tab/Card", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);

        AddHoleInstruction("MainPanel/IV_DrawCard/CardDrawer(Clone)/Draw/Golden", 2, true, "如果你需要一些更為稀有的卷軸，\n可以參考這個卷軸包。", MaskToolMain.TextPosition.Left);
        AddHoleInstruction("MainPanel/IV_DrawCard/CardDrawer(Clone)/Draw/Silver", 2, true, "如果你拿金幣跟我交換的話，\n可以參考這個卷軸包。\n不過，裡面捲軸的品質\n會稍為差一點點。", MaskToolMain.TextPosition.Right);
        AddHoleInstruction("MainPanel/IV_DrawCard/CardDrawer(Clone)/Draw/Copper", 2, true, "如果你只想學一些基本咒語的話，\n我這邊有很多多餘的。\n這個卷軸包就便宜賣你吧。", MaskToolMain.TextPosition.Right);

        AddConversationInstruction("Bachelor", "如果有需要記得隨時來找我，我先去問問看其他人有沒有需求了。");
        AddWaitingInstruction();
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Draw);
    }
}
