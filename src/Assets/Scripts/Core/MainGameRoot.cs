#define UseAssetBundle

using UnityEngine;

#if UseAssetBundle
using System;
#endif

using static Settings;

public class MainGameRoot : MonoBehaviour 
{
	public static bool s_enableDebugging = false;

	private static MainGameRoot s_this = null;
	private static bool s_initialized = false;
    public static bool s_quiting = false;
    public static bool s_initializedDatabase = false;
#if UseAssetBundle
    public static bool s_initializedAssetBundle = false;
#endif

    public static System.Random s_rng = null;

	private static ServerWorkingType s_serverType = ServerWorkingType.EntityServer;

    public static SystemSettings s_systemSettings = null;

	public static PlayerData s_playerData { get; private set; }
    public static System.Guid s_playerGuid { get; private set; }
	public static GameData s_gameData = null;
    public static GameData s_previousGameData = null;
    public static System.Collections.Generic.List<byte> s_recoverStep = null;
    public static bool s_gameDataLock = false;
	public static PlayerSettings s_playerSettings { get; private set; }

    public static bool s_battleResult = false;

    public static bool s_firstTimeComplete = false;

    public static bool s_lockAutoCombat = false;

    public static GeneralRewardData s_generalRewardData = null;
    public static RankRewardData s_rankRewardData = null;

    public static string s_nextScene = null;

    public static bool s_initSoomla = false;

    public static ServerWorkingType ServerType
    {
        get { return s_serverType; }
    }

#if UseAssetBundle
    public static AssetBundle s_ab_Cards = null;
    public static AssetBundle s_ab_Jewelry = null;
    public static AssetBundle s_ab_Atlas = null;
    public static AssetBundle s_ab_Fonts = null;
    public static AssetBundle s_ab_Character = null;
    public static AssetBundle s_ab_Sound = null;
    public static AssetBundle s_ab_Effect = null;
    public static AssetBundle s_ab_Skin = null;
    public static AssetBundle s_ab_Widget = null;
    public static AssetBundle s_ab_Updatable = null;
#endif

    public static readonly uint s_version = 0;

    private static int s_tempMask = 0;
	private static Vector3 s_cameraInitPos;

	private void Awake()
	{
        Local_InitializeUI();

        if (s_this == null || !s_initialized)
		{
            //for scene call
            if (s_this != null)
            {
                Destroy(s_this.gameObject);
            }
            s_this = this;

			DontDestroyOnLoad(gameObject);
			InitializeGameEnvironment();
		}
        else if (s_this != this)
        {
            Destroy(gameObject);
        }
	}

    private void Start()
    {
        if (s_this == this)
        {
            Debug.Log("profile to   init ----");

            if (!s_initSoomla)
            {
                Soomla.Profile.SoomlaProfile.Initialize();
                s_initSoomla = true;
            }
            else
            {
                Soomla.Profile.SoomlaProfile.LogoutFromAllProviders();
            }

            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        }
    }

    private void OnExitGame(bool val)
    {
        if (val)
        {
            Application.Quit();
        }
        else
        {
            m_asking = false;
        }
    }

    private bool m_asking = false;

    private void Update()
    {
        if (s_playerData != null)
        {
            s_playerData.UpdateTime();
        }

        if (Input.GetKeyDown(KeyCode.Escape) && !m_asking)
        {
            m_asking = true;
            if (Application.loadedLevelName == "Init")
            {
                MessageDialog.ShowBegin("是否離開遊戲？", OnExitGame);
            }
            else if (Application.loadedLevelName == "Battle")
            {
                MessageDialog.ShowBattle("是否離開遊戲？", OnExitGame);
            }
            else
            {
                MessageDialog.Show("是否離開遊戲？", OnExitGame);
            }

        }
    }

    private void OnApplicationQuit()
    {
        s_quiting = true;
        SavePlayerSettings();
        ServerFactory.CloseServer();
    }

    private void OnApplicationPause(bool pause)
    {
        SavePlayerSettings();
        UniCloudTools.OnApplicationPause(pause);
    }

    private void OnApplicationFocus(bool val) 
    {
        SavePlayerSettings();
        if (val)
        {
            MusicManager.Resume();
        }
        else
        {
            MusicManager.Pause();
        }
    }

    private void Local_InitializeUI()
    {
        int w = Screen.width, h = Screen.height;
        if (w < h)
        {
            int tmp = w;
            w = h;
            h = tmp;
        }

        GameObject root = GameObject.Find("UI Root");

        float ratio = h / (float)w;
        if (root != null && root.transform.Find("NoFix") == null && ratio > 0.5722189f)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Tool/FixFrame");
            UITools.AddGameObject(prefab, root.transform);
        }

        float baseRatio = 0.5622189f;
        if (root != null)
        {
            root.transform.localScale = Utils.ToVector3(2f / 750f);
        }

