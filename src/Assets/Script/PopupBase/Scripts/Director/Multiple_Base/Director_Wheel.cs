/// <summary>
/// Scripts the lucky wheel tutorial: three conversations, a stop at the event announcements and
/// their detail popup, then highlights leading into the wheel and its start button. Several paths
/// name objects ending in "(Clone)", the suffix Unity gives instantiated prefabs, so those screens
/// must already exist when their step comes up.
/// </summary>
public class Director_Wheel : Director_Base
{
	protected override void Start()
	{
        AddWaitForSecondsInstruction(1.0f, true);
        AddConversationInstruction("SoldierF01", "聯合王國有個活動喔，每12個小時可以到活動中心轉一次幸運轉盤，可以藉此獲得各種禮物喔！");
        AddWaitingInstruction();

        AddConversationInstruction("SoldierF01", "你問我有什麼禮物嗎？\n可多著呢！金幣跟能量石這種基本的不說，運氣不錯的話，搞不好還有拿到極為稀有的咒語卡，或是罕見的裝備呢！");
        AddWaitingInstruction();

        AddConversationInstruction("SoldierF01", "你不知道在哪裡嗎？我立刻帶你過去試一次手氣吧！");
        AddWaitingInstruction();

        AddHoleInstruction("MainOptions/Option01", 2, false, "請點擊這裡", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(0.6f, true);

        AddConversationInstruction("SoldierF01", "順便你提一下，聯合王國的各項活動都會在這邊公告喔，記得要多注意，免得錯過一些重要活動了！");
        AddWaitingInstruction();


        AddHoleInstruction("MainPanel/I_Level/Modes(Clone)/Advert", 2, false, "點擊切換活動", MaskToolMain.TextPosition.Left);
        AddWaitForSecondsInstruction(1.0f, true);

        AddHoleInstruction("MainPanel/I_Level/Modes(Clone)/Advert/Button", 2, false, "點擊查看詳細活動內容", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f, true);

        AddHoleInstruction("Hints(Clone)/Description/Sprite", 2, false, "請點擊關閉視窗", MaskToolMain.TextPosition.Up);
        AddWaitForSecondsInstruction(0.6f, true);

        AddHoleInstruction("MainPanel/I_Level/Modes(Clone)/Wheel/Node/Button", 2, false, "幸運轉盤的入口在這喔，\n點擊進入吧。", MaskToolMain.TextPosition.UpLeft);
        AddWaitForSecondsInstruction(1.0f, true);

        AddConversationInstruction("SoldierF01", "就是這裡啦，按下開始按鈕啟動幸運轉盤吧！");
        AddWaitingInstruction();


        // The final step has no wait or conversation after it, so the sequence ends on the wheel's
        // start button.
        AddHoleInstruction("LuckyWheel(Clone)/Wheel/Start/Button", 2, false, "點擊啟動幸運轉盤", MaskToolMain.TextPosition.Right);


        base.Start();
	}

    protected override void OnCompleted()
	{
		// Passes the wheel tutorial flag and true to DirectorRoot.
		DirectorRoot.CompleteDirector(PlayerData.Flags.PF_Director_Wheel, true);
	}
}
