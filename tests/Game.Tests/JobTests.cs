/*
 * Drives player flows through the game's own screen components and static roots. Each test builds
 * only the transform nodes a component looks up, adds the component, steps frames with
 * PlayerLoopHost, and asserts on MainGameRoot, BattleRoot or server state. Everything shared lives
 * in statics, so both classes point the persistent data path at a fresh temp folder and reset the
 * player loop in the constructor and again in Dispose. JobServerTests also replaces the
 * ServerFactory server per test; private handlers that only a dialog answer or state step would
 * reach are invoked by name through JobTests.Call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// 玩家工作中尚無測試的部分: 經由畫面所呼叫的遊戲程式來跑, 如程式自己接上它們的方式。
// 預製物不在專案裡: 畫面只需走訪的節點由測試照 transform.Find 的路徑搭出 (ScreenTests.Node);
// 只在對話框 (MessageDialog) 的回答或狀態機的下一步才會呼叫到的私有方法, 以反射照那個回答呼叫。
public class JobTests : IDisposable
{
    /// <summary>
    /// Folder from NewDataPath for this test; Dispose deletes it recursively, so settings or
    /// battle-step files written under it are gone before the next test.
    /// </summary>
    readonly string m_dataPath;

    /// <summary>
    /// The data path is set before player settings are applied, so ApplyPlayerSettings and every
    /// later save use this test's empty folder rather than one left by another test.
    /// </summary>
    public JobTests()
    {
        m_dataPath = NewDataPath();
        PlayerLoopHost.Reset();
        Macro.InitializeAllDB();
        MainGameRoot.ApplyPlayerSettings();
        // 資源包 (Sprite_Init 的資源包步驟載入) 是空白的替身
        MainGameRoot.s_ab_Sound = AssetBundle.LoadFromMemory(new byte[0]);
        MainGameRoot.s_ab_Updatable = AssetBundle.LoadFromMemory(new byte[0]);
    }

    /// <summary>
    /// Clears the statics these tests assign (game data, recovered steps, battle handler) and
    /// removes the per-test folder.
    /// </summary>
    public void Dispose()
    {
        PlayerLoopHost.Reset();
        MainGameRoot.s_gameData = null;
        MainGameRoot.s_recoverStep = null;
        BattleRoot.s_battleHandler = null;
        // The existence check skips the delete when nothing created the folder during the test.
        if (Directory.Exists(m_dataPath))
            Directory.Delete(m_dataPath, true);
    }

    // 玩家的檔案 (Application.persistentDataPath) 放在每個測試自己的資料夾
    internal static string NewDataPath()
    {
        // A GUID in "N" format is 32 hex digits with no hyphens, so each call yields a distinct
        // folder name under the system temp path; the folder itself isn't created here.
        string path = Path.Combine(Path.GetTempPath(), "lom-jobs-" + Guid.NewGuid().ToString("N"));
        // The environment variable is process-wide, so it holds for everything in the process
        // until the next NewDataPath call replaces it; JobServerTests uses the same helper.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
        return path;
    }

    /// <summary>
    /// Calls a non-public instance method by name with the given arguments; an unknown name makes
    /// GetMethod return null and Invoke then throws, and an exception thrown inside the method
    /// reaches the test wrapped in TargetInvocationException.
    /// </summary>
    internal static void Call(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
    }

    /// <summary>
    /// Steps the loop in fixed 0.05 s frames until the summed time reaches seconds, so 1f runs
    /// about 20 frames and 0.1f about 2; zero or less runs none.
    /// </summary>
    static void RunFrames(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.05f)
            PlayerLoopHost.RunFrame(0.05f);
    }

    // 戰鬥中的玩家: 輪到他時出手牌中第一張可出的牌 (Sprite_Card.Play), 直到出過 cards 張而再次等他出牌
    static void PlayUntil(BattleHandler handler, int cards)
    {
        // The 200000 cap ends the loop if the wanted point is never reached, and leaving
        // BS_PLAYING (the battle ended) also stops it, leaving callers to assert the state.
        for (int i = 0; i < 200000 && handler.m_battleState == BattleHandler.BattleState.BS_PLAYING; ++i)
        {
            // Each wait for a card either spends one of cards or returns; any other iteration
            // advances the battle with Update. With cards = 4 the loop plays four cards and
            // returns at the fifth wait.
            if (handler.m_battleController.IsWaitingForPlayingCard())
            {
                // Post-decrement tests the value before subtracting, so cards = 0 returns at the
                // first wait without playing anything.
                if (cards-- == 0) return;
                // Only the first playable card in the active caster's hand is played per wait, and
                // each wait counts against cards whether or not a card was played.
                foreach (Card c in handler.m_battleController.GetActiveCaster().m_hand.m_cards)
                    if (c.IsPlayable()) { Assert.True(handler.PlayCard(c)); break; }
            }
            else
                handler.Update();
        }
    }

    // 接續中斷的戰鬥: BattleRoot 定時把步驟存到 Temp/BattleSteps.hbt; 重開遊戲時 Sprite_Init.EnterGame 讀回,
    // 玩家答「是」(OnConfirmBattleRecover) 後進 Battle 場景, BattleRoot 以 RecoverBattle 重播到同一個局面; 戰鬥結束後清掉檔案
    [Fact]
    public void AnInterruptedBattleResumesFromItsSavedStepsFile()
    {
        // Intro stage built into game data with BuildGameData(stage, 5).
        StageData stage = DB_Level.s_stageDataMap[DataTableTests.INTRO_STAGE];
        MainGameRoot.SetPlayerData(new PlayerData());
        MainGameRoot.s_gameData = DataTableTests.BuildGameData(stage, 5);
        // SaveBattleSteps takes no arguments, so the battle to save is placed in
        // BattleRoot.s_battleHandler first.
        BattleRoot.s_battleHandler = new BattleHandler(false, true);
        Assert.True(BattleRoot.s_battleHandler.InitializeBattle(MainGameRoot.s_gameData));
        BattleRoot.s_battleHandler.BeginBattle();
        PlayUntil(BattleRoot.s_battleHandler, 4);
        BattleHandler first = BattleRoot.s_battleHandler;
        Assert.Equal(BattleHandler.BattleState.BS_PLAYING, first.m_battleState);
        // Four played cards give four recorded steps, the count later compared against the replay.
        Assert.Equal(4, first.m_steps.Count);
        // Writes the steps file at GetStepBackupPath, which is read back below as a StepData.
        BattleRoot.SaveBattleSteps();

        // 遊戲重新啟動
        MainGameRoot.s_gameData = null;
        // With both statics cleared, the file on disk is the only state carried into the simulated
        // relaunch.
        BattleRoot.s_battleHandler = null;
        BattleRoot.StepData saved = MainGameRoot.GetStepBackupPath().LoadJsonData<BattleRoot.StepData>();
        // A seed above -1 marks a file that holds a battle; after ClearBattleSteps the seed reads
        // -1.
        Assert.True(saved != null && saved.m_seed > -1);
        // Passes true and the loaded data to the private dialog handler, as a "yes" answer would;
        // the asserts then check that it copied the steps into s_recoverStep, locked auto combat
        // and queued the Battle scene.
        Call(new GameObject("Init").AddComponent<Sprite_Init>(), "OnConfirmBattleRecover", true, saved);
        Assert.Equal(first.m_steps, MainGameRoot.s_recoverStep);
        Assert.True(MainGameRoot.s_lockAutoCombat);
        Assert.Equal("Battle", MainGameRoot.s_nextScene);

        // Replay builds a new battle from the restored game data and steps and compares it with
        // the first handler; after four cards the player is again waiting to play.
        Assert.True(Replay(first, MainGameRoot.s_gameData, MainGameRoot.s_recoverStep).m_battleController.IsWaitingForPlayingCard());

        // ProgressManager.OnToDoCommitting 清掉步驟: 下次啟動不再詢問
        BattleRoot.ClearBattleSteps();
        // After clearing, the file still loads as a StepData, with seed -1.
        Assert.Equal(-1, MainGameRoot.GetStepBackupPath().LoadJsonData<BattleRoot.StepData>().m_seed);

        // 一對二、可復活的戰鬥: 玩家陣營的施法者死亡時 ProgressManager.OnBringAlive 問玩家, 他答「是」;
        // 重播時存下的復活步驟只回答玩家陣營, 敵人照樣死去
        GameData team = BattleTests.MakeGameData(BattleType.BT_NvM, new List<CasterSlotType> { BattleTests.MAIN_HUMAN, CasterSlotType.CST_FIX_ENEMY, CasterSlotType.CST_FIX_ENEMY }, 1, 300f, new List<int> { 1, 0, 0 });
        // Resurrection is switched on directly in the static stage map entry that the team's
        // m_stageID points to.
        DB_Level.s_stageDataMap[team.m_stageID].m_resurrectable = true;
        // Slot 1 is the first CST_FIX_ENEMY in the slot list built above; its starting life is set
        // to 400.
        team.m_slotDataList[1].m_fixData.m_initLife = 400f;
        first = new BattleHandler(false, true);
        Assert.True(first.InitializeBattle(team));
        // Registered before BeginBattle so every PreBringAlive event in this battle gets
        // AnswerYesForThePlayer.
        first.RegisterEvent(BattleEventType.BE_Caster_PreBringAlive, first.m_battle, AnswerYesForThePlayer);
        first.BeginBattle();
        // Within 14 cards a player caster dies and is revived in this setup, which the next assert
        // checks through the recorded STEP_BRING_ALIVE.
        PlayUntil(first, 14);
        Assert.Contains(BattleHandler.STEP_BRING_ALIVE, first.m_steps);
        // Replaying the full list must reproduce the state including m_recurrectCount.
        Replay(first, team, first.m_steps);

        // 存檔時正問著玩家要不要復活 (步驟停在他回答之前): 重播完時再問他一次, 他答「是」便復活, 之後與沒中斷的戰鬥相同
        int prompt = first.m_steps.IndexOf(BattleHandler.STEP_BRING_ALIVE);
        // prompt is the index of the first STEP_BRING_ALIVE, so GetRange(0, prompt) keeps every
        // step before the answer; if it sits at index 9, steps 0 to 8 are replayed and the answer
        // is not.
        var resumed = new BattleHandler(false, false);
        Assert.True(resumed.InitializeBattle(team));
        // Counts only prompts raised for the player team; enemy deaths still get R_OK from
        // AnswerYesForThePlayer but aren't counted.
        int asked = 0;
        resumed.RegisterEvent(BattleEventType.BE_Caster_PreBringAlive, resumed.m_battle, delegate(BattleObject invoker, BattleEventDesc desc, object data)
        {
            if (((Caster)invoker).m_team.m_teamID == TeamID.TID_PLAYER) asked++;
            return AnswerYesForThePlayer(invoker, desc, data);
        });
        int recovered = -1;
        // The finish callback receives the number of replayed steps and restores the full event
        // mask; until then only Normal events run.
        resumed.RegisterBattleFinishRecoveringHandler(delegate(int index) { recovered = index; resumed.EventTypeMask = BattleEvent.EventTypeMask.All; });
        // The mask is narrowed before RecoverBattle so the whole replay runs with Normal events
        // only, the same sequence Replay uses.
        resumed.EventTypeMask = BattleEvent.EventTypeMask.Normal;
        resumed.RecoverBattle(first.m_steps.GetRange(0, prompt));
        // Update is pumped until the finish callback fires, capped at 200000 iterations.
        for (int i = 0; i < 200000 && recovered < 0; ++i)
            resumed.Update();
        // Recovery stops at the prefix length, then the prompt is raised once more live, answered
        // yes, counted in m_recurrectCount, and the main player is alive.
        Assert.Equal(prompt, recovered);
        Assert.Equal(1, asked);
        Assert.Equal(1, resumed.m_recurrectCount);
        Assert.False(resumed.m_battleController.GetMainPlayer().m_dead);
        // The remaining 14 - prompt cards bring the resumed battle to the same point as the
        // uninterrupted one, so step lists and states must be equal.
        PlayUntil(resumed, 14 - prompt);
        Assert.Equal(first.m_steps, resumed.m_steps);
        Assert.Equal(first.m_battleState, resumed.m_battleState);
    }

    // 戰鬥中離開 Battle 場景: 戰鬥執行緒在畫面的事件處理 (Reclaim) 上等著時, BattleRoot.OnDestroy 要放開它
    [Fact]
    public void LeavingTheBattleSceneReleasesTheWaitingBattleThread()
    {
        MainGameRoot.SetPlayerData(new PlayerData());
        MainGameRoot.s_gameData = DataTableTests.BuildGameData(DB_Level.s_stageDataMap[DataTableTests.INTRO_STAGE], 5);
        // The skin bundle slot is filled from an empty byte array, as the constructor does for the
        // sound and updatable bundles.
        MainGameRoot.s_ab_Skin = AssetBundle.LoadFromMemory(new byte[0]);
        // The Input Manager object gets a BoxCollider and a Mask child with TweenAlpha before
        // InputManager is added.
        GameObject input = new GameObject("Input Manager", typeof(BoxCollider));
        ScreenTests.Node(input.transform, "Mask", typeof(TweenAlpha));
        input.AddComponent<InputManager>();
        // Battle object with the four spawn and pool child nodes, built before BattleRoot is
        // added.
        GameObject battle = new GameObject("Battle");
        foreach (string node in new[] { "AllySpawn", "EnemySpawn", "PlayerPool", "EnemyPool" })
            ScreenTests.Node(battle.transform, node);
        BattleRoot root = battle.AddComponent<BattleRoot>();

        // Reclaim(root) runs on its own thread; IsBackground keeps a thread still blocked at the
        // end from holding the process open.
        var battleThread = new System.Threading.Thread(delegate() { BattleRoot.Reclaim(root); });
        battleThread.IsBackground = true;
        battleThread.Start();
        // Join(200) returning false shows the thread is still waiting after 200 ms.
        Assert.False(battleThread.Join(200));
        // Loading Main destroys the scene's objects, so BattleRoot.OnDestroy runs; the waiter must
        // then finish within five seconds.
        PlayerLoopHost.LoadLevelNow("Main");
        Assert.True(battleThread.Join(5000));
    }

    /// <summary>
    /// PreBringAlive answer: R_CONFIRMED for a caster on TID_PLAYER, R_OK for any other team; the
    /// cast throws if the invoker isn't a Caster.
    /// </summary>
    static Response AnswerYesForThePlayer(BattleObject invoker, BattleEventDesc desc, object data)
    {
        return ((Caster)invoker).m_team.m_teamID == TeamID.TID_PLAYER ? Response.R_CONFIRMED : Response.R_OK;
    }

    // BattleRoot.Awake/Update: 只跑邏輯事件重播 (ProgressManager 也註冊著), 重播完畢時交還給畫面; 局面與中斷時相同
    static BattleHandler Replay(BattleHandler first, GameData gameData, List<byte> steps)
    {
        // Builds a new handler from the given game data, registers the same resurrection answer,
        // and replays steps under the Normal mask until the finish callback reports an index.
        var second = new BattleHandler(false, false);
        Assert.True(second.InitializeBattle(gameData));
        second.RegisterEvent(BattleEventType.BE_Caster_PreBringAlive, second.m_battle, AnswerYesForThePlayer);
        int recovered = -1;
        second.RegisterBattleFinishRecoveringHandler(delegate(int index) { recovered = index; second.EventTypeMask = BattleEvent.EventTypeMask.All; });
        second.EventTypeMask = BattleEvent.EventTypeMask.Normal;
        second.RecoverBattle(steps);
        for (int i = 0; i < 200000 && recovered < 0; ++i)
            second.Update();

        // The reported index must equal the first handler's step count, so Replay only passes when
        // steps is that battle's whole list.
        Assert.Equal(first.m_steps.Count, recovered);
        Assert.Equal(first.m_steps, second.m_steps);
        Assert.Equal(first.m_battleState, second.m_battleState);
        Assert.Equal(first.m_recurrectCount, second.m_recurrectCount);
        // Per caster compares death, life, mana and the hand and library sizes; which cards they
        // hold is not compared.
        for (int i = 0; i < first.m_battleController.GetCasterCount(); ++i)
        {
            Caster a = first.m_battleController.GetCaster(i), b = second.m_battleController.GetCaster(i);
            Assert.Equal(a.m_dead, b.m_dead);
            Assert.Equal(a.m_life, b.m_life);
            Assert.Equal(a.m_mana, b.m_mana);
            Assert.Equal(a.m_hand.m_cards.Count, b.m_hand.m_cards.Count);
            Assert.Equal(a.m_library.m_cards.Count, b.m_library.m_cards.Count);
        }
        return second;
    }

    // Init 場景的 Sprite_Init, 狀態機停在 state 之前 (前面的步驟: 版本檢查、資源包、登入)
    static Sprite_Init InitScreen(string state)
    {
        // Background and Activity start inactive, so a shown Activity proves Announce switched it
        // on.
        Transform init = new GameObject("Init").transform;
        ScreenTests.Node(init, "Background").gameObject.SetActive(false);
        ScreenTests.Node(init, "Activity", typeof(UIEventListener)).gameObject.SetActive(false);
        ScreenTests.Node(init, "Activity/TextFrame/Skip", typeof(UIEventListener));
        ScreenTests.Node(init, "Activity/TextFrame/Skip/Check", typeof(UISprite));
        ScreenTests.Node(init, "Activity/OuterPanel/ImageFrame/Panel/Image", typeof(UI2DSprite));
        foreach (string text in new[] { "Text0", "Text1" })
        {
            ScreenTests.Node(init, "Activity/TextFrame/" + text + "/Title", typeof(UILabel));
            ScreenTests.Node(init, "Activity/TextFrame/" + text + "/Content", typeof(UILabel));
        }
        Sprite_Init script = init.gameObject.AddComponent<Sprite_Init>();
        // Sets the private m_currentState from the state name, so the next frame runs that step;
        // Enum.Parse throws for a name not in the enum.
        FieldInfo field = typeof(Sprite_Init).GetField("m_currentState", BindingFlags.Instance | BindingFlags.NonPublic);
        field.SetValue(script, Enum.Parse(field.FieldType, state));
        return script;
    }

    // 活動跑馬燈: Sprite_Init.Announce 只顯示現在有效的 Flash 活動; 勾「今日不再顯示」後, 到隔天前啟動都直接進主畫面
    [Fact]
    public void AnnounceShowsTodaysFlashesUntilSkippedForTheDay()
    {
        // One frame runs the ToAnnounce step.
        Transform init = InitScreen("ToAnnounce").transform;
        PlayerLoopHost.RunFrame(0.05f);
        // The test expects exactly one Flash activity active at the current UTC time.
        List<ActivityField> flashes = DB_Activity.GetActiveActivities(DateTime.UtcNow, ActivityField.ActivityType.Flash);
        Assert.Single(flashes);
        Assert.True(init.Find("Activity").gameObject.activeSelf);
        Assert.Equal(flashes[0].m_title, init.Find("Activity/TextFrame/Text0/Title").GetComponent<UILabel>().text);
        // The {Time_String} token must be replaced in the shown content.
        Assert.DoesNotContain("{Time_String}", init.Find("Activity/TextFrame/Text0/Content").GetComponent<UILabel>().text);

        // A Skip click checks the box, sets the don't-show flag and stores the next day from now
        // as the next time to show.
        ScreenTests.Click(init, "Activity/TextFrame/Skip");
        Assert.Equal("CheckOn", init.Find("Activity/TextFrame/Skip/Check").GetComponent<UISprite>().spriteName);
        Assert.True(MainGameRoot.s_playerSettings.m_dontShowFlash);
        Assert.Equal(TimeUtility.FindNextDay(DateTime.UtcNow), MainGameRoot.s_playerSettings.m_nextTimeToShow);

        // 點一下看下一則; 沒有了就進主畫面
        RunFrames(1f);
        // About one second of frames passes before the click; with the single flash shown, the
        // click moves on to Main.
        ScreenTests.Click(init, "Activity");
        PlayerLoopHost.RunFrame(0.05f);
        Assert.Equal("Main", MainGameRoot.s_nextScene);

        // 同一天再啟動: 直接進主畫面, 不顯示活動
        MainGameRoot.s_nextScene = null;
        // A second Init in the same process reads the settings saved by the skip, so Announce goes
        // straight to Main with Activity left hidden.
        init = InitScreen("ToAnnounce").transform;
        RunFrames(0.1f);
        Assert.False(init.Find("Activity").gameObject.activeSelf);
        Assert.Equal("Main", MainGameRoot.s_nextScene);
    }

    // 教學課程: Sprite_TutorialRoot 依已完成的課程 (PlayerData 旗標 0..5) 關掉下一課之後的節點;
    // 點 Sprite_TutorialNode 以課程關卡的固定角色建 GameData, 帶教學模組與完成旗標, 進 Battle; BattleRoot 以它開戰
    [Fact]
    public void ATutorialNodeBuildsItsBattle()
    {
        Transform root = new GameObject("Tutorial").transform;
        // Six nodes, indexes 0 to 5, each with Complete and Label children.
        for (int i = 0; i < 6; ++i)
        {
            Transform node = ScreenTests.Node(root, "TutorialNode_" + i, typeof(UISprite), typeof(BoxCollider2D), typeof(UIEventListener));
            ScreenTests.Node(node, "Complete");
            ScreenTests.Node(node, "Label", typeof(UILabel));
            node.gameObject.AddComponent<Sprite_TutorialNode>().m_index = i;
        }
        PlayerData player = new PlayerData();
        // Only lesson 0 is complete, so node 1 is the next lesson: node 0 shows Complete, node 1
        // keeps its collider, node 2 onward have colliders disabled.
        player.SetFlag(PlayerData.Flags.PF_Tutorial_0_Complete);
        MainGameRoot.SetPlayerData(player);
        root.gameObject.AddComponent<Sprite_TutorialRoot>().Setup(player);
        PlayerLoopHost.RunFrame(0.05f);

        Assert.True(root.Find("TutorialNode_0/Complete").gameObject.activeSelf);
        Assert.False(root.Find("TutorialNode_1/Complete").gameObject.activeSelf);
        Assert.True(root.Find("TutorialNode_1").GetComponent<BoxCollider2D>().enabled);
        Assert.False(root.Find("TutorialNode_2").GetComponent<BoxCollider2D>().enabled);

        // Node 1 maps to the second stage of the first tutorial chapter.
        StageData stage = DB_Level.s_levelData.m_tutorial.m_chapterList[0].m_stageList[1];
        Assert.Equal(stage.m_name, root.Find("TutorialNode_1/Label").GetComponent<UILabel>().text);
        ScreenTests.Click(root, "TutorialNode_1");
        GameData gameData = MainGameRoot.s_gameData;
        Assert.Equal(stage.m_id, gameData.m_stageID);
        Assert.Equal("Prefabs/Battle/Tutorial/Tutorial_1", gameData.m_module);
        // The module parameter is lesson 1's completion flag, matching node index 1.
        Assert.Equal((int)PlayerData.Flags.PF_Tutorial_1_Complete, gameData.m_moduleParam);
        Assert.Equal("Battle", MainGameRoot.s_nextScene);

        // Initialising a handler from the built data checks it is usable; the caster count equals
        // the stage's slot descriptor count.
        var handler = new BattleHandler(false, false);
        Assert.True(handler.InitializeBattle(gameData));
        Assert.Equal(stage.m_slotDescriptors.Count, handler.m_battleController.GetCasterCount());
    }

    // 自動戰鬥與戰鬥速度: 戰鬥畫面的 ControlOption。未通關的關卡鎖住自動戰鬥 (顯示鎖, 點了不變);
    // 速度鈕改 Time.timeScale 並存進玩家設定。解鎖後的自動出牌與暫停經 BattleRoot 的 InputManager (戰鬥畫面預製物): 只照程式走過
    [Fact]
    public void BattleControlsKeepAutoCombatLockedAndSaveTheSpeed()
    {
        // Auto combat is locked and auto play off before ControlOption starts, so the initially
        // inactive Lock node must be shown by it.
        MainGameRoot.s_lockAutoCombat = true;
        MainGameRoot.s_playerSettings.m_autoPlay = false;
        Transform control = new GameObject("ControlOption", typeof(UIEventListener)).transform;
        ScreenTests.Node(control, "Board", typeof(UIEventListener));
        ScreenTests.Node(control, "Option/AI/Lock").gameObject.SetActive(false);
        foreach (string button in new[] { "AI", "Acc0", "Acc2", "Acc4", "Pause" })
            ScreenTests.Node(control, "Option/" + button, typeof(UISprite), typeof(UIEventListener));
        control.gameObject.AddComponent<ControlOption>();
        PlayerLoopHost.RunFrame(0.05f);

        Assert.True(control.Find("Option/AI/Lock").gameObject.activeSelf);
        // A click on AI while locked leaves m_autoPlay false.
        ScreenTests.Click(control, "Option/AI");
        Assert.False(MainGameRoot.s_playerSettings.m_autoPlay);

        // Acc4 sets timeScale to 4, turns its sprite white and saves Speed4x to the settings file
        // in the per-test folder.
        ScreenTests.Click(control, "Option/Acc4");
        Assert.Equal(4f, Time.timeScale);
        Assert.Equal(Color.white, control.Find("Option/Acc4").GetComponent<UISprite>().color);
        Assert.Equal(PlayerSettings.BattleSpeed.Speed4x, IOExtensions.LoadJsonData<PlayerSettings>(MainGameRoot.GetPlayerSettingsPath()).m_battleSpeed);
        // Acc0 brings timeScale back to 1, which is global engine state that would otherwise carry
        // into later tests.
        ScreenTests.Click(control, "Option/Acc0");
        Assert.Equal(1f, Time.timeScale);
        // Dispose doesn't reset s_lockAutoCombat, so it is cleared here.
        MainGameRoot.s_lockAutoCombat = false;
    }

    // 戰鬥中的故事對話: BattleRoot.Start 依關卡的 m_dialog 以型別名稱建出 Dialog_* 元件, 它的 Start 建出指令樹:
    // 對話後是「開戰」(BattleRoot 等 OnFinishDialog 才開戰), 再等戰鬥結束。播放要對話遮罩 (Prefabs/Tool/MaskTool 預製物), 只照程式走過
    [Fact]
    public void StoryDialogsOfTheStagesBuildTheirInstructionTrees()
    {
        // Any player works; this one uses the lowest character ID in the character map.
        MainGameRoot.SetPlayerData(new DataExaminer().RequestNewPlayerData(DB_Character.CharacterMap.Keys.Min(), "Tester", 1, false));
        int dialogs = 0;
        foreach (StageData stage in DB_Level.s_stageDataMap.Values)
        {
            // Stages without m_dialog are skipped; exactly four stages must have one.
            if (stage.m_dialog == null) continue;
            dialogs++;
            MainGameRoot.s_gameData = DataTableTests.BuildGameData(stage, 0);
            BattleRoot.s_battleHandler = new BattleHandler(false, false);
            Assert.True(BattleRoot.s_battleHandler.InitializeBattle(MainGameRoot.s_gameData));

            // BattleRoot: System.Type.GetType(名稱) 在它自己的組件中找
            Type type = typeof(BattleRoot).Assembly.GetType(stage.m_dialog);
            Assert.True(type != null, stage.m_dialog);
            GameObject dialogObject = new GameObject();
            dialogObject.AddComponent(type);
            Dialog_Base dialog = dialogObject.GetComponent<Dialog_Base>();
            // The finish delegate is added before the frame in which the dialog's Start builds the
            // tree.
            dialog.AddFinishDelegate(delegate { });
            PlayerLoopHost.RunFrame(0.05f);

            var steps = new List<string>();
            // Reads the private m_instruction root and follows the first child at each level,
            // recording each child's data type name, so only the main path of the tree is checked.
            var node = (Dialog_Base.NTree)typeof(Dialog_Base).GetField("m_instruction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            for (; node.GetChildCount() > 0; node = node.GetChild(0))
                steps.Add(node.GetChild(0).m_data.GetType().Name);
            // BeginBattleInstruction must come after at least one earlier step (index above 0), be
            // followed directly by WaitForEndInstruction, and the path must end with
            // GiveBackInstruction.
            int begin = steps.IndexOf("BeginBattleInstruction");
            Assert.True(begin > 0, stage.m_dialog);
            Assert.Equal("WaitForEndInstruction", steps[begin + 1]);
            Assert.Equal("GiveBackInstruction", steps[steps.Count - 1]);
            // Destroying each dialog object keeps dialogs from piling up across iterations.
            UnityEngine.Object.Destroy(dialogObject);
        }
        Assert.Equal(4, dialogs);
    }

    // 暫停與重新啟動: 轉到背景 (OnApplicationPause) 時存下玩家設定; RestartApplication 照結束時收尾 (存設定、關伺服器),
    // 經載入畫面 (Sprite_Loading) 回到 Init, MainGameRoot 重新初始化 (新的伺服器物件, 設定由檔案讀回)。
    // 結束 (Esc, OnApplicationQuit) 在 StartTests; 伺服器錯誤 (ShowServerError、ServerAccessDeny) 只開對話框預製物: 只照程式走過
    [Fact]
    public void PauseSavesTheSettingsAndRestartInitialisesTheGameAgain()
    {
        // Each time LoadingScreen loads, builds the nodes Sprite_Loading looks up; the object
        // stays inactive while the component and its background are added, then is activated.
        PlayerLoopHost.LevelLoaded += delegate(string level)
        {
            if (level != "LoadingScreen") return;
            GameObject loading = new GameObject("LoadingScreen", typeof(UIProgressBar));
            loading.SetActive(false);
            ScreenTests.Node(loading.transform, "Tips", typeof(UILabel));
            ScreenTests.Node(loading.transform, "Label", typeof(UILabel));
            loading.AddComponent<Sprite_Loading>().m_background = ScreenTests.Node(loading.transform, "Background", typeof(UISprite)).GetComponent<UISprite>();
            loading.SetActive(true);
        };
        GameServerFixture gameServer = new GameServerFixture();
        try
        {
            BasicServer server = gameServer.Connect();   // MainGameRoot 的伺服器也連到這個替身 (LOM_SERVER)
            // Starts the game loop; five 0.05 s frames run startup.
            UnityHost.Begin();
            UnityHost.RunFrames(5, 0.05f);
            PlayerSettings settings = MainGameRoot.s_playerSettings;
            // Flipping the flag makes the saved value checkable: the file must hold the new value
            // right after pause.
            settings.m_autoPlay = !settings.m_autoPlay;
            PlayerLoopHost.SetApplicationPause(true);
            Assert.Equal(settings.m_autoPlay, IOExtensions.LoadJsonData<PlayerSettings>(MainGameRoot.GetPlayerSettingsPath()).m_autoPlay);

            // Restart closes the server at once (GetServer returns null); ten frames later Init is
            // loaded with a new server and a new settings object whose values came back from the
            // file.
            MainGameRoot.RestartApplication();
            Assert.Null(ServerFactory.GetServer());
            UnityHost.RunFrames(10, 0.05f);
            Assert.Equal("Init", Application.loadedLevelName);
            Assert.NotNull(ServerFactory.GetServer());
            Assert.NotSame(settings, MainGameRoot.s_playerSettings);
            Assert.Equal(settings.m_autoPlay, MainGameRoot.s_playerSettings.m_autoPlay);

            // 重開後登入的玩家在飾品畫面戴上戒指 (OnJewelryClicked), 關掉畫面 (OnDisable) 時提交到伺服器
            InviteType invite = InviteType.None;
            // A player created directly on the server connection from Connect, then given one ring
            // so the client can equip it.
            Guid guid = server.RequestNewPlayerData(DB_Character.CharacterMap.Keys.Min(), "重開", ref invite).PlayerGuid;
            JewelryField ring = DB_Jewelry.JewelryMap.Values.First(f => f.m_equipSlot == PassiveSlot.PS_Ring);
            server.GiveJewelry(guid, ring.m_id, 1);
            MainGameRoot.SetPlayerData(ServerFactory.GetServer().RequestOldPlayerData(guid));
            GameObject screen = new GameObject("Jewelry");
            screen.SetActive(false);
            Sprite_JewelryOpt jewelry = screen.AddComponent<Sprite_JewelryOpt>();
            // Equipping edits a clone; the edited list and m_equipEdited are written into the
            // screen's private fields, the state a ring click would leave, before OnDisable
            // commits it.
            JewelryListData edited = MainGameRoot.s_playerData.CurrentCharacter.EquippedJewelry.Clone();
            Assert.True(MainGameRoot.s_playerData.CurrentCharacter.EquipJewelry(edited, ring.m_equipSlot, ring.m_id, 1));
            typeof(Sprite_JewelryOpt).GetField("m_newEquippedJewelry", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(jewelry, edited);
            typeof(Sprite_JewelryOpt).GetField("m_equipEdited", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(jewelry, true);
            Call(jewelry, "OnDisable");
            // Flattens the server's equipped jewelry lists and checks the key for the ring at
            // level 1 is among them.
            Assert.Contains(JewelryData.GetKeyFromIDLevel(ring.m_id, 1), server.RequestOldPlayerData(guid).CurrentCharacter.EquippedJewelry.ToDoubleList().SelectMany(l => l));
            UnityHost.End();
        }
        finally
        {
            gameServer.Dispose();
            // MainGameRoot 的靜態狀態屬於一個行程: 還原成新行程的樣子, 之後的啟動 (StartTests) 才會重新初始化
            typeof(MainGameRoot).GetField("s_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            // Runs even when the test fails, so no server from this test stays open for the next.
            ServerFactory.CloseServer();
        }
    }
}

// 需要遊戲伺服器的玩家工作: 用戶端照畫面的方式以 ServerFactory 的伺服器 (EntityServer → 替身) 連線
[Collection("LOM_SERVER")]
public class JobServerTests : IClassFixture<GameServerFixture>, IDisposable
{
    /// <summary>
    /// Server from ServerFactory; tests call it to set up data and to read back what the client
    /// committed.
    /// </summary>
    readonly BasicServer m_server;
    readonly string m_dataPath;

    /// <summary>
    /// Connects the fixture, closes any server left from earlier tests and creates a fresh
    /// EntityServer, initialised with false.
    /// </summary>
    public JobServerTests(GameServerFixture fixture)
    {
        m_dataPath = JobTests.NewDataPath();
        PlayerLoopHost.Reset();
        MainGameRoot.ApplyPlayerSettings();
        MainGameRoot.s_ab_Sound = AssetBundle.LoadFromMemory(new byte[0]);
        fixture.Connect();
        ServerFactory.CloseServer();
        m_server = ServerFactory.CreateServer(ServerWorkingType.EntityServer);
        m_server.Initialize(false);
    }

    /// <summary>
    /// Also clears reward data, which the commit tests set through ProgressManager.
    /// </summary>
    public void Dispose()
    {
        PlayerLoopHost.Reset();
        ServerFactory.CloseServer();
        MainGameRoot.s_gameData = null;
        MainGameRoot.ClearRewardData();
        if (Directory.Exists(m_dataPath))
            Directory.Delete(m_dataPath, true);
    }

    // 新玩家登入後的狀態 (MainGameRoot.SetPlayerData)
    PlayerData LogIn(string name, string inviteCode = null)
    {
        InviteType invite = InviteType.None;
        // Creates a new player with the lowest character ID and the given name; the invite code is
        // passed through and invite receives the server's result.
        PlayerData player = m_server.RequestNewPlayerData(DB_Character.CharacterMap.Keys.Min(), name, ref invite, inviteCode);
        Assert.NotNull(player);
        MainGameRoot.SetPlayerData(player);
        return player;
    }

    /// <summary>
    /// Fetches the server's stored player data for the player's GUID, used to compare client state
    /// with what the server saved.
    /// </summary>
    PlayerData Reload(PlayerData player)
    {
        return m_server.RequestOldPlayerData(player.PlayerGuid);
    }

    // 綁定 Facebook / Twitter: 設定→綁定 (Sprite_Bind) 經 FacebookTools 與 SocialBindingTools 登入; 這裡沒有人登入得了,
    // 登入以取消/失敗結束, 工具不再忙碌 (可再按), 伺服器上沒有綁定
    [Fact]
    public void SocialBindingIsCancelledAndBindsNothing()
    {
        PlayerData player = LogIn("綁定");
        Transform bind = new GameObject("Bind").transform;
        ScreenTests.Node(bind, "Facebook", typeof(UIEventListener));
        ScreenTests.Node(bind, "Twitter", typeof(UIEventListener));
        bind.gameObject.AddComponent<Sprite_Bind>();
        PlayerLoopHost.RunFrame(0.05f);

        // Both clicks end with no Facebook ID and neither tool busy, so they could be pressed
        // again.
        ScreenTests.Click(bind, "Facebook");
        ScreenTests.Click(bind, "Twitter");
        Assert.True(Facebook.Unity.FB.IsInitialized);
        Assert.Null(FacebookTools.FBID);
        Assert.False(FacebookTools.GetInstance().IsProcess());
        Assert.False(SocialBindingTools.GetInstance().IsProcess());
        // Reads PF_HasBinding from the server's data, where it stays unset.
        Assert.False(Reload(player).HasFlag(PlayerData.Flags.PF_HasBinding));
    }

    // 主畫面的邀請獎勵: 被邀請的玩家到了 30 級以上, 主畫面 (Sprite_UIController) 開啟時向伺服器領邀請獎勵,
    // 雙方各得一封附 5 石頭的信; 已領過就不再請求。等級鎖與「!」標記掛的是預製物 (LockLevel、Exclamation), 只照程式走過
    [Fact]
    public void MainMenuClaimsTheInvitationRewardOnce()
    {
        PlayerData inviter = LogIn("邀請人");
        // The invite code is the inviter's ID passed through MyHash.HashIntToString, the same
        // string the invitation page shows.
        PlayerData invited = LogIn("受邀人", MyHash.HashIntToString((int)inviter.PlayerID));
        // A large exp grant lifts the invited player to level 40 or more, past the level 30
        // threshold.
        Assert.True(m_server.GiveExp(invited.PlayerGuid, 10000000));
        invited = Reload(invited);
        Assert.True(invited.Level >= 40);
        MainGameRoot.SetPlayerData(invited);

        Transform main = new GameObject("Main").transform;
        foreach (string option in new[] { "Option01", "Option02", "Option05", "Option06" })
            ScreenTests.Node(main, "MainOptions/" + option, typeof(UIEventListener));
        ScreenTests.Node(main, "MainPanel/V_Social/Options/Scroll/Mailbox");
        ScreenTests.Node(main, "MainPanel/V_Social/Options/Scroll/FriendRequest");
        // Adding the controller to an active object claims the reward at once; the asserts run
        // without stepping a frame.
        main.gameObject.AddComponent<Sprite_UIController>();

        Assert.True(MainGameRoot.s_playerData.HasFlag(PlayerData.Flags.PF_HasInviteReward));
        // Counts mails in the reloaded data whose attachment is a Stone with param 5.
        Func<PlayerData, int> stoneMails = p => Reload(p).MailList.Count(m => m.m_attachment != null && m.m_attachment.m_type == ItemType.Stone && m.m_attachment.m_param == 5);
        Assert.Equal(1, stoneMails(invited));
        Assert.Equal(1, stoneMails(inviter));

        // 再開一次主畫面: 不再領
        main.gameObject.SetActive(false);
        main.gameObject.SetActive(true);
        Assert.Equal(1, stoneMails(invited));
        Assert.True(Reload(invited).HasFlag(PlayerData.Flags.PF_HasInviteReward));
    }

    // 新手導覽: DirectorRoot 依 PlayerData 旗標選第一個待進行的導覽。新玩家先是序章: 向伺服器登記序章旗標與
    // 第一場戰鬥, 帶故事對話直接進 Battle, 其餘導覽等著; 序章之後再進主畫面是「進遊戲」導覽 (Director_Start)
    [Fact]
    public void GuidedToursStartWithTheIntroBattle()
    {
        PlayerData player = LogIn("導覽");
        MainGameRoot.s_initializedDatabase = true;
        GameObject director = new GameObject("Director");
        // Adding DirectorRoot picks the intro right away: the asserts run without a frame, and no
        // tour child object is created for it.
        director.AddComponent<DirectorRoot>();

        StageData intro = DB_Level.s_stageDataMap[DataTableTests.INTRO_STAGE];
        Assert.Equal(intro.m_id, MainGameRoot.s_gameData.m_stageID);
        Assert.Equal(intro.m_dialog, MainGameRoot.s_gameData.m_dialog);
        Assert.True(MainGameRoot.s_lockAutoCombat);
        Assert.Equal("Battle", MainGameRoot.s_nextScene);
        Assert.Equal(0, director.transform.childCount);
        Assert.True(Reload(player).HasFlag(PlayerData.Flags.PF_Director_Intro));

        // 戰鬥後回到主畫面 (場景換掉時 DirectorRoot 跟著結束)
        PlayerLoopHost.RunFrame(0.05f);
        director = new GameObject("Director");
        director.AddComponent<DirectorRoot>();
        // With the intro flag now set, a new DirectorRoot creates exactly one child, the
        // Director_Start tour.
        Assert.Equal(1, director.transform.childCount);
        Assert.NotNull(director.GetComponentInChildren<Director_Start>());
        UnityEngine.Object.Destroy(director);   // 離開主畫面: DirectorRoot.OnDestroy 放開導覽
        PlayerLoopHost.RunFrame(0.05f);

        // 關卡的導覽 (其餘導覽都已完成), 完成一個 (CompleteDirector) 後再進主畫面才輪到下一個: 還沒打過 1v2 關卡時是 1v2 導覽;
        // 第一章打完、首領關卡還沒打過時是首領導覽; 22 級、有飾品、打過關卡 883865664 而戒指欄空著時是飾品導覽
        Assert.True(m_server.GiveExp(player.PlayerGuid, 10000000));
        Assert.True(m_server.GiveJewelry(player.PlayerGuid, DB_Jewelry.JewelryMap.Values.First(f => f.m_equipSlot == PassiveSlot.PS_Ring).m_id, 1));
        player = Reload(player);
        // Marks every director flag except the three under test as done, so only those tours
        // remain.
        player.SetFlag(PlayerData.Flags.PF_Director_All & ~(PlayerData.Flags.PF_Director_1v2 | PlayerData.Flags.PF_Director_Boss | PlayerData.Flags.PF_Director_Jewelry));
        MainGameRoot.SetPlayerData(player);
        // Adds a DirectorRoot, checks the chosen tour is a T, completes flag and destroys the root
        // with a frame, so each call makes a fresh choice; the calls below must follow this order.
        void Tour<T>(PlayerData.Flags flag) where T : Director_Base
        {
            director = new GameObject("Director");
            director.AddComponent<DirectorRoot>();
            Assert.NotNull(director.GetComponentInChildren<T>());
            DirectorRoot.CompleteDirector(flag);
            UnityEngine.Object.Destroy(director);
            PlayerLoopHost.RunFrame(0.05f);
        }
        Tour<Director_1v2>(PlayerData.Flags.PF_Director_1v2);
        // Completing every first-chapter stage moves the choice on to the boss tour.
        foreach (StageData stage in DB_Level.s_levelData.m_campaignData.m_chapterList[0].m_stageList)
            player.CompleteStage(stage);
        Tour<Director_Boss>(PlayerData.Flags.PF_Director_Boss);
        player.CompleteStage(DB_Level.s_stageDataMap[883865664]);
        Tour<Director_Jewelry>(PlayerData.Flags.PF_Director_Jewelry);
    }

    // Prefabs/Main/Level/Stage 與 Portrait: Sprite_Stage.SetData、Sprite_Slot、Sprite_Portrait 走訪的節點
    static Transform StageScreen(StageData stage)
    {
        // The portrait object is built and stored as the static portrait template before any slot
        // exists.
        Transform portrait = new GameObject("Portrait", typeof(LongPressListener), typeof(TweenPosition)).transform;
        ScreenTests.Node(portrait, "Sprite", typeof(UISprite));
        ScreenTests.Node(portrait, "Label", typeof(UILabel));
        ScreenTests.Node(portrait, "Label/AI", typeof(UISprite), typeof(BoxCollider2D), typeof(UIEventListener));
        ScreenTests.Node(portrait, "Label/G1");
        portrait.gameObject.AddComponent<Sprite_Portrait>();
        DataNodeBase.s_template_Portrait = portrait.gameObject;
        Transform screen = new GameObject("Stage").transform;
        // Three slots, each with Arrow and Target children created before its Sprite_Slot.
        foreach (string slot in new[] { "T1S0", "T1S1", "T2S0" })
        {
            ScreenTests.Node(screen, slot + "/Arrow", typeof(UISprite));
            ScreenTests.Node(screen, slot + "/Target");
            ScreenTests.Node(screen, slot, typeof(Sprite_Slot));
        }
        ScreenTests.Node(screen, "Title/Description", typeof(UILabel));
        ScreenTests.Node(screen, "LootFrame/Grid", typeof(UIGrid));
        ScreenTests.Node(screen, "Loot", typeof(UIEventListener));
        ScreenTests.Node(screen, "Auto/Lock");
        ScreenTests.Node(screen, "Auto", typeof(UISprite));
        Sprite_Stage stageScreen = screen.gameObject.AddComponent<Sprite_Stage>();
        // SetData with a DataNodeStage for the stage fills the screen; the returned root is what
        // the tests search.
        stageScreen.SetData(new DataNodeStage(stage));
        return screen;
    }

    // 選同伴: 首領關卡的同伴欄由玩家選人、AI 出手, Sprite_Stage 把它留空 (Sprite_Slot → Sprite_Portrait.SetEmptyData)。
    // 點它開的同伴選單 (Sprite_AllySelector) 是預製物 (Prefabs/Main/Level/AllySelector): 它的好友頁列出 RequestFriendData 的角色,
    // 選了就以那個回答回到欄位。確認時向伺服器登記戰鬥, 好友的角色在同伴欄; 贏了 ProgressManager 提交, 用了好友另得好友金幣
    [Fact]
    public void AFriendChosenForTheAllySlotFightsInTheBattle()
    {
        PlayerData friend = LogIn("戰友");
        PlayerData player = LogIn("隊長");
        // A request one way and acceptance the other way make the two players friends.
        Assert.True(m_server.AddFriendRequest(player.PlayerGuid, friend.PlayerID));
        Assert.True(m_server.AcceptFriendRequest(friend.PlayerGuid, player.PlayerID));
        Assert.True(m_server.UnlockLevel(player.PlayerGuid));   // 首領關卡在第二章
        player = Reload(player);
        MainGameRoot.SetPlayerData(player);
        Transform screen = StageScreen(DB_Level.s_stageDataMap[874634674]);
        Sprite_Stage stageScreen = screen.GetComponent<Sprite_Stage>();

        // Slot T1S1 holds the ally portrait, empty and forced to AI.
        Sprite_Portrait ally = screen.Find("T1S1").GetComponent<Sprite_Slot>().PortraitScript;
        Assert.True(ally.m_isEmpty);
        Assert.Equal(Sprite_Portrait.AIState.ForceOn, ally.m_isAI);

        // 同伴選單的好友頁: 選好友的角色
        CharacterPackData chosen = m_server.RequestFriendData(player.PlayerGuid).Single();
        // Calls the private selection callback with the friend's character data, true and the
        // friend's player ID, the answer the ally selector would give.
        JobTests.Call(ally, "OnFinishSelectCharacter", chosen.m_characterData, true, chosen.m_playerID);
        Assert.False(ally.m_isEmpty);

        stageScreen.OnConfirmClicked(null);
        Assert.Equal("Battle", MainGameRoot.s_nextScene);
        // Slot index 1 is the ally slot; it must carry the friend's player ID, TID and nickname.
        SlotData allySlot = MainGameRoot.s_gameData.m_slotDataList[1];
        Assert.Equal(friend.PlayerID, allySlot.m_playerID);
        Assert.Equal(friend.CurrentCharacterTID, allySlot.m_tid);
        Assert.Equal(friend.CurrentCharacter.Nickname, allySlot.m_fixData.m_name);

        MainGameRoot.s_battleResult = true;   // ProgressManager.PlayEndAnimation
        // Adding ProgressManager to an inactive object keeps its Awake and Start from running;
        // only DoCommitting is called.
        GameObject battle = new GameObject("Progress");
        battle.SetActive(false);
        JobTests.Call(battle.AddComponent<ProgressManager>(), "DoCommitting");
        // Using a friend adds DB_Curve's friend bonus as bonus gold; client money and exp then
        // match the server's.
        Assert.Equal(DB_Curve.GetFriendBonus(), MainGameRoot.s_generalRewardData.m_bonusGold);
        PlayerData saved = Reload(player);
        Assert.Equal(saved.Money, MainGameRoot.s_playerData.Money);
        Assert.Equal(saved.CurrentExp, MainGameRoot.s_playerData.CurrentExp);
    }

    // 隊伍與換位 (打寶導覽 Director_Loot): 活動章節列出的最後一關是隊伍關卡, 同伴欄選玩家自己的另一個角色。把同伴的頭像
    // 拖到主角的欄位 (OnDragDropEnd) 兩人互換, 再開啟同伴的 AI (OnAIClicked); 確認時伺服器照互換後的順序登記, 同伴由 AI 出手
    [Fact]
    public void ASwappedCompanionSetToAIIsPlayedByTheAI()
    {
        PlayerData player = LogIn("換位");
        // First character ID other than the current one; its first unlock cost is granted in gold
        // and stones, then spent to unlock it.
        short other = DB_Character.CharacterMap.Keys.First(id => id != player.CurrentCharacter.ID);
        Currency cost = DB_Character.GetCharacterFieldByID(other).m_unlockCost_1;
        Assert.True(m_server.GiveMoney(player.PlayerGuid, (int)cost.m_gold) && m_server.GiveStone(player.PlayerGuid, cost.m_stone));
        Assert.True(m_server.UnlockCharacterID(player.PlayerGuid, other, cost));
        player = Reload(player);
        MainGameRoot.SetPlayerData(player);
        // Last stage of that activity chapter that GetNeedToShow accepts now, cloned so clearing
        // its loot tables leaves the shared stage data unchanged.
        StageData stage = DB_Level.s_levelData.m_activityData.m_chapterList.Single(c => c.m_id == 1839617460)
            .m_stageList.Last(s => s.GetNeedToShow(player, DateTime.UtcNow)).Clone();
        stage.m_lootTable.m_cardTable.Clear();   // 掉落物的預製物不在專案裡: 畫面不列掉落物, 伺服器照原關卡登記
        stage.m_lootTable.m_jewelryTable.Clear();
        Transform screen = StageScreen(stage);

        Sprite_Portrait main = screen.Find("T1S0").GetComponent<Sprite_Slot>().PortraitScript;
        Sprite_Portrait companion = screen.Find("T1S1").GetComponent<Sprite_Slot>().PortraitScript;
        // Fills the companion slot with the other character's GetSlotData(1), false and the
        // player's own ID.
        JobTests.Call(companion, "OnFinishSelectCharacter", player.CharacterIDData[other].GetSlotData(1), false, player.PlayerID);
        // Reparenting under T1S0 puts the portrait where a drop would leave it, so OnDragDropEnd
        // sees it over the main slot and swaps the two.
        companion.transform.parent = screen.Find("T1S0");
        JobTests.Call(companion, "OnDragDropEnd");
        Assert.Same(companion, screen.Find("T1S0").GetComponent<Sprite_Slot>().PortraitScript);
        Assert.Same(main, screen.Find("T1S1").GetComponent<Sprite_Slot>().PortraitScript);
        // Clicking the companion's AI node turns AI on for it.
        ScreenTests.Click(companion.transform, "Label/AI");

        screen.GetComponent<Sprite_Stage>().OnConfirmClicked(null);
        Assert.Equal("Battle", MainGameRoot.s_nextScene);
        // m_origSlot after the swap reads 1, 0, 2: the companion from slot 1 first, the main
        // character second, slot 2 unchanged.
        Assert.Equal(new[] { 1, 0, 2 }, MainGameRoot.s_gameData.m_slotDataList.Select(s => s.m_origSlot));
        var handler = new BattleHandler(false, true);
        Assert.True(handler.InitializeBattle(MainGameRoot.s_gameData));
        // Caster 0, the swapped-in companion, is AI-controlled; caster 1, the main character, is
        // played by hand.
        Assert.True(handler.m_battleController.GetCaster(0).m_isAI);
        Assert.False(handler.m_battleController.GetCaster(1).m_isAI);
    }

    // 戰鬥結果與獎勵: 贏了序章, ProgressManager.DoCommitting 向伺服器提交並算出獎勵 (GeneralRewardData), 用戶端的
    // 玩家資料與伺服器一致; BattleReward 場景的 Rewarder 數出金幣與經驗 (DB_Curve.GetLevelUpExp 升級), 離開回主畫面
    [Fact]
    public void AWonBattleCommitsAndShowsTheSameRewardAsTheServer()
    {
        PlayerData player = LogIn("獎勵");
        MainGameRoot.s_initializedDatabase = true;
        // Starting the intro battle sets s_gameData, whose stage ID is read back to get the intro
        // stage.
        new GameObject("Director").AddComponent<DirectorRoot>();   // 序章戰鬥
        StageData intro = DB_Level.s_stageDataMap[MainGameRoot.s_gameData.m_stageID];
        PlayerLoopHost.RunFrame(0.05f);

        MainGameRoot.s_battleResult = true;   // ProgressManager.PlayEndAnimation
        GameObject battle = new GameObject("Progress");
        battle.SetActive(false);
        JobTests.Call(battle.AddComponent<ProgressManager>(), "DoCommitting");
        GeneralRewardData reward = MainGameRoot.s_generalRewardData;
        // The reward equals the stage's own gold and exp gain, and the next scene is BattleReward.
        Assert.Equal(intro.GetGoldGain(), reward.m_battleReward.m_goldGain);
        Assert.Equal(intro.GetExperienceGain(), reward.m_battleReward.m_expGain);
        Assert.Equal("BattleReward", MainGameRoot.s_nextScene);
        PlayerData client = MainGameRoot.s_playerData, saved = Reload(player);
        Assert.Equal(saved.Money, client.Money);
        Assert.Equal(saved.Level, client.Level);
        Assert.Equal(saved.CurrentExp, client.CurrentExp);
        Assert.True(saved.GetStageCompleted(intro.m_id) && client.GetStageCompleted(intro.m_id));

        PlayerLoopHost.RunFrame(0.05f);
        Transform scene = new GameObject("BattleReward").transform;
        SoundManager.s_this = null;
        ScreenTests.Node(scene, "SoundManager", typeof(SoundManager));
        Transform rewarder = ScreenTests.Node(scene, "Rewarder");
        // Rewarder stays inactive while its child nodes are built.
        rewarder.gameObject.SetActive(false);
        ScreenTests.Node(rewarder, "Loot/Grid", typeof(UIGrid));
        ScreenTests.Node(rewarder, "Leave", typeof(UIEventListener)).gameObject.SetActive(false);
        ScreenTests.Node(rewarder, "Info/Exp/Progress", typeof(UIProgressBar));
        ScreenTests.Node(rewarder, "Info/Frame/Progress", typeof(UIProgressBar));
        foreach (string label in new[] { "Info/Gold/Amount", "Info/Exp/Progress/Amount", "Info/Frame/Label", "Info/Level" })
            ScreenTests.Node(rewarder, label, typeof(UILabel));
        ScreenTests.Node(rewarder, "Info/Frame/Portrait", typeof(UISprite));
        rewarder.gameObject.AddComponent<Rewarder>();
        scene.gameObject.AddComponent<Sprite_BattleReward>();
        // Frames run until Leave is shown, capped at 200 (10 s of game time), so the counting ends
        // before the labels are read.
        for (int i = 0; i < 200 && !rewarder.Find("Leave").gameObject.activeSelf; ++i)
            PlayerLoopHost.RunFrame(0.05f);

        // Gold is shown via Macro.FormatInt, exp with a leading plus, level as "Lv " and the
        // client level.
        Assert.Equal(Macro.FormatInt(reward.m_battleReward.m_goldGain), rewarder.Find("Info/Gold/Amount").GetComponent<UILabel>().text);
        Assert.Equal("+" + Macro.FormatInt(reward.m_battleReward.m_expGain), rewarder.Find("Info/Exp/Progress/Amount").GetComponent<UILabel>().text);
        Assert.Equal("Lv " + client.Level, rewarder.Find("Info/Level").GetComponent<UILabel>().text);
        // Leaving clears s_generalRewardData and queues Main.
        ScreenTests.Click(rewarder, "Leave");
        Assert.Null(MainGameRoot.s_generalRewardData);
        Assert.Equal("Main", MainGameRoot.s_nextScene);
    }

    // 兌換碼: 邀請頁 (Sprite_Invitation) 顯示自己的邀請碼; 送出兌換碼, 伺服器沒有任何兌換碼: 以「無效的兌換碼」
    // (SRT_DataExamFalse) 拒絕, 沒有獎勵信。回答的對話框是預製物 (Prefabs/Tool/Dialog), 引擎替身照 Unity 記下例外
    [Fact]
    public void RedeemingAGiftCodeIsRefused()
    {
        // The reloaded copy is the baseline that the server data is compared with after the
        // redeem.
        PlayerData player = Reload(LogIn("兌換"));
        Transform page = new GameObject("Invitation").transform;
        ScreenTests.Node(page, "Redeem/Send", typeof(UIEventListener));
        ScreenTests.Node(page, "Redeem/TextBox/Label", typeof(UILabel));
        ScreenTests.Node(page, "Code/Frame/Label", typeof(UILabel));
        page.gameObject.AddComponent<Sprite_Invitation>();
        Assert.Equal(MyHash.HashIntToString((int)player.PlayerID), page.Find("Code/Frame/Label").GetComponent<UILabel>().text);

        page.Find("Redeem/TextBox/Label").GetComponent<UILabel>().text = "FREE-GOLD";
        // Sends OnClick straight to the Send node through UICamera.Notify.
        UICamera.Notify(page.Find("Redeem/Send").gameObject, "OnClick", null);
        // The server's last return code must be SRT_DataExamFalse.
        Assert.Equal(ServerReturnType.SRT_DataExamFalse, m_server.m_lastReqestMessage);
        PlayerData saved = Reload(player);
        // Mail count, money and diamonds are unchanged on the server.
        Assert.Equal(player.MailList.Count, saved.MailList.Count);
        Assert.Equal(player.Money, saved.Money);
        Assert.Equal(player.Diamond, saved.Diamond);
    }
}