        if (s_playerData != null)
        {
            s_playerData.ClearDataChangedDelegate();
        }

        GameObject mainCam = GetMainCamera();
        GameObject ptclCam = GetParticleCamera();

        if (mainCam != null)
        {
            s_cameraInitPos = mainCam.transform.localPosition;

            float ortho = ratio / baseRatio;
            mainCam.GetComponent<Camera>().orthographicSize = ortho;
            Debug.Log("Orthographic Size = " + ortho);

            if (ptclCam != null)
            {
                ptclCam.GetComponent<Camera>().orthographicSize = ortho;
            }
        }
    }

    public static string GetPlayerSettingsPath()
    {
        switch (s_serverType)
        {
            case ServerWorkingType.EntityServer:
                return Application.persistentDataPath + "/PlayerSettings.txt";
            case ServerWorkingType.VirtualServer:
                return Application.persistentDataPath + "/Virtual/PlayerSettings.txt";
        }

        return null;
    }

    public static string GetPlayerDataPath()
    {
        switch (s_serverType)
        {
            case ServerWorkingType.EntityServer:
                return Application.persistentDataPath + "/PlayerData.txt";
            case ServerWorkingType.VirtualServer:
                return Application.persistentDataPath + "/Virtual/PlayerData.txt";
        }

        return null;
    }

    public static string GetStepBackupPath()
    {
        switch (s_serverType)
        {
            case ServerWorkingType.EntityServer:
                return Application.persistentDataPath + "/Temp/BattleSteps.hbt";
            case ServerWorkingType.VirtualServer:
                return Application.persistentDataPath + "/Virtual/Temp/BattleSteps.hbt";
        }

        return null;
    }

    public static string GetDataAccessPath()
    {
        switch (s_serverType)
        {
            case ServerWorkingType.EntityServer:
                return Application.persistentDataPath + "/DataAccess.txt";
            case ServerWorkingType.VirtualServer:
                return Application.persistentDataPath + "/Virtual/DataAccess.txt";
        }

        return null;
    }

    public static string GetPurchaseBackupPath()
    {
        return Application.persistentDataPath + "/Purchase.txt";
    }

    public static string GetSystemSettingsPath()
    {
        return Application.persistentDataPath + "/SystemSettings.txt";
    }

#if UseAssetBundle
    public static string GetHotUpdateDirectoryPath()
    {
        return Application.persistentDataPath + "/Update";
    }

    public static string GetImagesDirectoryPath()
    {
        return Application.persistentDataPath + "/Images";
    }
