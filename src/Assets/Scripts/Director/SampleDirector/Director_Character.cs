/*
 * Builds a one-time guide to the character selector: it unlocks a character picked from the
 * current character's ID, then switches back to the starting character. Most steps are fixed
 * highlights added in order. Three custom steps (ScrollTo, MoveScroll, ConfirmDialog) run later
 * with a continuation delegate and must call it, directly or through the mask tool, for the
 * sequence to go on. MoveScroll and CallToClick share two fields so a two-part highlight finishes
 * before control returns. An extra walk-through is added only when CharacterIDData lacks key 11.
 */
using System;
using UnityEngine;

public class Director_Character : Director_Base
{
    /// <summary>
    /// Set by MoveScroll to the matching grid child. CallToClick looks up its Select/C1 child, so
    /// this field must be set before that callback runs.
    /// </summary>
    private Transform m_transAgjold;
    /// <summary>
    /// Continuation held from MoveScroll until CallToClick finishes the second highlight and passes
    /// it on.
    /// </summary>
    private VoidDelegate m_nextStep;

    protected override void Start()
    {
        /* 人偶甲 01 - 角色切換頁面。 */
        //MainOptions/Option02
        //MainPanel/II_Character/A_Character/FixPart/Options/Button_Change 點了之後會開啟 CharacterSelector

        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("PuppetA01", "你知道嗎？你所扮演的角色是可以切換的喔。");
        AddWaitingInstruction();

        // MainOptions/Option02
        AddHoleInstruction("MainOptions/Option02", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(0.6f);

        // MainPanel/II_Character/A_Character/FixPart/Options/Button_Change 點了之後會開啟 CharacterSelector
        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Options/Button_Change", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.8f);

        AddConversationInstruction("PuppetA01", "這裡是遊戲中可選擇的角色列表。\n另外，[ffef00]每個角色可以開啟五個欄位。[ffffff]\n要注意一下的是，[ffef00]不同角色[ffffff]之間的等級並不相通喔。");
        AddWaitingInstruction();

        AddConversationInstruction("PuppetA01", "你問我為什麼同一個角色要開啟這麼多欄位？\n當你想要為同樣的角色組不同牌組的時候，多幾個欄位不就方便多了嗎？");
        AddWaitingInstruction();

        // fromIndex maps character ID n to grid index n - 1, so ID 3 gives 2. Both indexes are
        // fixed while Start runs, so the closing steps return to the character that was current
        // then.
        short curChar = MainGameRoot.s_playerData.CurrentCharacter.ID;
        int fromIndex = curChar - 1;
        // For IDs of 1 or more, this never equals fromIndex. IDs 1, 2 and 3 give 1, 2 and 0
        // against 0, 1 and 2, and from ID 4 up, n % 3 stays below n - 1.
        int toIndex = GetSuitableCharIndex();

        // 滾動到指定位置
        AddCustomInstruction(ScrollTo, toIndex);
        // 點擊角色
        AddHoleInstruction("CharacterSelector/Scroll/Grid", toIndex, 2, false, "先選擇此角色", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.2f);
        // 點擊查看角色詳細資訊
        AddHoleInstruction("CharacterSelector/Scroll/Grid", toIndex, "Select/C1", 2, false, "點擊這邊查看\n這個角色的詳細資訊", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f);

        // CharacterDetail(Clone)/General/BGL
        AddHoleInstruction("CharacterDetail(Clone)/General/BGL", 2, true, 
            "這是他解鎖後的基本能力，\n每個角色會有一些不同喔", MaskToolMain.TextPosition.Right);
        // 點擊在這裡可以查看預設牌組
        AddHoleInstruction("CharacterDetail(Clone)/General/DeckButton", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Right);
        AddWaitForSecondsInstruction(0.2f);

        // 檢查預設牌組
        AddHoleInstruction("CharacterDetail(Clone)/General/BGL", 2, true,
            "這是解鎖後預設的牌組。\n[ffef00]解鎖新角色後，同時會贈送你這副牌組中的所有卡片，\n也會同時為你擴充等量的卡片背包容量。", MaskToolMain.TextPosition.Right);

        // CharacterDetail(Clone)/Unlock/Confirm
        AddHoleInstruction("CharacterDetail(Clone)/Unlock/Confirm", 2, false, "點擊這裡以解鎖這個角色", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1f);
        // The dialog is looked up only when this step runs, after the one-second wait above. If it
        // is absent, the step simply continues.
        AddCustomInstruction(ConfirmDialog);
        AddWaitForSecondsInstruction(0.6f);

        // MainPanel/II_Character/A_Character/FixPart/Name/Level
        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Name/Level", 2, true,
            "剛解鎖的角色是[ffef00]1級[ffffff]的角色喔，\n若你要繼續進行戰役，記得先切換回原本等級較高的角色。", MaskToolMain.TextPosition.DownRight);

        // MainPanel/II_Character/A_Character/FixPart/Name/Nickname
        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Name/Nickname", 2, true,
            "剛解鎖時系統會直接使用他預設的名稱。", MaskToolMain.TextPosition.Down);
        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Name/Nickname", 2, true,
            "你可以隨時點擊這邊修改自己的暱稱，\n為自己取一個響亮的暱稱吧。", MaskToolMain.TextPosition.Down);

        AddConversationInstruction("PuppetA01", "你可以在一些多人合作的關卡，用你的高等角色來帶著新解鎖的角色一起出戰喔！這樣大家都可以獲得經驗值，也可以讓你早日擁有更多不同角色可以出戰。");
        AddWaitingInstruction();
        AddConversationInstruction("PuppetA01", "後期面對許多殘酷的敵人，你往往需要針對敵人特性來做克制。到那時候，你就知道為什麼我要早早提醒你先解鎖新角色啦！");
        AddWaitingInstruction();

        // 如果角色清單裡面沒有鼴鼠族可解鎖，就略過這一段、否則就提示一下鼴鼠族角色
        if (!MainGameRoot.s_playerData.CharacterIDData.ContainsKey(11))
        {
            // MainPanel/II_Character/A_Character/FixPart/Options/Button_Change
            // 對了，如果你有需要，也可以參考一下解鎖個特殊角色。
            // 點擊 VIP 角色
            AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Options/Button_Change", 2, false, "對了，如果你有需要，\n也可以參考一下解鎖個特殊角色。", MaskToolMain.TextPosition.Up);
            // This block is queued only when CharacterIDData has no key 11, the same ID that
            // MoveScroll searches the grid for.
            AddWaitForSecondsInstruction(0.8f);

            // 滾到角色清單到鼴鼠族的位置
            AddCustomInstruction(MoveScroll);
            AddWaitForSecondsInstruction(0.6f);

            // 點了鼴鼠族後可以看到角色詳細資訊
            // 提醒這些角色一般也都配置好了一套不錯的基本牌組，就不用為了牌組不知道怎麼組而傷腦筋了。
            // 指出 VIP 角色比較昂貴，之類的
            AddHoleInstruction("CharacterDetail(Clone)/General/Ability/LeftLabel", 2, true,
                "這些角色雖然比較昂貴，可是擁有更好的起始能力！\n這樣遊戲初期就不用擔心打不贏啦。", MaskToolMain.TextPosition.Right);
            AddHoleInstruction("CharacterDetail(Clone)/General/DeckButton", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Right);
            AddWaitForSecondsInstruction(0.2f);
            AddHoleInstruction("CharacterDetail(Clone)/General/Deck", 2, true,
                "這樣的角色一般也都配置好了一套不錯的基本牌組，就不用為了牌組不知道怎麼組而傷腦筋了。", MaskToolMain.TextPosition.Right);
            AddHoleInstruction("CharacterDetail(Clone)/Unlock/Cancel", 2, false, "你如果喜歡的話日後再自行解鎖吧！\n先離開這個頁面。", MaskToolMain.TextPosition.Left);
            AddWaitForSecondsInstruction(0.6f);

            // 點離開離開角色詳細資訊。
            AddHoleInstruction("CharacterSelector/Panel/Cancel", 2, false, "請點擊離開此頁面", MaskToolMain.TextPosition.Left);
            AddWaitForSecondsInstruction(0.6f);
        }

        // MainPanel/II_Character/A_Character/FixPart/Options/Button_Change
        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Options/Button_Change", 2, false, "好啦！先換回你原先的角色吧，\n別忘記你剛解鎖的新角色啊！", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.8f);

        // 滾動回原本慣用的角色
        AddCustomInstruction(ScrollTo, fromIndex);
        AddWaitForSecondsInstruction(0.2f);

        // 點了原先慣用的角色
        AddHoleInstruction("CharacterSelector/Scroll/Grid", fromIndex, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.2f);
        AddHoleInstruction("CharacterSelector/Scroll/Grid", fromIndex, "Select/C1", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f);

        // CharacterDetail(Clone)/Unlock/Confirm
        AddHoleInstruction("CharacterDetail(Clone)/Unlock/Confirm", 2, false, "點擊這邊確定切換回原本的角色。", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1f);
        AddConversationInstruction("PuppetA01", "繼續享受原先的旅程吧！");
        AddWaitingInstruction();
        base.Start();
    }

    protected override void OnCompleted()
    {   // 這個引導僅會跑一次
        DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Character);
    }

    /// <summary>
    /// Returns the current character's ID modulo 3; for example, ID 7 gives 1.
    /// </summary>
    private int GetSuitableCharIndex()
    {
        short curChar = MainGameRoot.s_playerData.CurrentCharacter.ID;
        return (int)curChar % 3;
    }

    /// <summary>
    /// Scrolls the selector to the grid child whose element field has m_id 11, then starts the mask
    /// tool with CallToClick as its callback instead of nextStep. If the scroll or a matching child
    /// is missing, nextStep is called at once so the guide moves on.
    /// </summary>
    private void MoveScroll(VoidDelegate nextStep)
    {
        Transform scroll = m_uiRoot.Find("CharacterSelector/Scroll");
        if (scroll != null)
        {
            Transform trans_grid = scroll.Find("Grid");
            GameObject targetGo = null;
            foreach (Transform trans_i in trans_grid)
            {
                Sprite_SelectorElement sp_selectorEle = trans_i.GetComponent<Sprite_SelectorElement>();
                if (sp_selectorEle != null && sp_selectorEle.GetField().m_id == 11)
                {
                    // The offset is the element's x minus 444 (3 * 148); for example, x = 1480
                    // gives 1036. The panel moves by -offset while its clipOffset moves by
                    // +offset, which shifts the content while the clip window stays in place.
                    float offset = trans_i.localPosition.x - 3 * 148f;
                    scroll.localPosition = new Vector3(-offset, 0f, 0f);
                    UIPanel panel = scroll.GetComponent<UIPanel>();
                    panel.clipOffset = new Vector2(offset, 0f);
                    targetGo = trans_i.gameObject;
                    m_transAgjold = trans_i;
                    // The loop stops at the first match, so with duplicate IDs the earliest child
                    // in sibling order is used.
                    break;
                }
            }

            if (targetGo != null)
            {
                // Saved before the mask tool starts, so CallToClick can pass it on when the first
                // highlight completes.
                m_nextStep = nextStep;
                ProcessMaskToolByGamgeObjects(targetGo, false, 2, 2, "先選擇此角色", MaskToolMain.TextPosition.Up, CallToClick);
            }
            else
                nextStep();
        }
        else
            nextStep();
    }

    /// <summary>
    /// Second half of the MoveScroll chain. It highlights the Select/C1 child of m_transAgjold and
    /// passes m_nextStep, so the guide resumes only after this highlight ends.
    /// </summary>
    private void CallToClick()
    {
        GameObject go = m_transAgjold.Find("Select/C1").gameObject;
        ProcessMaskToolByGamgeObjects(go, false, 2, 2, "點擊這邊查看\n這個角色的詳細資訊", MaskToolMain.TextPosition.Up, m_nextStep);
    }

    private void ConfirmDialog(VoidDelegate nextStep)
    {
        Transform dialog = m_uiRoot.Find("Dialog(Clone)/Sprite/Confirm");
        if (dialog != null)
            ProcessMaskToolByGamgeObjects(dialog.gameObject, false, 2, 2, "確定這個花費。\n別擔心，這些花費我們稍後會寄還給你的！", MaskToolMain.TextPosition.Down, nextStep);
        else
            nextStep();
    }

    /// <summary>
    /// param carries toIndex or fromIndex boxed as an int. The offset is (index - 1) * 444, so
    /// index 0 gives -444 and the content sits at x = 444, while index 3 gives 888. nextStep runs
    /// whether or not the scroll was found.
    /// </summary>
    private void ScrollTo(VoidDelegate nextStep, object param)
    {
        Transform scroll = m_uiRoot.Find("CharacterSelector/Scroll");
        int index = (int)param;
        if (scroll != null)
        {
            UIPanel panel = scroll.GetComponent<UIPanel>();
            float offset = (index-1) * 444f;
            scroll.localPosition = new Vector3(-offset, 0f, 0f);
            panel.clipOffset = new Vector2(offset, 0f);
        }
        nextStep();
    }
}
