/*
 * Guides the player out of whichever level screen is open, into Activity mode, to a chosen chapter
 * and its last stage. It then points out loot info and companion options. The custom steps scroll
 * lists to the end and find their highlight targets at runtime. Where a step cannot find its
 * target, it calls nextStep directly, so the sequence continues without that highlight.
 */
using UnityEngine;

public class Director_Loot : Director_Base
{
    /// <summary>
    /// The leave prompts depend on which screen exists when Start runs. Campaign is checked first,
    /// so an open campaign gets only its leave button. An open chapter gets two prompts, chapter
    /// first and then campaign. A rank screen gets its own button. With none open, the sequence
    /// goes straight to Activity.
    /// </summary>
    protected override void Start()
    {
        // 先等一下CD
        AddWaitForSecondsInstruction(1f, true);

        // 「嘿，你知不知道妖精身上常常帶著一些魔法寶石。這些寶石可以強化你的飾品的魔法能力喔。來吧，我帶你去看看。」
        AddConversationInstruction("Soldier01", "嘿，你知不知道妖精身上常常帶著一些魔法寶石。這些寶石可以強化你的飾品的魔法能力喔。來吧，我帶你去看看。");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 確保已經離開
        // 如果已進入戰役章節
        if (m_uiRoot.Find("MainPanel/I_Level/Campaign(Clone)") != null)
        {
            // 提示離開章節按鈕
            AddHoleInstruction
            (
                "MainPanel/I_Level/Campaign(Clone)/TitleBar/LeaveButton"
                , 2
                , false
                , "請點擊離開此頁面"
                , MaskToolMain.TextPosition.Right
            );

            // 等一下CD
            AddWaitForSecondsInstruction(0.6f, true);
        }
        // 如果是特別關卡
        else if (m_uiRoot.Find("MainPanel/I_Level/Chapter(Clone)") != null)
        {
            // 提示離開章節按鈕
            AddHoleInstruction
            (
                "MainPanel/I_Level/Chapter(Clone)/TitleBar/LeaveButton"
                , 2
                , false
                , "請點擊離開此頁面"
                , MaskToolMain.TextPosition.Right
            );

            // 等一下CD
            AddWaitForSecondsInstruction(0.6f, true);

            // 提示離開戰役按鈕
            AddHoleInstruction
            (
                "MainPanel/I_Level/Campaign(Clone)/TitleBar/LeaveButton"
                , 2
                , false
                , "請點擊離開此頁面"
                , MaskToolMain.TextPosition.Right
            );

            // 等一下CD
            AddWaitForSecondsInstruction(0.6f, true);
        }
        // 如果已進入排行關卡
        else if (m_uiRoot.Find("MainPanel/I_Level/Rank(Clone)") != null)
        {
            // 提示離開章節按鈕
            AddHoleInstruction
            (
                "MainPanel/I_Level/Rank(Clone)/LeaveButton"
                , 2
                , false
                , "請點擊離開此頁面"
                , MaskToolMain.TextPosition.Right
            );

            // 等一下CD
            AddWaitForSecondsInstruction(0.6f, true);
        }

        // 提示進入活動
        AddHoleInstruction
        (
            "MainPanel/I_Level/Modes(Clone)/Activity"
            , 2
            , false
            , "請點擊這裡"
            , MaskToolMain.TextPosition.Right
        );

        // 等一下CD
        AddWaitForSecondsInstruction(0.6f, true);

        // 進來的時候強制吧ScrollBar設到最下面
        AddCustomInstruction(SetupScrollBar);

        // 提示指定的章節
        AddCustomInstruction(SelectChapter);

        // 等一下CD，讓Stage出現
        AddWaitForSecondsInstruction(0.6f, true);

        // 進來的時候強制吧ScrollBar設到最下面
        AddCustomInstruction(SetupScrollBar2);

        // 提示指定的關卡
        AddCustomInstruction(SelectStage);

        // 等一下CD，讓關卡資訊出現
        AddWaitForSecondsInstruction(2f, true);

        // 「就是這裡啦，順帶跟你說，有人已經整理好了各類型的敵人身上常會攜帶的物品。所以你在獵殺獵物之前可以先參考一下。」
        AddConversationInstruction("Soldier01", "就是這裡啦，順帶跟你說，有人已經整理好了各類型的敵人身上常會攜帶的物品。所以你在獵殺獵物之前可以先參考一下。");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 提示掉落物
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/Loot"
            , 2
            , true
            , "稍後可以點擊這裡查看掉落物資訊"
            , MaskToolMain.TextPosition.Left
        );

        // 「與好友一起作戰可是有許多經驗與金幣的獎勵的，別浪費了。」
        AddConversationInstruction("Soldier01", "與好友一起作戰可是有許多經驗與金幣的獎勵的，別浪費了。");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();
        