#endif

    public static string GetDataDirectory()
    {
        switch (s_serverType)
        {
            case ServerWorkingType.EntityServer:
                return Application.persistentDataPath;
            case ServerWorkingType.VirtualServer:
                return Application.persistentDataPath + "/Virtual";
        }

        return null;
    }

    private void InitializeGameEnvironment()
	{
		if(!s_initialized)
		{
            Debug.Log("Game is started at " + System.DateTime.Now);
            s_initialized = true;

            s_rng = new System.Random();
            s_systemSettings = IOExtensions.LoadJsonData<SystemSettings>(GetSystemSettingsPath());


            s_serverType = ServerWorkingType.EntityServer;

            ServerFactory.CreateServer(s_serverType);
            ServerFactory.GetServer().Initialize(true);

            s_playerSettings = null;
            string filePath = GetPlayerSettingsPath();
            s_playerSettings = IOExtensions.LoadJsonData<PlayerSettings>(filePath);

            ApplyPlayerSettings();

            s_playerData = new PlayerData();

            if(Application.loadedLevelName != "Init")
            {
                LoadScene("Init");
            }
		}
	}

    private void BeginNewScene()
    {
        s_playerData = new PlayerData();
        LoadScene("Tutorial");
    }

    public static void LoadScene(string sceneName)
    {
        Time.timeScale = 1;
        s_nextScene = sceneName;
        Application.LoadLevel("LoadingScreen");
    }

    public static void SetPlayerData(PlayerData playerData)
    {
        s_playerData = playerData;
        if (playerData != null)
        {
            s_playerGuid = playerData.PlayerGuid;
        }
    }

    public static void SetRewardData(GeneralRewardData rewardData)
    {
        s_generalRewardData = rewardData;
        s_rankRewardData = null;
    }

    public static void SetRewardData(RankRewardData rewardData)
    {
        s_generalRewardData = null;
        s_rankRewardData = rewardData;
    }

    public static void ClearRewardData()
    {
        s_generalRewardData = null;
        s_rankRewardData = null;
    }

	public static void ApplyPlayerSettings()
	{
		if(s_playerSettings == null)
		{
			s_playerSettings = new PlayerSettings();
		}
		else
		{
			s_playerSettings.m_evt_AnyChanged -= SavePlayerSettings;
		}

		SetPerformance(s_playerSettings.m_performance);
		
		s_playerSettings.m_evt_AnyChanged += SavePlayerSettings;
	}

	public static void SetPerformance(PlayerSettings.Performance perf)
	{
		s_playerSettings.m_performance = perf;
		switch(perf)
		{
            case PlayerSettings.Performance.FPS15:
			{
                Application.targetFrameRate = 15;
				break;
			}
			case PlayerSettings.Performance.FPS30:
			{
                Application.targetFrameRate = 30;
				break;
			}
			case PlayerSettings.Performance.FPS60:
			{
                Application.targetFrameRate = 60;
				break;
			}
			case PlayerSettings.Performance.Unlimited:
			{
				Application.targetFrameRate = 150;
				break;
			}
		}

		SavePlayerSettings();
	}

	public static void SavePlayerSettings()
	{
		if(s_playerSettings != null)
		{
            string filePath = GetPlayerSettingsPath();
            IOExtensions.SaveJsonData<PlayerSettings>(filePath, s_playerSettings);
        }
	}

	public static void SetPlayerSettings(PlayerSettings settings)
	{
		if(s_playerSettings == null)
		{
			s_playerSettings = settings;
		}
	}

    public static void SaveSystemSettings()
    {
        if (s_systemSettings != null)
        {
            IOExtensions.SaveJsonData<SystemSettings>(GetSystemSettingsPath(), s_systemSettings);
        }
    }

    public static void ServerAccessDeny()
    {
        if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Resting)
        {
            string message = ServerFactory.GetServer().RequestServerRestString(Language.zhTW);
            MessageDialog.Show(message, null);
        }
        else
        {
            MessageDialog.Show("存取伺服器資料錯誤，\n是否要重新啟動遊戲？", OnRestart);
        }
    }

    public static void RestartWithError(string message, bool cancelable)
    {
        if (cancelable)
        {
            MessageDialog.Show(message, OnRestart);
        }
        else
        {
            MessageDialog.ShowNoOpt(message, RestartApplication);
        }
    }

    public static void ShowServerError(MessageDialogDelegate onFinish = null)
    {
        ServerReturnType srt = ServerFactory.GetServer().m_lastReqestMessage;
        switch(srt)
        {
            case ServerReturnType.SRT_NoError:
                break;
            case ServerReturnType.SRT_DataExamFalse:
                MessageDialog.Show("資訊驗證發生錯誤，\n請重新嘗試。", onFinish);
                break;
            case ServerReturnType.SRT_TimeOut:
                MessageDialog.Show("連接伺服器逾時，\n請重新嘗試。", onFinish);
                break;
            case ServerReturnType.SRT_VersionError:
                RestartWithError("遊戲版本驗證失敗，\n遊戲將重新啟動以進行更新。", false);
                break;
            case ServerReturnType.SRT_Resting:
                string message = ServerFactory.GetServer().RequestServerRestString(Language.zhTW);
                MessageDialog.Show(message, onFinish);
                break;
            case ServerReturnType.SRT_OtherRequesting:
                MessageDialog.Show("WTF........", onFinish);
                break;
        }
    }

    public static void OnRestart(bool val)
    {
        if (val)
        {
            RestartApplication();
        }
    }

    public static void RestartApplication()
    {
        if (s_this != null)
        {
            s_this.OnApplicationQuit();
            s_initialized = false;
            s_quiting = false;
        }

        LoadScene("Init");
    }

	//static function
	public static GameObject GetMainCamera()
	{
		return GameObject.Find("UI Root/Camera");
	}

	public static void ShakeCamera(float degree = 50, float frequency = 7, float time = 0.5f, VoidDelegate onFinish = null)
	{
		GameObject cam = GameObject.Find("UI Root/Camera");

		if(cam != null)
		{
			Shaker.Begin(cam, s_cameraInitPos, degree, frequency, false, time, onFinish);
		}
	}

	public static GameObject GetParticleCamera()
	{
		return GameObject.Find("UI Root/ParticleCamera");
	}

	public static void LockUserControl()
	{
		GameObject cam = GameObject.Find("/UI Root/Camera");
		UICamera uiCam = null;
		if(s_tempMask == 0 && cam != null)
		{
			if((uiCam = cam.GetComponent<UICamera>()) != null)
			{
				s_tempMask = uiCam.eventReceiverMask;
				uiCam.eventReceiverMask = 0;
			}
		}
	}

	public static void UnlockUserControl()
	{
		GameObject cam = GameObject.Find("/UI Root/Camera");
		UICamera uiCam = null;
		if(s_tempMask != 0 && cam != null)
		{
			if((uiCam = cam.GetComponent<UICamera>()) != null)
			{
				uiCam.eventReceiverMask = s_tempMask;
				s_tempMask = 0;
			}
		}
	}
}
