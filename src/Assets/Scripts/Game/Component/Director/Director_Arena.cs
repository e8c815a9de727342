/*
 * Queues the arena introduction. After two lines of dialogue it closes any open campaign or
 * chapter panel and opens the PvP mode if the ranking panel is absent. It then walks through
 * registering a defending character, its equipment slot, the rules window and the arena store, and
 * finally starts a matched battle. Each highlight is followed by a short blocking wait, and
 * OnCompleted sets PF_Director_Arena.
 */
using UnityEngine;
using System;

public class Director_Arena : Director_Base
{
	protected override void Start()
	{
		
		AddWaitForSecondsInstruction(1f, true);

		AddConversationInstruction("Arndris","您好，我是安狄絲。看來你已經有一定程度的歷練了。要不要來試著跟其他人來個對戰練習呢？這樣進步會比較快喔。");
		AddWaitingInstruction();

		AddConversationInstruction("Arndris","聯合王國訓練中心每週都有定時舉辦競技比賽，大家可以自由參加。賽後會跟據積分給予獎勵。");
		AddWaitingInstruction();

		// Panel presence is checked once at Start, before any step runs. With the chapter panel
		// open, its leave button and then the campaign's are queued, so both layers get closed.
		if (m_uiRoot.Find("MainPanel/I_Level/Campaign(Clone)") != null){
			AddHoleInstruction("MainPanel/I_Level/Campaign(Clone)/TitleBar/LeaveButton", 2, false, "請點擊離開此頁面", MaskToolMain.TextPosition.Right);
			AddWaitForSecondsInstruction(0.6f, true);
		}else if (m_uiRoot.Find("MainPanel/I_Level/Chapter(Clone)") != null){
			AddHoleInstruction("MainPanel/I_Level/Chapter(Clone)/TitleBar/LeaveButton", 2, false, "請點擊離開此頁面", MaskToolMain.TextPosition.Right);
			AddWaitForSecondsInstruction(0.6f, true);

			AddHoleInstruction("MainPanel/I_Level/Campaign(Clone)/TitleBar/LeaveButton", 2, false, "請點擊離開此頁面", MaskToolMain.TextPosition.Right);
			AddWaitForSecondsInstruction(0.6f, true);
		}

		// This check also reflects the UI as it was at Start, not after the leave steps above have
		// run.
		if (m_uiRoot.Find("MainPanel/I_Level/Rank(Clone)") == null){
			AddHoleInstruction("MainPanel/I_Level/Modes(Clone)/PvP", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Right);
			AddWaitForSecondsInstruction(0.6f, true);
		}

		AddHoleInstruction("MainPanel/I_Level/Rank(Clone)/PortraitFrame/Button", 2, false, 
			"點擊這邊註冊你的[ffef00]防守角色[ffffff]，\n一旦註冊就等於正式加入這次賽季了。\n[ff1010]記得每週賽季結束後再回來這裡註冊喔！[ffffff]", MaskToolMain.TextPosition.Right);
		AddWaitForSecondsInstruction(0.6f, true);

		// The path ends in a repeated clone name, so the hole covers whichever
		// CharacterNode(Clone) Transform.Find returns first.
		AddHoleInstruction("MainPanel/I_Level/AllySelector(Clone)/Background/Panel/Grid/CharacterNode(Clone)", 2, false, 
			"選擇防守角色。\n防守角色可以隨時更換", MaskToolMain.TextPosition.Down);
		AddWaitForSecondsInstruction(0.6f, true);




		// Waiting is true here and at the honour display below; these are the two informational
		// highlights in this sequence.
		AddHoleInstruction("MainPanel/I_Level/Rank(Clone)/Equip/BG", 2, true, 
			"這是[ffef00]防守角色[ffffff]專屬的裝備欄，\n日後可以在[ffef00]競技場商店[ffffff]購買。", MaskToolMain.TextPosition.Down);
		AddWaitForSecondsInstruction(0.6f, true);



		AddHoleInstruction("MainPanel/I_Level/Rank(Clone)/Rule", 2, false,
			"點擊查看競技場詳細的規則說明。", MaskToolMain.TextPosition.DownLeft);
		AddWaitForSecondsInstruction(0.6f, true);

		// The rule detail window opened by the previous step is highlighted so the player can
		// close it.
		AddHoleInstruction("MainPanel/I_Level/Rank(Clone)/RuleDetail", 2, false,
			"請點擊關閉視窗", MaskToolMain.TextPosition.Up);
		AddWaitForSecondsInstruction(0.6f, true);







		AddHoleInstruction("MainPanel/I_Level/Rank(Clone)/ArenaStore", 2, false,
			"點擊開啟競技場商店。", MaskToolMain.TextPosition.Up);
		AddWaitForSecondsInstruction(0.6f, true);



		AddHoleInstruction("MainPanel/I_Level/Store(Clone)/HonorLeft/BG", 2, true, 
			"榮譽值只有透過競技場可以取得，\n且可以用來購買一些其他地方無法取得的咒語卡。", MaskToolMain.TextPosition.Left);
		AddWaitForSecondsInstruction(0.6f, true);




		AddConversationInstruction("Arndris","最近正好在舉辦活動，只要你有註冊競技場，每週還可以根據名次獲得大量能量石獎勵，冠軍能得到[ffef00]50顆[ffffff]呢！\n趕快提升自己的實力在競技場中擊敗對手吧。");
		AddWaitingInstruction();

		AddConversationInstruction("Arndris","為了鼓勵士兵們互相較勁來提高戰鬥能力，只要有登記競技場，無論成績如何都能拿到獎勵！\n不參加真的很可惜！記得每週都要回來登記喔。");
		AddWaitingInstruction();

		AddConversationInstruction("Arndris","現在，立刻進行一場對戰吧！");
		AddWaitingInstruction();

		// The store is left first, so that the battle button on the ranking panel can be
		// highlighted next.
		AddHoleInstruction("MainPanel/I_Level/Store(Clone)/LeaveButton", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Right);
		AddWaitForSecondsInstruction(0.6f, true);

		AddHoleInstruction("MainPanel/I_Level/Rank(Clone)/BeginBattle", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Up);
		AddWaitForSecondsInstruction(1f, true);

		AddHoleInstruction("MainPanel/I_Level/Stage(Clone)/Confirm", 2, false, "別害怕，你的對手將會挑選與你實力相當的來與你對戰。\n準備好了就點擊進入戰鬥！", MaskToolMain.TextPosition.UpLeft);
		AddWaitForSecondsInstruction(1f, true);



		base.Start();
	}

	protected override void OnCompleted()
	{
		DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Arena, true);
	}
}
