/*
 * Queues a guide to the advanced tutorials. Renatus's opening lines depend on whether the basic
 * tutorial flag is set. Both branches then lead through main option 06 and the settings menu's
 * Tutorial entry to the closing remarks, and completion sets PF_Director_Advance.
 */
using UnityEngine;
using System;
public class Director_Advance : Director_Base
{
	protected override void Start()
	{
		AddWaitForSecondsInstruction(1f, true);
		// The flag is read when Start runs, so only one of the two dialogue pairs is queued. Each
		// line is followed by a waiting step.
		if (MainGameRoot.s_playerData.HasFlag(PlayerData.Flags.PF_Tutorial_Basic_Complete)){
			AddConversationInstruction("Renatus","你好，又見面了。\n我注意到你的實力相當不錯！如果你想更上一層樓的話，可以抽空去上一下聯合王國的進階教學課程。");
			AddWaitingInstruction();
			AddConversationInstruction("Renatus","我這就帶你去參觀一下吧！");
			AddWaitingInstruction();
		}else{
			AddConversationInstruction("Renatus","你好，又見面了。\n我注意到你的新兵課程尚未完成喔。雖然看你的實力已經相當不錯了，還是希望你能抽空把課程完成。");
			AddWaitingInstruction();	
			AddConversationInstruction("Renatus","忘記在哪邊了嗎？我帶你過去吧。另外，我們還加開了進階課程。若你基本課程已經完成，還可以繼續進階課程喔。");
			AddWaitingInstruction();
		}


		AddHoleInstruction("MainOptions/Option06", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
		AddWaitForSecondsInstruction(0.6f, true);

		AddHoleInstruction("MainPanel/VI_Setting/Menu(Clone)/ScrollView/Table/Tutorial", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
		AddWaitForSecondsInstruction(0.6f, true);


		AddConversationInstruction("Renatus","就是這邊了。若你有需要，隨時可以報名。\n曾經上過的課程也可以重複進行，不會加收任何報名費。");
		AddWaitingInstruction();

		AddConversationInstruction("Renatus","順便強調一下，進階課程屬於自由參加，[ff1010]課程通過之後並不會給予任何額外獎勵喔！[ffffff]\n若你沒有意願參加的話可以直接離開這裡。");
		AddWaitingInstruction();


		base.Start();
	}

	protected override void OnCompleted()
	{
		DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Advance, true);
	}

}
