/*
 * Builds a one-time guide for the first boss stage. After a short conversation, it checks which
 * level panel is open when Start runs and adds only the navigation steps still needed to reach the
 * stage screen. It then explains the stage layout and ally selection. Player data, read at the
 * same moment, decides whether the guide walks through picking an ally or sends the player to the
 * social screen to find friends. Every step is added through the base class's Add methods before
 * base.Start() is called, and OnCompleted records a player flag.
 */
using System;
using UnityEngine;

public class Director_Boss : Director_Base
{
    protected override void Start()
    {
        /* 小兵亞丙 01 - 戰役出現 BOSS 之後，再跑出引導。 */
        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("SoldierE02", "黑衣人首領現身了，救命阿~~");
        AddWaitingInstruction();

        // These Find calls run while Start builds the list, not when the steps play, so the branch
        // reflects the UI at that moment. Modes is checked first, then Campaign, then Chapter. If
        // none is open, no navigation steps are added and the guide goes straight to the stage
        // highlight.
        if (m_uiRoot.Find("MainPanel/I_Level/Modes(Clone)") != null)
        {   // 戰役選擇
            // MainPanel/I_Level/Modes(Clone)/Campaign
            AddHoleInstruction("MainPanel/I_Level/Modes(Clone)/Campaign", 2, false, "趕快協助大家對抗黑衣人首領吧！", MaskToolMain.TextPosition.Right);
            AddWaitForSecondsInstruction(0.6f);

            // MainPanel/I_Level/Campaign(Clone)/ScrollView/Table
            AddHoleInstruction("MainPanel/I_Level/Campaign(Clone)/ScrollView/Table", 0, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(0.6f);

            // MainPanel/I_Level/Chapter(Clone)/ScrollView/Table
            AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table", 0, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(2f);

            // 稍後再回來繼續 MainPanel/I_Level/Stage(Clone)/T2S0
        }
        else if (m_uiRoot.Find("MainPanel/I_Level/Campaign(Clone)") != null)
        {   // 戰役列表
            // MainPanel/I_Level/Campaign(Clone)/ScrollView/Table
            AddHoleInstruction("MainPanel/I_Level/Campaign(Clone)/ScrollView/Table", 0, 2, false, "趕快協助大家對抗黑衣人首領吧！", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(0.6f);

            // MainPanel/I_Level/Chapter(Clone)/ScrollView/Table
            AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table", 0, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(2f);

            // 稍後再回來繼續 MainPanel/I_Level/Stage(Clone)/T2S0
        }
        else if (m_uiRoot.Find("MainPanel/I_Level/Chapter(Clone)") != null)
        {   // 關卡列表
            // MainPanel/I_Level/Chapter(Clone)/ScrollView/Table
            AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table", 0, 2, false, "趕快協助大家對抗黑衣人首領吧！", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(2f);

            // 稍後再回來繼續 MainPanel/I_Level/Stage(Clone)/T2S0
        }

        // MainPanel/I_Level/Stage(Clone)/T2S0
        AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/T2S0", 2, true, "要注意喔，這是首領關卡，會比一般關卡難上不少。\n首領頭像旁會有額外的效果，以提示玩家。", 
            MaskToolMain.TextPosition.Down);
        // All three branches converge before this point. This overload takes a parent path
        // followed by three child names under it.
        AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/", "T1S0", "T1S1", "T2S0", 2, true, "中間的箭頭代表每個[ffef00]施法者[ffffff]的[ffef00]目標[ffffff]。\n這場戰役中，你可以挑選一個同伴與你共同戰鬥。", 
            MaskToolMain.TextPosition.Up);
        AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/T1S1", 2, false, "點擊這裡挑選同伴吧。", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f);

        // MainPanel/I_Level/AllySelector(Clone)/Owned
        AddHoleInstruction("MainPanel/I_Level/AllySelector(Clone)/Owned", 2, true, "你可以使用你已經解鎖的其他角色共同出戰。\n而且[ffef00]你所有出戰的角色都可以拿到相同經驗值喔！[ffffff]", 
            MaskToolMain.TextPosition.Down);
        AddHoleInstruction("MainPanel/I_Level/AllySelector(Clone)/Friend", 2, false, "或是你也可以找好友共同出戰。\n[ffef00]使用好友共同出戰，\n雙方都可以獲得額外的金幣獎勵喔！[ffffff]", 
            MaskToolMain.TextPosition.Down);

        // Both flags are read once while Start runs, so a friend or character gained later in the
        // guide does not change which branch was queued.
        bool hasFriend = MainGameRoot.s_playerData.FriendList.Count > 0;
        // hasChar is true with more than one entry in CharacterIDData or more than one slot on the
        // current character, so one character with two slots still counts.
        bool hasChar = MainGameRoot.s_playerData.CharacterIDData.Count > 1 || MainGameRoot.s_playerData.CurrentCharacterIDData.GetSlotCount() > 1;
        if (hasFriend || hasChar)
        {
            // The extra note is added only when there are characters but no friends. With friends
            // present, the player goes straight to the grid step.
            if (!hasFriend && hasChar)
            {
                AddHoleInstruction("MainPanel/I_Level/AllySelector(Clone)/Owned", 2, true, "哎呀！你目前沒有好友呢。那就使用自己的角色吧。",
                    MaskToolMain.TextPosition.Down);
            }

            // MainPanel/I_Level/AllySelector(Clone)/Background/Panel/Grid
            AddHoleInstruction("MainPanel/I_Level/AllySelector(Clone)/Background/Panel/Grid", 0, 0, false, "點擊選取共同出戰的角色吧。", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(0.6f);

            AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/", "T1S0", "T1S1", 2, true, "另外，角色頭像的右方顯示了一個小數字。\n[ffef00]相同數字的頭像是可以互換位置的。[ffffff]\n待會兒自己試試看吧。",
                MaskToolMain.TextPosition.Up);
            AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/Confirm", 2, true, "若你準備好了就可以進入戰鬥。", MaskToolMain.TextPosition.UpLeft);
        }
        else
        {
            // With neither friends nor spare characters, the guide skips the ally grid and leads
            // to the social screen's friend search instead.
            AddConversationInstruction("Lacima", "哎呀！這位士兵，你目前沒有可以使用的夥伴呢！\n我想，你現在需要的是結交一些朋友。");
            AddWaitingInstruction();

            // MainOptions/Option05
            AddHoleInstruction("MainOptions/Option05", 0, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
            AddWaitForSecondsInstruction(0.6f);

            // MainPanel/V_Social/Options/Scroll/AddFriend
            AddHoleInstruction("MainPanel/V_Social/Options/Scroll/AddFriend", 0, false, "在這裡可以尋找好友。", MaskToolMain.TextPosition.Down);
            AddWaitForSecondsInstruction(0.6f);

            AddConversationInstruction("Lacima", "你就到處找找看有沒有合適的好友吧。\n結交好友是需要你情我願的，發出申請之後就請靜待對方回應了。");
            AddWaitingInstruction();
        }

        // Called after every Add call, including the chosen branches, so the base start logic runs
        // with the complete sequence already in place.
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Boss);
    }
}
