/*
 * Teaches the player to equip a ring. Start decides once, from the current player data and UI
 * state, which steps to queue. If the ring attribute is zero and the character has points left, it
 * queues steps that open the talent page, top talents up to 20 spent points and unlock the ring
 * talent. Otherwise it prompts the character button only when that panel is not already shown.
 * Both paths end with the same jewelry tab, slot and grid hints.
 */
using UnityEngine;

public class Director_Jewelry : Director_Base
{
    protected override void Start()
    {
        // 先等一下CD
        AddWaitForSecondsInstruction(1f, true);
        
        // 對話「嘿，新來的小子，又見面啦。\n我剛剛看到指揮官送了你一個魔法戒指呢！看來他還頗看重你的。不過，你知道怎麼穿戴才能正確發揮這戒指的效果嗎？」
        AddConversationInstruction("Soldier01", "嘿，新來的小子，又見面啦。\n我剛剛看到指揮官送了你一個魔法戒指呢！看來他還頗看重你的。不過，你知道怎麼穿戴才能正確發揮這戒指的效果嗎？");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 對話「哈，不知道啊？\n沒關係，老哥我就再教你一下，別忘了以後大家都是好哥們，互相關照一下啊！」
        AddConversationInstruction("Soldier01", "哈，不知道啊？\n沒關係，老哥我就再教你一下，別忘了以後大家都是好哥們，互相關照一下啊！");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 如果到等級20還沒解鎖
        var attr = MainGameRoot.s_playerData.CurrentCharacter.ConvertTalentToAttribute(null);
        // Both parts of the condition are read when Start runs, so later changes to talents do not
        // change which branch was queued.
        if (attr.m_ring == 0 && MainGameRoot.s_playerData.CurrentCharacter.RemainPoints > 0)
        {
            // 提示點下角色按鈕
            AddHoleInstruction
            (
                "MainOptions/Option02"
                , 2
                , false
                , "首先，你得先去天賦頁面解鎖戒指的天賦。"
                , MaskToolMain.TextPosition.Left
            );

            // 等一下CD
            AddWaitForSecondsInstruction(0.6f, true);

            // 提示點下角色的天賦按鍵
            AddHoleInstruction
            (
                "MainPanel/II_Character/A_Character/FixPart/Options/Button_Talent"
                , 2
                , false
                , "請點擊這裡"
                , MaskToolMain.TextPosition.Up
            );

            // 等一下CD
            AddWaitForSecondsInstruction(0.6f, true);
            // Queues one tap per missing point until 20 points are spent in total. Up to 10 minus
            // the current level of talent 1 go on panel child 2, and the rest go on child 3.
            // Example: 12 points spent and talent 1 at level 6 gives 8 needed, so 4 taps on child
            // 2 and 4 on child 3.
            var td = MainGameRoot.s_playerData.CurrentCharacter.Talent;
            int totalTalentPoints = td.GetTotalPoints();
            if (totalTalentPoints < 20)
            {
                short n0 = td.GetLevel(1);                // 已點數
                short n1 = td.GetLevel(2);                // 已點數
                // Caps the taps on child 2 so talent 1 is not pushed above 10 points. Whatever
                // that leaves over goes to child 3.
                int n10 = Utils.Min(20 - totalTalentPoints, 10 - n0);                // 希望替代的
                int n11 = (20 - totalTalentPoints) - n10;                // 希望替代的
                for (int i0 = 0; i0 < n10; ++i0)
                {
                    // 補足前置點數
                    AddHoleInstruction
                    (
                        "MainPanel/II_Character/A_Character/FloatPart/b_Talent/Panel"
                        , 2
                        , 2
                        , false
                        , "先把前置點補足吧。"
                        , MaskToolMain.TextPosition.Left
                    );
                }
                for (int i1 = 0; i1 < n11; ++i1)
                {
                    // 補足前置點數
                    AddHoleInstruction
                    (
                        "MainPanel/II_Character/A_Character/FloatPart/b_Talent/Panel"
                        , 3
                        , 2
                        , false
                        , "先把前置點補足吧。"
                        , MaskToolMain.TextPosition.Left
                    );
                }
            }

            // 解鎖飾品
            AddHoleInstruction
            (
                "MainPanel/II_Character/A_Character/FloatPart/b_Talent/Panel"
                , 8
                , 2
                , false
                , "這就是解鎖戒指欄位的天賦了，\n點擊下去吧。"
                , MaskToolMain.TextPosition.Up
            );

            // Confirms the talent choice, finishing the unlock before the jewelry tab is prompted.
            AddHoleInstruction
            (
                "MainPanel/II_Character/A_Character/FloatPart/b_Talent/Confirm/OK"
                , 2
                , false
                , "點擊以確定"
                , MaskToolMain.TextPosition.Up
            );
        }
        else
        {
            var ch = m_uiRoot.Find("MainPanel/II_Character");
            // Prompts the character button only when the character panel is not already visible in
            // the hierarchy.
            if (! ch.gameObject.activeInHierarchy)
            {
                // 提示角色按鈕
                AddHoleInstruction
                (
                    "MainOptions/Option02"
                    , 2
                    , false
                    , "請點擊這裡"
                    , MaskToolMain.TextPosition.Left
                );

                // 等一下CD
                AddWaitForSecondsInstruction(0.6f, true);
            }
        }

        // Both branches join here and assume the character panel is open.
        AddHoleInstruction
        (
            "MainPanel/II_Character/Options/Jewelry"
            , 2
            , false
            , "這功能之前鎖住的對吧，現在解開了，\n點選進去看一下吧。"
            , MaskToolMain.TextPosition.Right
        );
        
        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示裝備欄
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Equip/Slots/Slot0"
            , 2
            , false
            , "其中一格戒指裝備的欄位目前是解鎖的。\n點擊這裡可以過濾裝備。"
            , MaskToolMain.TextPosition.DownRight
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示第1個是裝備
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/Browser/Scroll/Grid"
            , 0
            , 2
            , false
            , "點擊穿上。"
            , MaskToolMain.TextPosition.Right
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 提示裝備區
        AddHoleInstruction
        (
            "MainPanel/II_Character/B_Jewelry/FixPart"
            , 2
            , true
            , "如果想知道已經裝備好的飾品效果，\n可以點擊這邊的文字來查看詳情。"
            , MaskToolMain.TextPosition.Left
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 對話「好啦，就這樣而已。\n那...我肚子突然有點痛，先走啦，掰掰！」
        AddConversationInstruction("Soldier01", "好啦，就這樣而已。\n那...我肚子突然有點痛，先走啦，掰掰！");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // Called last, once every step for the chosen branch is queued.
        base.Start();
    }
    
    protected override void OnCompleted()
    {
        // Records this tutorial's completion flag.
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Jewelry, true);
    }
}
