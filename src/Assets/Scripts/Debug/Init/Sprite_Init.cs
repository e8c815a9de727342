/*
 * Runs the startup sequence as a state machine that Update checks once per frame: splash logo,
 * login screen, data version check, download of ten asset bundles, tap to begin, player data
 * lookup, choosing tutorial, saved battle or normal entry, then announcement slides before loading
 * the Main scene. Update acts only on the To… states: it first switches to the matching waiting
 * state, then starts that step's work. The work ends in callbacks from coroutines, tweens or
 * dialogs, which call NextStep to reach the next To… state. Failures open dialogs whose callbacks
 * retry the step, go on anyway, or leave the sequence waiting. Results are stored in
 * MainGameRoot's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class Sprite_Init : MonoBehaviour
{
	/// <summary>
	/// Values are ordered so that NextStep's increment walks the flow: each waiting state is
	/// followed by the next To… state, for example SplashScreen (1) goes to ToBeginScreen (2).
	/// </summary>
	private enum InitState
	{
		Begin = 0,
		SplashScreen = 1,
		ToBeginScreen = 2,
		BeginScreen = 3,
		ToDatabase = 4,
		Database = 5,
		ToAssetBundle = 6,
		AssetBundling = 7,
		ToBeginButton = 8,
		BeginButton = 9,
		ToPlayerData = 10,
		PlayerData = 11,
		ToEnterGame = 12,
		EnterGame = 13,
		ToAnnounce = 14,
		Announce = 15,
		MainScene = 16,
		Done = 17,
	}

	/// <summary>
	/// Starts at Begin (0), the enum default, so the first Update opens the splash.
	/// </summary>
	private InitState m_currentState;
	/// <summary>
	/// Current value of the announcement skip checkbox, flipped on each click.
	/// </summary>
	private bool toggle;
	/// <summary>
	/// Which of the two text frames, Text0 or Text1, holds the announcement now shown.
	/// </summary>
	private int m_currentIndex;
	/// <summary>
	/// Announcements still to show, filled once per Announce call and drained one per click.
	/// </summary>
	private Queue<ActivityField> activityFieldQueue = new Queue<ActivityField>();

	private void OnGUI()
	{
		// The content color has zero alpha, so the label is drawn fully transparent.
		GUI.contentColor = new Color(0, 0, 0, 0);
		GUILayout.Label("Test");
	}

	private void Update()
	{
		// The state is set before the step's method runs because some steps call NextStep right
		// away. For example, InitializeDatabase on success moves Database (5) to ToAssetBundle
		// (6); assigning the state after the call would reset it to Database and stop the flow.
		switch (m_currentState)
		{
		case InitState.Begin:
			m_currentState = InitState.SplashScreen;
			ShowSplashScreen();
			break;
		case InitState.ToBeginScreen:
			m_currentState = InitState.BeginScreen;
			ShowBeginScreen();
			break;
		case InitState.ToDatabase:
			m_currentState = InitState.Database;
			InitializeDatabase();
			break;
		case InitState.ToAssetBundle:
			m_currentState = InitState.AssetBundling;
			InitializeAssetBundle();
			break;
		case InitState.ToBeginButton:
			m_currentState = InitState.BeginButton;
			ShowBeginScreenButton();
			break;
		case InitState.ToPlayerData:
			m_currentState = InitState.PlayerData;
			InitializePlayerData();
			break;
		case InitState.ToEnterGame:
			m_currentState = InitState.EnterGame;
			EnterGame();
			break;
		case InitState.ToAnnounce:
			m_currentState = InitState.Announce;
			Announce();
			break;
		// NextStep moves to Done first, so later frames match no case and the Main scene is loaded
		// only once.
		case InitState.MainScene:
			NextStep();
			MainGameRoot.LoadScene("Main");
			break;
		}
	}

	/// <summary>
	/// Stops at Done so the enum is never pushed past its last value.
	/// </summary>
	private void NextStep()
	{
		if (m_currentState != InitState.Done)
			++m_currentState;
	}

	private void ShowSplashScreen()
	{
		// The logo appears after 0.5 s, fades in over 1.5 s, stays 1 s, fades out over 1.5 s, and
		// then the flow moves on.
		StartCoroutine(WaitForSecondsAndDo(0.5f, PopSplash));
	}

	private void PopSplash()
	{
		GameObject go = transform.Find("SelmeZa").gameObject;
		go.SetActive(true);
		Alphator.Begin(go, 0, 1, 1.5f, CleanSplash);
		SoundPlayer.PlayFromResources("FX/Logo");
	}

	private void CleanSplash()
	{
		StartCoroutine(WaitForSecondsAndDo(1, OnFinishPop));
	}

	private void OnFinishPop()
	{
		GameObject go = transform.Find("SelmeZa").gameObject;
		Alphator.Begin(go, 1, 0, 1.5f, OnFinishSlash);
	}

	private void OnFinishSlash()
	{
		transform.Find("SelmeZa").gameObject.SetActive(false);
		NextStep();
	}

	private void ShowBeginScreen()
	{
		GameObject go = transform.Find("LoginScreen").gameObject;
		go.SetActive(true);

		// Scales the login panel height from a 1334 reference. For a 1920x1080 landscape screen
		// the ratio is 1080/1920 = 0.5625, so the height becomes (int)750.375 = 750.
		float ratio = Screen.height / (float)Screen.width;
		go.GetComponent<UIWidget>().height = (int)(1334 * ratio);

		string versionString = "Version 1.0.1 Build 22";
		if (MainGameRoot.ServerType == ServerWorkingType.VirtualServer)
			versionString += " (Virtual)";

		go.transform.Find("Version").GetComponent<UILabel>().text = versionString;

		// NextStep runs when the 0.1 s fade-in ends, which moves BeginScreen to ToDatabase.
		Alphator.Begin(go, 0, 1, 0.1f, NextStep);
		MusicManager.s_this.PlayByIndex(0, 5);
	}

	private void InitializeDatabase()
	{
		// A retry comes back through here with the flag already set, so the earlier database is
		// released before it is set up again.
		if (MainGameRoot.s_initializedDatabase)
			DB_VersionManager.UninitializeDB();
		DB_VersionManager.CheckDataVersion();
		ReturnCheckVersion version = ServerFactory.GetServer().RequestVersionComparison(DB_VersionManager.s_currentDataVersion, DB_VersionManager.s_currentPicVersion);
		DB_VersionManager.VersionCondition condition = DB_VersionManager.InitializeDB(version);

		MainGameRoot.s_initializedDatabase = true;
		// The condition is a flag set. Without Succeed, the branches below pick one blocking
		// dialog. The CanUpdate notice can open in addition to it.
		if ((condition & DB_VersionManager.VersionCondition.Succeed) == 0)
		{
			if ((condition & DB_VersionManager.VersionCondition.CanUpdate) != 0)
				MessageDialog.ShowBegin("有新的版本可以下載，請更新遊戲版本。", NotifyCanUpdateVersion);

			// The dialogs for a missing bundle version and for no server data call this method
			// again when closed. The state stays Database, so the whole check reruns.
			if ((condition & DB_VersionManager.VersionCondition.BandleNull) != 0)
				MessageDialog.ShowNoOptBegin("無法取得素材版本資訊。", InitializeDatabase);
			else if ((condition & DB_VersionManager.VersionCondition.DataNull) != 0)
				MessageDialog.ShowNoOptBegin("無法連線至伺服器，\n請檢查網路狀況，稍後重試。", InitializeDatabase);
			else if ((condition & DB_VersionManager.VersionCondition.MustUpdate) != 0)
				MessageDialog.ShowNoOptBegin("遊戲版本已經過時，\n請將遊戲更新到最新版本。", OpenUpdateURL);
			else if ((condition & DB_VersionManager.VersionCondition.ServerRest) != 0)
			{
				string restString = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
				// Server rest and illegal-file cases open a dialog that reopens itself, so startup
				// never goes past this point.
				EternalNotifyVersion(restString);
			}
			else if ((condition & DB_VersionManager.VersionCondition.ILLEGAL) != 0)
				EternalNotifyVersion("請注意遊戲檔案來源，是否為正常管道");
			else
			{
				// A picture flag and a data flag can both be set. For example, LackUpdPic with
				// ErrorUpdData sets twice, and the message instead shows the whole condition
				// value. Two picture flags alone only overwrite each other.
				string errorMessage = string.Empty;
				bool twice = false;

				if ((condition & DB_VersionManager.VersionCondition.LackUpdPic) != 0)
					errorMessage = "遊戲圖片更新資料缺失。";
				if ((condition & DB_VersionManager.VersionCondition.ErrorUpdPic) != 0)
					errorMessage = "遊戲圖片初始化錯誤。";

				if ((condition & DB_VersionManager.VersionCondition.LackUpdData) != 0)
				{
					if (errorMessage != string.Empty)
						twice = true;
					errorMessage = "遊戲版本更新資料缺失，\n請稍後重試。";
				}
				if ((condition & DB_VersionManager.VersionCondition.ErrorUpdData) != 0)
				{
					if (errorMessage != string.Empty)
						twice = true;
					errorMessage = "遊戲版本資料初始化錯誤，\n請稍後重試。";
				}
				if (twice)
					errorMessage = string.Format("遊戲版本內容初始化錯誤[ {0} ]，\n請稍後重試。", condition);

				// After this error the flow still goes on to asset bundle loading once the dialog
				// is closed.
				MessageDialog.ShowNoOptBegin(errorMessage, CheckVersionNotify);
			}
		}
		else
		{
			// On success with an optional update, the player can go to the store (the flow stops)
			// or decline and continue.
			if ((condition & DB_VersionManager.VersionCondition.CanUpdate) != 0)
				MessageDialog.ShowBegin("有新的版本可以下載，請更新遊戲版本。", NotifyCanUpdateVersionAndRun);
			else
				NextStep();
		}
	}

	private void OpenUpdateURL()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.dranenor.hilberttw");
	}

	private void NotifyCanUpdateVersion(bool value)
	{
		if (value)
			OpenUpdateURL();
	}

	private void NotifyCanUpdateVersionAndRun(bool value)
	{
		if (value)
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.dranenor.hilberttw");
		else
			NextStep();
	}

	/// <summary>
	/// Passes itself as the dialog callback with the same text, so closing the dialog shows it
	/// again without end.
	/// </summary>
	private void EternalNotifyVersion(object obj)
	{
		MessageDialog.ShowNoOptBegin(obj.ToString(), EternalNotifyVersion, obj);
	}

	private void CheckVersionNotify()
	{
		NextStep();
	}

	private void InitializeAssetBundle()
	{
		// Unload(true) also destroys objects loaded from the earlier bundles, so a second pass
		// through this step starts from fresh bundles.
		if (MainGameRoot.s_ab_Cards != null) MainGameRoot.s_ab_Cards.Unload(true);
		if (MainGameRoot.s_ab_Jewelry != null) MainGameRoot.s_ab_Jewelry.Unload(true);
		if (MainGameRoot.s_ab_Atlas != null) MainGameRoot.s_ab_Atlas.Unload(true);
		if (MainGameRoot.s_ab_Fonts != null) MainGameRoot.s_ab_Fonts.Unload(true);
		if (MainGameRoot.s_ab_Character != null) MainGameRoot.s_ab_Character.Unload(true);
		if (MainGameRoot.s_ab_Sound != null) MainGameRoot.s_ab_Sound.Unload(true);
		if (MainGameRoot.s_ab_Effect != null) MainGameRoot.s_ab_Effect.Unload(true);
		if (MainGameRoot.s_ab_Skin != null) MainGameRoot.s_ab_Skin.Unload(true);
		if (MainGameRoot.s_ab_Widget != null) MainGameRoot.s_ab_Widget.Unload(true);
		if (MainGameRoot.s_ab_Updatable != null) MainGameRoot.s_ab_Updatable.Unload(true);

		AssetBundle_Cards();
	}

	/// <summary>
	/// A null error is replaced with a generic "unknown error" text. The callback is the failed
	/// load step, so closing the dialog retries only that bundle.
	/// </summary>
	private void AssetBundle_ShowError(string error, VoidDelegate callback)
	{
		string op = string.Format("無法下載資源包\n({0})\n請稍後重試", error == null ? "未知錯誤" : error);
		MessageDialog.ShowNoOptBegin(op, callback);
	}

	/// <summary>
	/// The bundles load one after another: each completion handler stores its bundle in
	/// MainGameRoot and starts the next, from 1/10 up to 10/10. A failure stays on the current
	/// bundle until it loads.
	/// </summary>
	private void AssetBundle_Cards()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 1, 10));
		// The bundle version from DB_VersionManager is passed with the file name, so this must run
		// after the database step.
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("cards.ld", DB_VersionManager.GetBundleVersion(BundleType.Cards), OnFinishLoadAssetBundle_Cards));
	}

	private void OnFinishLoadAssetBundle_Cards(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Cards = bundle;
			AssetBundle_Jewelry();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Cards);
	}

	private void AssetBundle_Jewelry()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 2, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("jewelry.ld", DB_VersionManager.GetBundleVersion(BundleType.Jewelry), OnFinishLoadAssetBundle_Jewelry));
	}

	private void OnFinishLoadAssetBundle_Jewelry(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Jewelry = bundle;
			AssetBundle_Atlas();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Jewelry);
	}

	private void AssetBundle_Atlas()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 3, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("atlas.ld", DB_VersionManager.GetBundleVersion(BundleType.Atlas), OnFinishLoadAssetBundle_Atlas));
	}

	private void OnFinishLoadAssetBundle_Atlas(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Atlas = bundle;
			AssetBundle_Fonts();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Atlas);
	}

	private void AssetBundle_Fonts()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 4, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("fontszhtw.ld", DB_VersionManager.GetBundleVersion(BundleType.Fonts), OnFinishLoadAssetBundle_Fonts));
	}

	private void OnFinishLoadAssetBundle_Fonts(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Fonts = bundle;
			AssetBundle_Character();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Fonts);
	}

	private void AssetBundle_Character()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 5, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("character.ld", DB_VersionManager.GetBundleVersion(BundleType.Character), OnFinishLoadAssetBundle_Character));
	}

	private void OnFinishLoadAssetBundle_Character(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Character = bundle;
			AssetBundle_Sound();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Character);
	}

	private void AssetBundle_Sound()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 6, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("sound.ld", DB_VersionManager.GetBundleVersion(BundleType.Sound), OnFinishLoadAssetBundle_Sound));
	}

	private void OnFinishLoadAssetBundle_Sound(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Sound = bundle;
			AssetBundle_Effect();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Sound);
	}

	private void AssetBundle_Effect()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 7, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("effect.ld", DB_VersionManager.GetBundleVersion(BundleType.Effect), OnFinishLoadAssetBundle_Effect));
	}

	private void OnFinishLoadAssetBundle_Effect(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Effect = bundle;
			AssetBundle_Skin();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Effect);
	}

	private void AssetBundle_Skin()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 8, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("skin.ld", DB_VersionManager.GetBundleVersion(BundleType.Skin), OnFinishLoadAssetBundle_Skin));
	}

	private void OnFinishLoadAssetBundle_Skin(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Skin = bundle;
			AssetBundle_Widget();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Skin);
	}

	private void AssetBundle_Widget()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 9, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("widget.ld", DB_VersionManager.GetBundleVersion(BundleType.Widget), OnFinishLoadAssetBundle_Widget));
	}

	private void OnFinishLoadAssetBundle_Widget(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Widget = bundle;
			AssetBundle_Updatable();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Widget);
	}

	private void AssetBundle_Updatable()
	{
		transform.Find("LoginScreen/Message").GetComponent<Sprite_LoadingText>().SetText(string.Format("正在下載資源文件({0}/{1})", 10, 10));
		StartCoroutine(AssetBundleLoader.LoadAssetBundle("updatable.ld", DB_VersionManager.GetBundleVersion(BundleType.Updatable), OnFinishLoadAssetBundle_Updatable));
	}

	private void OnFinishLoadAssetBundle_Updatable(AssetBundle bundle, string error)
	{
		if (bundle != null)
		{
			MainGameRoot.s_ab_Updatable = bundle;
			FinishLoadAllAssetBundles();
		}
		else
			AssetBundle_ShowError(error, AssetBundle_Updatable);
	}

	/// <summary>
	/// Runs only after all ten bundles are stored. It instantiates the atlas initializer under this
	/// object before marking bundles ready and advancing.
	/// </summary>
	private void FinishLoadAllAssetBundles()
	{
		GameObject originalGameObject = Resources.Load<GameObject>("Prefabs/Initialization/AtlasInitializer");
		UITools.AddGameObject(originalGameObject, transform);

		MainGameRoot.s_initializedAssetBundle = true;

		NextStep();
	}

	private void ShowBeginScreenButton()
	{
		transform.Find("LoginScreen/Message").gameObject.SetActive(false);
		GameObject go = transform.Find("LoginScreen/Begin").gameObject;
		go.SetActive(true);
		// Added with += and removed in the click handler, so one tap starts the exit animation
		// only once.
		go.GetComponent<UIEventListener>().onClick += OnBeginScreenButtonClicked;
	}

	private void OnBeginScreenButtonClicked(GameObject go)
	{
		transform.Find("LoginScreen/Begin").GetComponent<UIEventListener>().onClick -= OnBeginScreenButtonClicked;
		// The button shakes while the whole login screen fades out over 0.8 s. Only the shake's
		// completion advances the flow.
		Shaker.Begin(go, go.transform.localPosition, 1.0f, 0, 0.2f, 10.0f, true, 0.8f, AfterBeginScreenButtonClicked);
		Alphator.Begin(transform.Find("LoginScreen").gameObject, 1.0f, 0.0f, 0.8f, null);
	}

	private void AfterBeginScreenButtonClicked()
	{
		transform.Find("LoginScreen").gameObject.SetActive(false);
		NextStep();
	}

	private void InitializePlayerData()
	{
		string path = MainGameRoot.GetPlayerDataPath();
		IDPair pair = path.LoadJsonData<IDPair>();
		PlayerData playerData = null;

		// Saved data is requested only for a positive player ID and a saved version equal to the
		// running one. Otherwise playerData stays null, which leads to the tutorial path in
		// EnterGame.
		if (pair.m_playerID > 0 && pair.m_version == MainGameRoot.s_version)
		{
			if (pair.m_guid != System.Guid.Empty)
				PurchaseBackUp.CheckAndSendBackUp(pair.m_guid);
			playerData = ServerFactory.GetServer().RequestOldPlayerData(pair.m_guid, true);
			if (playerData == null)
			{
				HandleErrorMessage(pair.m_guid);
				return;
			}
		}

		FinishPlayerData(playerData);
	}

	/// <summary>
	/// Chooses what to do from the server's last result. On timeout it retries after 2 s. On rest
	/// it shows a dialog with no callback, so the flow waits there. On failed validation the player
	/// either starts fresh (yes) or retries (no). Any other result goes on as a new player.
	/// </summary>
	private void HandleErrorMessage(System.Guid guid)
	{
		switch (ServerFactory.GetServer().m_lastReqestMessage)
		{
		case ServerReturnType.SRT_TimeOut:
			MessageDialog.ShowNoOptBegin("連接伺服器逾時，\n請重新嘗試。", OnRetry, guid);
			break;
		case ServerReturnType.SRT_Resting:
			string restString = ServerFactory.GetServer().RequestServerRestString(Settings.Language.zhTW);
			MessageDialog.ShowBegin(restString, null);
			break;
		case ServerReturnType.SRT_DataExamFalse:
			MessageDialog.ShowBegin("遊戲帳號驗證失敗。\n是否要重新進行遊戲？\n[ff1010]注意:帳號進度將會全部刷新[ffffff]", OnFailed, guid);
			break;
		default:
			FinishPlayerData(null);
			break;
		}
	}

	private void OnRetry(object data)
	{
		StartCoroutine(WaitForSecondsAndRetry(2, (System.Guid)data));
	}

	private void OnFailed(bool val, object data)
	{
		if (val)
			FinishPlayerData(null);
		else
			StartCoroutine(WaitForSecondsAndRetry(2, (System.Guid)data));
	}

	/// <summary>
	/// The retry goes back through HandleErrorMessage on null, so failures can repeat until the
	/// server returns data or the player chooses a fresh start.
	/// </summary>
	private IEnumerator WaitForSecondsAndRetry(float seconds, System.Guid guid)
	{
		yield return new WaitForSeconds(seconds);
		PlayerData playerData = ServerFactory.GetServer().RequestOldPlayerData(guid, true);
		if (playerData == null)
			HandleErrorMessage(guid);
		else
			FinishPlayerData(playerData);
	}

	/// <summary>
	/// A null argument still sets MainGameRoot's player data and advances, which marks the player
	/// as new.
	/// </summary>
	private void FinishPlayerData(PlayerData playerData)
	{
		MainGameRoot.SetPlayerData(playerData);
		if (playerData != null)
		{
			PlatformInfo.Platform Platform = Macro.GetPlatformType();
			// The device ID is stored and platform info sent to the server only when
			// SetPlatformInfo returns true.
			if (playerData.SetPlatformInfo(Platform, SystemInfo.deviceModel, SystemInfo.operatingSystem, true, Settings.Language.zhTW))
			{
				playerData.PlayerUid = SystemInfo.deviceUniqueIdentifier;
				ServerFactory.GetServer().UpdatePlatformInfo(playerData.PlayerGuid, playerData.PlatformInfo);
			}
		}
		NextStep();
	}

	private void EnterGame()
	{
		// A new player sees the intro movie, gets an empty PlayerData and goes to the Tutorial
		// scene. The state stays EnterGame, so this component does not advance further.
		if (MainGameRoot.s_playerData == null)
		{
			Handheld.PlayFullScreenMovie(
				AssetBundleLoader.GetAssetRoot() + Settings.VIDEO_DIR + "/init_hd.mp4",
				Color.black,
				FullScreenMovieControlMode.CancelOnInput,
				FullScreenMovieScalingMode.AspectFit);
			MainGameRoot.SetPlayerData(new PlayerData());
			MainGameRoot.LoadScene("Tutorial");
		}
		else
		{
			var data = MainGameRoot.GetStepBackupPath().LoadJsonData<BattleRoot.StepData>();
			// A seed above -1 in the step backup marks an unfinished battle; otherwise the flow
			// moves on to announcements.
			if (data != null && data.m_seed > -1)
				MessageDialog.ShowBegin("你先前有未完成的戰鬥，\n請問是否要繼續呢？", OnConfirmBattleRecover, data);
			else
				NextStep();
		}
	}

	private void OnConfirmBattleRecover(bool value, object data)
	{
		if (value)
		{
			BattleRoot.StepData stepData = (BattleRoot.StepData)data;
			GameData gameData = stepData.m_gameData;

			bool isContinue = false;
			// Recovery needs the saved game data to exist, to match the backup's seed and stage
			// ID, and the stage to exist in DB_Level. Any mismatch counts as expired.
			if (gameData != null)
				if (gameData.m_seed == stepData.m_seed)
					if (gameData.m_stageID == stepData.m_stageID)
					{
						StageData stageData;
						if (DB_Level.s_stageDataMap.TryGetValue(stepData.m_stageID, out stageData))
						{
							isContinue = true;
							MainGameRoot.s_gameData = gameData;
							MainGameRoot.s_recoverStep = stepData.m_steps;
							// Auto combat is locked when the player has not completed the stage
							// yet.
							MainGameRoot.s_lockAutoCombat = !stageData.GetCompleted(MainGameRoot.s_playerData, true);
							MainGameRoot.LoadScene("Battle");
						}
					}
			if (!isContinue)
			{
				MessageDialog.ShowNoOptBegin("很抱歉！\n你先前的戰鬥已經逾時，\n請重新進入。", OnConfirm);
				// An expired or declined battle has its saved steps cleared, so the prompt does
				// not come back on the next start.
				BattleRoot.ClearBattleSteps();
			}
		}
		else
		{
			BattleRoot.ClearBattleSteps();
			NextStep();
		}
	}

	private void OnConfirm()
	{
		NextStep();
	}

	//顯示跑馬燈(包含活動)
	private void Announce()
	{
		//以下是處理檢查是否要顯示跑馬燈
		if (MainGameRoot.s_playerSettings != null && MainGameRoot.s_playerSettings.m_dontShowFlash)
		{
			// While "don't show" is set and the stored next time has not yet passed, announcements
			// are skipped. After that time the flag is cleared and the settings saved.
			if (System.DateTime.UtcNow < MainGameRoot.s_playerSettings.m_nextTimeToShow)
			{
				NextStep();
				return;
			}
			MainGameRoot.s_playerSettings.m_dontShowFlash = false;
			MainGameRoot.s_playerSettings.Invalidate();
		}

		//找到符合現在時間的活動來顯示跑馬燈
		List<ActivityField> thl = DB_Activity.GetActiveActivities(System.DateTime.UtcNow, ActivityField.ActivityType.Flash);

		//準備顯示跑馬燈之圖跟字
		foreach (ActivityField af in thl)
			activityFieldQueue.Enqueue(af);

		transform.Find("Activity").gameObject.SetActive(true);
		transform.Find("Background").gameObject.SetActive(true);
		transform.Find("Activity/TextFrame/Skip").gameObject.SetActive(true);
		// Assigned with = rather than +=, so the skip handler is set to a single OnSkip each time
		// this runs.
		transform.Find("Activity/TextFrame/Skip").GetComponent<UIEventListener>().onClick = OnSkip;

		ShowFirstActivity();
	}

	private void OnSkip(GameObject go)
	{
		toggle = !toggle;
		go.transform.Find("Check").GetComponent<UISprite>().spriteName = toggle ? "CheckOn" : "CheckOff";
		if (MainGameRoot.s_playerSettings != null)
		{
			MainGameRoot.s_playerSettings.m_dontShowFlash = toggle;
			if (toggle)
				MainGameRoot.s_playerSettings.m_nextTimeToShow = TimeUtility.FindNextDay(System.DateTime.UtcNow);
		}
	}

	private void ShowFirstActivity()
	{
		// With no active announcements the flow goes straight on to the Main scene.
		if (activityFieldQueue.Count > 0)
		{
			ActivityField af = activityFieldQueue.Dequeue();
			m_currentIndex = 0;

			var panel = transform.Find("Activity/OuterPanel/ImageFrame");
			panel.Find("Panel/Image").GetComponent<UI2DSprite>().sprite2D = ExternalLoader.LoadSprite(
				"Advert", af.m_activityName, 512, 512, ExternalLoader.ImageType.JPG);
			// The click handler is attached only after the 0.5 s fade-in, so clicks during the
			// animation are ignored.
			Alphator.Begin(panel.gameObject, 0.0f, 1.0f, 0.5f, WaitingForClick);
			Scalator.Begin(panel.gameObject, 0.5f, 1.0f, 0.3f, null);

			var textFrame = transform.Find("Activity/TextFrame");
			textFrame.Find("Text0/Title").GetComponent<UILabel>().text = af.m_title;
			textFrame.Find("Text0/Content").GetComponent<UILabel>().text = af.m_description;
			// The text frame slides in from x 951 to x 443 over 0.4 s.
			Translationer.Begin(textFrame.gameObject, new Vector3(951, -27, 0), new Vector3(443, -27, 0), 0.4f, null);

			SoundPlayer.Play("CharacterDetail");
		}
		else
		{
			NextStep();
		}
	}

	private void ShowNextActivity()
	{
		if (activityFieldQueue.Count > 0)
		{
			ActivityField af = activityFieldQueue.Dequeue();
			// Alternates the text frames: index 0 gives 1 and 1 gives 0. The new frame fades in
			// while the old one fades out.
			int nextIndex = (m_currentIndex + 1) % 2;
			// A random value modulo 4 picks one of the styles 0 to 3 for the image change.
			ImageSwapper.Style style = (ImageSwapper.Style)(MainGameRoot.s_rng.Next() % 4);
			ImageSwapper.Begin(transform.Find("Activity/OuterPanel/ImageFrame/Panel/Image").gameObject, af.m_activityName,
				style, 0.5f, WaitingForClick);

			var textFrame = transform.Find("Activity/TextFrame/Text" + nextIndex);
			textFrame.Find("Title").GetComponent<UILabel>().text = af.m_title;
			textFrame.Find("Content").GetComponent<UILabel>().text = af.m_description;
			Alphator.Begin(textFrame.gameObject, 0.0f, 1.0f, 0.5f, null);
			Alphator.Begin(transform.Find("Activity/TextFrame/Text" + m_currentIndex).gameObject, 1.0f, 0.0f, 0.5f, null);
			SoundPlayer.Play("CharSel", 4);

			m_currentIndex = nextIndex;
		}
		else
		{
			NextStep();
		}
	}

	private void WaitingForClick()
	{
		transform.Find("Activity").GetComponent<UIEventListener>().onClick += Hide;
	}

	/// <summary>
	/// Detaches itself first, so each click moves forward by exactly one announcement, and the next
	/// click counts only after the next transition ends.
	/// </summary>
	private void Hide(GameObject go)
	{
		transform.Find("Activity").GetComponent<UIEventListener>().onClick -= Hide;
		ShowNextActivity();
	}

	private void CompleteHide()
	{
		ShowNextActivity();
	}

	#region 共用
	/// <summary>
	/// Waits the given seconds on scaled time, then runs the callback.
	/// </summary>
	private IEnumerator WaitForSecondsAndDo(float seconds, VoidDelegate doSomething)
	{
		yield return new WaitForSeconds(seconds);
		doSomething();
	}
	#endregion
}
