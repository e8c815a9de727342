/// <summary>
/// Scripts the talent tutorial as a queue of timed waits, character conversations and highlighted
/// UI targets given by scene paths. The steps lead from the main options into the character panel,
/// spend and confirm a talent point, point out the reset button and end back at the first option.
/// </summary>
public class Director_Talent : Director_Base
{
	protected override void Start()
	{
        AddWaitForSecondsInstruction(1.0f, true);
        AddConversationInstruction("Duken", "新兵，沒這麼快忘了我吧！？\n剛剛那場戰鬥中你升級了呢！等級提升後，你得去選取[ffef00]天賦[ffffff]點數才會真正變得更強喔！\n我順便教你如何點選天賦點數吧。");
        AddWaitingInstruction();

        AddHoleInstruction("MainOptions/Option02", 2, false, "這裡記載著角色相關的各種內容，\n點擊這邊來觀看內容。", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1.0f, true);

        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Options/Button_Talent", 2, false, "點擊這裡切換到天賦頁面。", MaskToolMain.TextPosition.UpRight);
        AddWaitForSecondsInstruction(1.0f, true);

        AddHoleInstruction("MainPanel/II_Character/A_Character/FloatPart/b_Talent/RemainPoint", string.Empty, "/Number", 2, true, "因為你剛升級，所以你現在有1點天賦點數可以使用。", MaskToolMain.TextPosition.Up);
        AddHoleInstruction("MainPanel/II_Character/A_Character/FloatPart/b_Talent/TalentFrame/Detail", 2, false, "點擊這裡將天賦頁面展開成詳細模式。", MaskToolMain.TextPosition.Right);
        AddWaitForSecondsInstruction(1.0f, true);

        AddHoleInstruction("MainPanel/II_Character/A_Character/FloatPart/b_Talent/Panel", 2, 2, false, "點擊這邊增加你的行動回復力吧，\n這可以使你在戰鬥時，每回合能使用更多[ffef00]咒語[ffffff]卡。", MaskToolMain.TextPosition.Down);
        AddWaitForSecondsInstruction(0.2f, true);
        AddHoleInstruction("MainPanel/II_Character/A_Character/FloatPart/b_Talent/Contain/LeftLabel", 2, true, "你看，你的行動回復力增加了。", MaskToolMain.TextPosition.Right);
        AddHoleInstruction("MainPanel/II_Character/A_Character/FloatPart/b_Talent/Confirm/OK", 2, false, "點擊確認這次的調整。", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.2f, true);
        AddHoleInstruction("MainPanel/II_Character/A_Character/FloatPart/b_Talent/TalentFrame/Detail", 2, false, "先將天賦頁面切換回一般模式。", MaskToolMain.TextPosition.Right);
        AddWaitForSecondsInstruction(1f, true);
        AddHoleInstruction("MainPanel/II_Character/A_Character/FixPart/Options/Button_Reset", 2, true, "若你日後想重新選擇天賦點數，\n按下此按鈕即可請訓練中心幫你重置。\n不過，若是你等級已經達到40以上，\n訓練中心會跟你酌收一些工本費。\n別緊張，不會太貴的。", MaskToolMain.TextPosition.UpRight);

        AddConversationInstruction("Duken", "接下來，再上戰場試試看身手吧。");
        AddWaitingInstruction();

        AddHoleInstruction("MainOptions/Option01", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1.0f, true);
        AddConversationInstruction("Duken", "有什麼問題以後可以再來問我。\n不過現在，我要趕緊去前線幫忙了！");
        AddWaitingInstruction();


        // Comes after every Add call, so the queue is complete in its listed order when the base
        // Start runs.
        base.Start();
	}

	protected override void OnCompleted()
	{
		// Passes the talent tutorial flag and true to DirectorRoot once the sequence completes.
		DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Talent, true);
	}
}
