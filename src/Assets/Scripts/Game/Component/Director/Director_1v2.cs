/*
 * Queues the tutorial for a stage against two enemies. It leads the player from whichever level
 * panel is open down to the chapter table, explains the stage's target arrows, and then points at
 * the confirm button before handing the queue to the base class.
 */
using UnityEngine;
using System;

public class Director_1v2 : Director_Base
{
	protected override void Start()
	{
		AddWaitForSecondsInstruction(1f, true);
		// The branch is picked once, from the panels open when Start runs. The deeper the open
		// panel, the fewer navigation steps are queued, and each branch's first step carries the
		// unlock message.
		if (m_uiRoot.Find("MainPanel/I_Level/Modes(Clone)") != null){
			AddHoleInstruction("MainPanel/I_Level/Modes(Clone)/Campaign",2,false,"你剛剛解鎖了一個不一樣的關卡。\n請點擊這裡查看",MaskToolMain.TextPosition.Right);
			AddWaitForSecondsInstruction(0.6f, true);
			AddHoleInstruction("MainPanel/I_Level/Campaign(Clone)/ScrollView/Table", 0, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
			AddWaitForSecondsInstruction(0.6f, true);
			AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table", 0, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
			AddWaitForSecondsInstruction(0.6f, true);
		}else if (m_uiRoot.Find("MainPanel/I_Level/Campaign(Clone)") != null){
			AddHoleInstruction("MainPanel/I_Level/Campaign(Clone)/ScrollView/Table", 0, 2, false, "你剛剛解鎖了一個不一樣的關卡。\n請點擊這裡查看", MaskToolMain.TextPosition.Down);
			AddWaitForSecondsInstruction(0.6f, true);
			AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table", 0, 2, false, "請點擊這裡", MaskToolMain.TextPosition.Down);
			AddWaitForSecondsInstruction(0.6f, true);
		}else if (m_uiRoot.Find("MainPanel/I_Level/Chapter(Clone)") != null){
			AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/ScrollView/Table", 0, 2, false, "你剛剛解鎖了一個不一樣的關卡。\n請點擊這裡查看", MaskToolMain.TextPosition.Down);
			AddWaitForSecondsInstruction(0.6f, true);
		}
		AddWaitForSecondsInstruction(2f,true);

		AddConversationInstruction("Duken","這次，要請你一次對付兩個敵人了，不用怕，這兩個敵人都比其他的人弱小許多。");
		AddWaitingInstruction();


		string text = "中間的箭頭代表每個[ffef00]施法者[ffffff]的[ffef00]目標[ffffff]。\n你必須先將箭頭指向的[ffef00]目標[ffffff]擊敗後，\n才能開始攻擊另一個敵人。";

		// The three names are appended to the Stage(Clone)/ path, and one hole is drawn around
		// every part that is found. This is the only hole in this sequence with waiting set to
		// true.
		AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/", "T1S0", "T2S0", "T2S1", 2, true, text, MaskToolMain.TextPosition.Up);
		AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/Confirm", 2, false, "開始戰鬥吧", MaskToolMain.TextPosition.Up);


		base.Start();
	}

	protected override void OnCompleted()
	{
		DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_1v2, true);
	}
}