        // 「不過不好意思啦，我有同伴找我一組了。\n你如果來獵殺妖精的時候記得也要找個同伴一起喔。」
        AddConversationInstruction("Soldier01", "不過不好意思啦，我有同伴找我一組了。\n你如果來獵殺妖精的時候記得也要找個同伴一起喔。");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // 提示可以選朋友
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/T1S1"
            , 2
            , true
            , "點選這裡可以挑選同伴，\n相信你已經知道了。"
            , MaskToolMain.TextPosition.Up
        );

        // 提示可以換位置
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/"
            , "T1S0"
            , "T1S1"
            , 2
            , true
            , "[ffef00]你可以拖曳頭像來跟同伴互換位置喔，別忘記了！[ffffff]"
            , MaskToolMain.TextPosition.Up
        );

        // 提示可以改AI
        AddHoleInstruction
        (
            "MainPanel/I_Level/Stage(Clone)/T1S1/Portrait(Clone)/Label/AI"
            , 2
            , false
            , "你可以決定是否要替同伴決定要如何使用咒語卡。\n如果你希望同伴自己決定，那請開啟這個按鈕！"
            , MaskToolMain.TextPosition.Up
        );

        // 「我前兩天才剛打到一顆渾沌魔鑽呢，祝你也趕快打到一顆啊！\n互相加油吧！」
        AddConversationInstruction("Soldier01", "我前兩天才剛打到一顆[ffef00]渾沌魔鑽[ffffff]呢，祝你也趕快打到一顆啊！\n互相加油吧！");
        
        // 等待到使用者點下螢幕
        AddWaitingInstruction();

        // Called after the full sequence is queued.
        base.Start();
    }
    
    protected override void OnCompleted()
    {
        // Records this tutorial's completion flag.
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Loot, true);
    }

    /// <summary>
    /// Moves the campaign list's scroll bar to value 1, the end of its range, so the list starts at
    /// the end the guide expects. Continues even if the scroll bar is missing.
    /// </summary>
    void SetupScrollBar(VoidDelegate nextStep)
    {
        var sb = m_uiRoot.Find("MainPanel/I_Level/Campaign(Clone)/ScrollBar");
        if (sb != null)
        {
            sb.GetComponent<UIScrollBar>().value = 1f;
        }
        nextStep();
    }

    void SelectChapter(VoidDelegate nextStep)
    {
        var p = m_uiRoot.Find("MainPanel/I_Level/Campaign(Clone)/ScrollView/Table");
        // Chapter IDs that are acceptable targets.
        int[] passed = new int[] { 1839617460, 1529555809, 1180700794, 1106095439, 1306130723, 261288740 };
        GameObject go = null;
        // Walks the children in hierarchy order and stops at the first one whose chapter ID is in
        // the list. The chosen chapter depends on the order of the children, not on the order of
        // the IDs, and children without a chapter node component are skipped.
        foreach (Transform cn in p)
        {
            var sc = cn.GetComponent<Sprite_ChapterNode>();
            if (sc != null)
            {
                foreach (var a in passed)
                {
                    if (a == sc.m_chapterData.m_id)
                    {
                        go = sc.gameObject;
                        break;
                    }
                }
                if (go != null)
                {
                    break;
                }
            }
        }
        // The mask callback is nextStep, so the sequence advances once the highlighted chapter has
        // been handled.
        if (go != null)
        {
            // 提示開啟特別關卡
            ProcessMaskToolByGamgeObjects
            (
                go
                , false
                , 2
                , 2
                , "請點擊這裡"
                , MaskToolMain.TextPosition.Up
                , nextStep
            );
        }
        else
        {
            nextStep();
        }
    }

    /// <summary>
    /// Same scroll reset as SetupScrollBar, but for the chapter screen that SelectChapter opens.
    /// </summary>
    void SetupScrollBar2(VoidDelegate nextStep)
    {
        var sb = m_uiRoot.Find("MainPanel/I_Level/Chapter(Clone)/ScrollBar");
        if (sb != null)
        {
            sb.GetComponent<UIScrollBar>().value = 1f;
        }
        nextStep();
    }

    void SelectStage(VoidDelegate nextStep)
    {
        var p = m_uiRoot.Find("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table");
        if (p != null && p.childCount > 0)
        {
            // Highlights the last child of the stage table.
            var go = p.GetChild(p.childCount - 1).gameObject;

            // 提示開啟特別關卡
            ProcessMaskToolByGamgeObjects
            (
                go
                , false
                , 2
                , 2
                , "請點擊這裡"
                , MaskToolMain.TextPosition.Up
                , nextStep
            );
        }
        else
        {
            // An empty or missing table skips the highlight and moves straight on.
            nextStep();
        }
    }
}
