/*
 * Connects the battle logic in BattleHandler to the scene's sprite objects. Awake builds the
 * handler from the shared game data, and Start creates sprite scripts for teams, casters, places
 * and cards, then registers the handlers for battle events. Update drives the handler's state: it
 * begins or replays the battle, then ticks it and saves step backups at intervals. Event handlers
 * queue their visual work with AddEvent and call Reclaim, which makes the caller wait on the
 * handler's battle key. When an animation callback calls GiveBack and no claimer is left, the key
 * is set. Static dictionaries map logic objects to their sprite scripts and are emptied in
 * OnDestroy.
 */
#define PROF_ENABLE

using System.Collections.Generic;

using UnityEngine;

public class BattleRoot : SilentBehaviour
{
    /// <summary>
    /// Seconds counted down by m_backupTimer between periodic step backups while the battle is
    /// playing.
    /// </summary>
    private const float SAVE_PERIOD = 5f;

    /// <summary>
    /// Assigned in Awake only when game data exists, and nulled in OnDestroy. GetScript(Card) and
    /// RemoveScript dereference it. Reclaim and GiveBack do nothing while it is null.
    /// </summary>
    public static BattleRoot s_battleRoot;

    /// <summary>
    /// Prefabs loaded in Awake and cleared in OnDestroy. GetScript(Card) and SetupScript(Caster)
    /// instantiate them.
    /// </summary>
    private static GameObject s_template_CardSprite;
    private static GameObject s_template_CasterAllySprite;
    private static GameObject s_template_CasterEnemySprite;

    /// <summary>
    /// New card objects are parented under one of these, by side, and stay inactive until they are
    /// moved.
    /// </summary>
    private GameObject m_spawnPointAlly;
    private GameObject m_spawnPointEnemy;

    private GameObject m_playerPool;
    private GameObject m_enemyPool;

    public UIAtlas m_atlasRef;

    /// <summary>
    /// ResetToCaster shifts the current value into previous, so OnFinishRotate can disable the
    /// sprites that are no longer the caster or the target.
    /// </summary>
    private Sprite_Caster m_previousCaster;
    private Sprite_Caster m_currentCaster;

    private Sprite_Caster m_previousTarget;
    private Sprite_Caster m_currentTarget;

    /// <summary>
    /// Counts down in BS_PLAYING. It is reset to the full period after each save.
    /// </summary>
    private float m_backupTimer = SAVE_PERIOD;

    public bool m_enableDragPlay = true;
    public InputManager m_inputManager { get; private set; }

    /// <summary>
    /// Rescales the UI camera's last event position by 1334/Screen.width and 750/Screen.height. On
    /// a 2668x1500 screen both factors are 0.5.
    /// </summary>
    public Vector2 LastEventPosition
    {
        get
        {
            Vector2 lastPos = UICamera.lastEventPosition;
            lastPos = Utils.Mul(lastPos, new Vector2(1334.0f / Screen.width, 750.0f / Screen.height));
            return lastPos;
        }
    }

    /// <summary>
    /// Loads "Battle_" + skinName + ".prefab" from the skin bundle. When it is found, its UIAtlas
    /// becomes the replacement of m_atlasRef; otherwise the atlas is left as it is.
    /// </summary>
    public void InitializeSkin (string skinName)
    {
        GameObject battleAtlasGo = MainGameRoot.s_ab_Skin.LoadAsset<GameObject>("Battle_" + skinName + ".prefab");
        if (battleAtlasGo != null)
        {
            m_atlasRef.replacement = battleAtlasGo.GetComponent<UIAtlas>();
        }
    }

    /// <summary>
    /// Record that SaveBattleSteps writes as JSON. ClearBattleSteps writes a copy with seed -1,
    /// stage 0 and null steps and game data.
    /// </summary>
    public class StepData
    {
        public int m_seed;
        public int m_stageID;
        public List<byte> m_steps;
        public GameData m_gameData;
    }

#region SINGLETON
    /// <summary>
    /// Created anew in every Awake and nulled in OnDestroy. WaitOne and Signal check it for null
    /// first.
    /// </summary>
    public static BattleHandler s_battleHandler = null;
#endregion

#region STATIC DATA
    /// <summary>
    /// Team, caster and place entries are added by the SetupScript overloads, and card entries
    /// lazily by GetScript(Card). Dictionary.Add throws on a duplicate key, so these must be
    /// cleared (OnDestroy does it) before a new battle registers the same objects.
    /// </summary>
    private static Dictionary<Card, Sprite_Card> s_map_CardToScript = new Dictionary<Card, Sprite_Card>();
    private static Dictionary<Place, Sprite_Place> s_map_PlaceToScript = new Dictionary<Place, Sprite_Place>();
    private static Dictionary<Caster, Sprite_Caster> s_map_CasterToScript = new Dictionary<Caster, Sprite_Caster>();
    private static Dictionary<Team, Sprite_Pool> s_map_TeamToScript = new Dictionary<Team, Sprite_Pool>();

    /// <summary>
    /// Read through GetCasterInfo, which returns null for absent casters. Emptied in both Awake and
    /// OnDestroy.
    /// </summary>
    public static Dictionary<Caster, CasterInfo> s_casterObject = new Dictionary<Caster, CasterInfo>();
#endregion

    /// <summary>
    /// Set false in Awake and true at the end of InitializeBattleSetup.
    /// </summary>
    public static bool s_finishSetup { get; private set; }

    /// <summary>
    /// The handler is created before the data check, so it exists even without game data. In that
    /// case the early return leaves the templates, s_battleRoot, spawn points and input manager
    /// unset. The data lock is released only after InitializeBattle has read the data.
    /// </summary>
    void Awake()
    {
        s_battleHandler = new BattleHandler(true, false);
        s_finishSetup = false;

        if (MainGameRoot.s_gameData != null)
        {
            InitializeSkin(MainGameRoot.s_gameData.m_skin);
            s_battleHandler.InitializeBattle(MainGameRoot.s_gameData);
            MainGameRoot.s_gameDataLock = false;
        }
        else
        {
            return;
        }

        s_template_CardSprite = Resources.Load("Prefabs/Battle/Card", typeof(GameObject)) as GameObject;
        s_template_CasterAllySprite = Resources.Load("Prefabs/Battle/CasterAlly", typeof(GameObject)) as GameObject;
        s_template_CasterEnemySprite = Resources.Load("Prefabs/Battle/CasterEnemy", typeof(GameObject)) as GameObject;

        s_battleRoot = this;
        m_spawnPointAlly = transform.FindChild("AllySpawn").gameObject;
        m_spawnPointEnemy = transform.FindChild("EnemySpawn").gameObject;
        m_playerPool = transform.FindChild("PlayerPool").gameObject;
        m_enemyPool = transform.FindChild("EnemyPool").gameObject;
        m_inputManager = GameObject.Find("Input Manager").GetComponent<InputManager>();
        s_casterObject.Clear();

        // After a replay, the handler calls OnFinishRecover(int).
        s_battleHandler.RegisterBattleFinishRecoveringHandler(OnFinishRecover);
    }

    /// <summary>
    /// Remaining claimers are dropped and Signal is called, so a thread waiting on the battle key
    /// is released. This must happen before s_battleHandler is nulled, because Signal reads it.
    /// </summary>
    void OnDestroy()
    {
        s_map_CardToScript.Clear();
        s_map_PlaceToScript.Clear();
        s_map_CasterToScript.Clear();
        s_map_TeamToScript.Clear();

        s_template_CardSprite = null;
        s_template_CasterAllySprite = null;
        s_template_CasterEnemySprite = null;

        s_casterObject.Clear();

        s_battleRoot = null;

        if (s_claimers.Count > 0)
        {
            s_claimers.Clear();
            Signal();
        }
        s_battleHandler = null;

        if (s_mortgage.Count > 0)
        {
            s_mortgage.Clear();
        }
    }

	/// <summary>
	/// Sprites are built here only when no recovery is pending; otherwise OnFinishRecover builds
	/// them after the replay. The three handlers registered next cover card moves and card viewing.
	/// </summary>
	void Start()
    {
        if (MainGameRoot.s_recoverStep == null)
        {
            InitializeBattleSetup();
        }

        SilentEventHandler handler;

        handler = BeforeCardPlaceChanged;
        s_battleHandler.RegisterSilentEvent(BattleEventType.BE_BeforeChangePlace, this, handler, null, null);

        handler = AfterCardPlaceChanged;
        s_battleHandler.RegisterSilentEvent(BattleEventType.BE_AfterChangePlace, this, handler, null, null);

        handler = OnViewCards;
        s_battleHandler.RegisterSilentEvent(BattleEventType.BE_Caster_OnViewCards, this, handler, null, null);

        // A module stage runs at scale 1 and instantiates the module prefab under this object.
        // Otherwise the speed comes from player settings: Speed2x gives 2, Speed4x gives 4,
        // anything else gives 1.
        if (MainGameRoot.s_gameData != null && MainGameRoot.s_gameData.m_module != null)
        {
            Time.timeScale = 1.0f;
            GameObject moduleGo = Resources.Load<GameObject>(MainGameRoot.s_gameData.m_module);
            UITools.AddGameObject(moduleGo, transform);
        }
        else
        {
			PlayerSettings.BattleSpeed battleSpeed = MainGameRoot.s_playerSettings.m_battleSpeed;
			if (battleSpeed == PlayerSettings.BattleSpeed.Speed2x) { Time.timeScale = 2.0f; }
			else if (battleSpeed == PlayerSettings.BattleSpeed.Speed4x) { Time.timeScale = 4.0f; }
			else { Time.timeScale = 1.0f; }
        }

        // The dialog type is resolved by name and added as a component on a new child object. Its
        // finish delegate clears m_dialog. If the name does not resolve, or the setup throws (for
        // example when the component is not a Dialog_Base, so GetComponent returns null), m_dialog
        // is cleared at once so Update can begin the battle.
        if (MainGameRoot.s_gameData.m_dialog != null)
        {
            string dialogTypeName = MainGameRoot.s_gameData.m_dialog;
            System.Type dialogType = System.Type.GetType(dialogTypeName);
            if (dialogType != null)
            {
                try
                {
                    GameObject dialogObject = new GameObject();
                    dialogObject.AddComponent(dialogType);
                    dialogObject.transform.SetParent(transform, false);

                    Dialog_Base dialog = dialogObject.GetComponent<Dialog_Base>();
                    dialog.AddFinishDelegate(OnFinishDialog);
                }
                catch
                {
                    MainGameRoot.s_gameData.m_dialog = null;
                }
            }
            else
            {
                MainGameRoot.s_gameData.m_dialog = null;
            }
        }

        // Looks up the stage record for the music index; 5f is passed as PlayByIndex's second
        // argument.
        var ds = DB_Level.s_stageDataMap[MainGameRoot.s_gameData.m_stageID];
        MusicManager.s_this.PlayByIndex((int)ds.m_musicIndex, 5f);
    }

    /// <summary>
    /// Once m_dialog is null, the next Update in BS_INITIALIZED calls BeginBattle.
    /// </summary>
    void OnFinishDialog()
    {
        MainGameRoot.s_gameData.m_dialog = null;
    }

    /// <summary>
    /// In BS_INITIALIZED with a pending recovery, events are narrowed to the Normal mask, the saved
    /// steps are replayed and input is deep-locked until OnFinishRecover unlocks it. Without a
    /// recovery, the battle begins once no dialog is showing; while a dialog is up, steps are saved
    /// every frame instead.
    /// </summary>
    protected override void Update ()
    {
        base.Update();
        switch (s_battleHandler.m_battleState)
        {
            case BattleHandler.BattleState.BS_PREPARE:
                Debug.Log("Battle cannot be initialized!!");
                break;
            case BattleHandler.BattleState.BS_INITIALIZED:
                if (MainGameRoot.s_recoverStep != null)
                {
                    s_battleHandler.EventTypeMask = BattleEvent.EventTypeMask.Normal;
                    s_battleHandler.RecoverBattle(MainGameRoot.s_recoverStep);
                    m_inputManager.DeepLock();
                }
                else
                {
                    if (MainGameRoot.s_gameData.m_dialog == null)
                    {
                        s_battleHandler.BeginBattle();
                    }
                    else
                    {
                        SaveBattleSteps();
                    }
                }
                break;
            case BattleHandler.BattleState.BS_PLAYING:
                s_battleHandler.Update();
                // Backups run only outside module stages. The timer is reset to the full period
                // rather than having it added, so any overshoot below zero is dropped.
                if (MainGameRoot.s_gameData == null || MainGameRoot.s_gameData.m_module == null)
                {
                    m_backupTimer -= RealTime.deltaTime;

                    if (m_backupTimer < 0f)
                    {
                        SaveBattleSteps();
                        m_backupTimer = SAVE_PERIOD;
                    }
                }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Builds a pool for each team and a sprite for each caster, then attaches the cards already in
	/// hand, ground, pile and nether at the tail of their place with no callback. Library, void and
	/// parallel cards get sprites only when GetScript(Card) is first called for them.
	/// </summary>
	private void InitializeBattleSetup()
    {
        Battle battle = s_battleHandler.m_battle;
        foreach (Team team in battle.m_teams)
        {
            Sprite_Pool pool = SetupScript(team);
            foreach (Caster caster in team.m_casters)
            {
                Sprite_Caster casterScript = SetupScript(caster, pool);
                pool.AddCasterScript(casterScript);
                Sprite_Place placeScript = null;

                placeScript = GetScript(caster.m_hand);
                foreach (Card card in caster.m_hand.m_cards)
                {
                    Sprite_Card cardScript = GetScript(card);
                    cardScript.SetParent(placeScript, null, PlaceMethod.PM_Tail, 0);
                }

                placeScript = GetScript(caster.m_ground);
                foreach (Card card in caster.m_ground.m_cards)
                {
                    Sprite_Card cardScript = GetScript(card);
                    cardScript.SetParent(placeScript, null, PlaceMethod.PM_Tail, 0);

                    // Ground traps of any team other than the host are marked with SetTrap.
                    if (card.GetProperty().m_type == CardType.CT_Trap && team.m_teamID != Team.TeamID.TID_Host)
                    {
                        cardScript.SetTrap();
                    }
                }

                placeScript = GetScript(caster.m_pile);
                foreach (Card card in caster.m_pile.m_cards)
                {
                    Sprite_Card cardScript = GetScript(card);
                    cardScript.SetParent(placeScript, null, PlaceMethod.PM_Tail, 0);
                }

                placeScript = GetScript(caster.m_nether);
                foreach (Card card in caster.m_nether.m_cards)
                {
                    Sprite_Card cardScript = GetScript(card);
                    cardScript.SetParent(placeScript, null, PlaceMethod.PM_Tail, 0);
                }
            }
        }

        s_finishSetup = true;
    }

    /// <summary>
    /// Sets the starting current caster without touching the previous one. ResetToCaster later
    /// moves this value into m_previousCaster.
    /// </summary>
    public void SetInitailCaster(Sprite_Caster caster)
    {
        m_currentCaster = caster;
    }

    public void SetInitailTarget(Sprite_Caster caster)
    {
        m_currentTarget = caster;
    }

    /// <summary>
    /// The index is not used. The replay's finishing work is queued, the All event mask is
    /// restored, and Reclaim holds the battle until the queued overload calls GiveBack.
    /// </summary>
    private void OnFinishRecover(int index)
    {
        AddEvent(new SilenctEventParam(null, null, Response.R_OK, null, OnFinishRecover));

        s_battleHandler.EventTypeMask = BattleEvent.EventTypeMask.All;
        Reclaim(this);
    }

    /// <summary>
    /// Runs from the event queue. It unlocks input and builds the sprites that Start skipped during
    /// recovery. It then invalidates the info of every caster so it is refreshed against the
    /// replayed state.
    /// </summary>
    private void OnFinishRecover(SilenctEventParam param)
    {
        m_inputManager.DeepUnlock();
        InitializeBattleSetup();

        foreach (var team in s_battleHandler.m_battle.m_teams)
        {
            foreach (var caster in team.m_casters)
            {
                GetCasterInfo(caster).InvalidateData();
            }
        }
        
        GiveBack(this);
    }

    /// <summary>
    /// Does nothing without game data. m_steps is stored by reference, since List is a reference
    /// type, so the JSON holds whatever the list contains when it is saved.
    /// </summary>
    public static void SaveBattleSteps()
    {
        if (MainGameRoot.s_gameData != null)
        {
            string backupPath = MainGameRoot.GetStepBackupPath();
            StepData stepData = new StepData();
            stepData.m_seed = MainGameRoot.s_gameData.m_seed;
            stepData.m_stageID = MainGameRoot.s_gameData.m_stageID;
            stepData.m_steps = s_battleHandler.m_steps;
            stepData.m_gameData = MainGameRoot.s_gameData;
            IOExtensions.SaveJsonData(backupPath, stepData);
        }
    }

    /// <summary>
    /// Overwrites the backup with the sentinel record rather than deleting the file.
    /// </summary>
    public static void ClearBattleSteps()
    {
        string backupPath = MainGameRoot.GetStepBackupPath();
        StepData stepData = new StepData();
        stepData.m_seed = -1;
        stepData.m_stageID = 0;
        stepData.m_steps = null;
        stepData.m_gameData = null;
        IOExtensions.SaveJsonData(backupPath, stepData);
    }

    /// <summary>
    /// Both helpers skip the call when there is no handler or no battle key.
    /// </summary>
    private static void WaitOne()
    {
        if (s_battleHandler != null && s_battleHandler.m_battleKey != null)
        {
            s_battleHandler.m_battleKey.WaitOne();
        }
    }

    private static void Signal()
    {
        if (s_battleHandler != null && s_battleHandler.m_battleKey != null)
        {
            s_battleHandler.m_battleKey.Set();
        }
    }

    /// <summary>
    /// s_claimers holds sprites whose queued work currently holds the battle. s_mortgage holds
    /// GiveBack calls that arrived with no matching claim. For example, GiveBack(A) with no claim
    /// gives mortgage [A]; a later Reclaim(A) removes that entry and neither registers nor waits.
    /// </summary>
    private static List<SilentBehaviour> s_claimers = new List<SilentBehaviour>();
    private static List<SilentBehaviour> s_mortgage = new List<SilentBehaviour>();
    /// <summary>
    /// Only the claim that finds the list empty waits, and it waits outside the lock so GiveBack
    /// can still take it. Example: from [], Reclaim(A) gives [A] and waits; Reclaim(B) then gives
    /// [A,B] without waiting.
    /// </summary>
    public static void Reclaim(SilentBehaviour claimer)
    {
        bool needWait = false;
        if (s_battleRoot != null)
        {
            lock (s_battleRoot)
            {
                if (!s_mortgage.Remove(claimer))
                {
                    needWait = s_claimers.Count == 0;
                    s_claimers.Add(claimer);
                    BattleLog("Reclaim count is " + s_claimers.Count + " " + claimer.GetType().ToString());
                }
            }

            if (needWait) WaitOne();
        }
    }

    /// <summary>
    /// Signals only when the last claimer is removed. Example: from [A,B], GiveBack(A) leaves [B]
    /// and does not signal; GiveBack(B) leaves [] and signals. List.Remove takes out one
    /// occurrence, so duplicate claims need matching give-backs.
    /// </summary>
    public static void GiveBack(SilentBehaviour claimer)
    {
        bool signaled = false;
        if (s_battleRoot != null)
        {
            lock (s_battleRoot)
            {
                if (!s_claimers.Remove(claimer))
                {
                    s_mortgage.Add(claimer);
                    Debug.Log("WTF!!!!!!!!!");
                }
                else
                {
                    signaled = s_claimers.Count == 0;
                    BattleLog("GiveBack count is " + s_claimers.Count + " " + claimer.GetType().ToString());
                }
            }

            if (signaled) Signal();
        }
    }

    public static void BattleLog(string str)
    {
    }

    /// <summary>
    /// Returns null for a null caster or one with no registered info.
    /// </summary>
    public static CasterInfo GetCasterInfo(Caster caster)
    {
        if (caster != null && s_casterObject.ContainsKey(caster))
        {
            return s_casterObject[caster];
        }

        return null;
    }

    /// <summary>
    /// A known card's sprite is refreshed with UpdateInfo. Otherwise a sprite is instantiated and
    /// sided by whether the card's caster is an ally. It is parented under that side's spawn point,
    /// left inactive and registered for input. This path needs Awake to have loaded the template
    /// and set s_battleRoot.
    /// </summary>
    public static Sprite_Card GetScript(Card card)
    {
        Sprite_Card script = null;
        if (s_map_CardToScript.ContainsKey(card))
        {
            script = s_map_CardToScript[card];
            script.UpdateInfo();
        }
        else
        {
            GameObject go = Instantiate(s_template_CardSprite);
            script = go.GetComponent<Sprite_Card>();
            script.SetInfo(card);
            bool isAlly = s_battleHandler.m_battleController.IsAlly(card.GetCaster());
            GameObject prefab = isAlly ? s_battleRoot.m_spawnPointAlly : s_battleRoot.m_spawnPointEnemy;
            script.SetSide(isAlly);
            go.transform.SetParent(prefab.transform, false);
            go.SetActive(false);

            s_map_CardToScript.Add(card, script);
            s_battleRoot.m_inputManager.RegisterEvent(script);
        }

        return (script);
    }

    /// <summary>
    /// Unknown cards are ignored. Known ones are unregistered from input before their object is
    /// destroyed.
    /// </summary>
    public static void RemoveScript(Card card)
    {
        if (s_map_CardToScript.ContainsKey(card))
        {
            Sprite_Card script = s_map_CardToScript[card];

            s_map_CardToScript.Remove(card);
            s_battleRoot.m_inputManager.UnregisterEvent(script);
            Destroy(script.gameObject);
        }
    }

    /// <summary>
    /// Place, caster and team lookups return null for keys not registered by SetupScript.
    /// </summary>
    public static Sprite_Place GetScript(Place place)
    {
        Sprite_Place script = null;
        if (s_map_PlaceToScript.ContainsKey(place))
        {
            script = s_map_PlaceToScript[place];
        }

        return (script);
    }

    public static Sprite_Caster GetScript(Caster caster)
    {
        Sprite_Caster script = null;
        if (s_map_CasterToScript.ContainsKey(caster))
        {
            script = s_map_CasterToScript[caster];
        }

        return (script);
    }

    public static Sprite_Pool GetScript(Team team)
    {
        Sprite_Pool script = null;
        if (s_map_TeamToScript.ContainsKey(team))
        {
            script = s_map_TeamToScript[team];
        }

        return (script);
    }

    /// <summary>
    /// Makes the caster and its controller-chosen target current and enables both. onFinish goes to
    /// exactly one pool: the target pool when its current caster differs from the new target (a
    /// conflict), otherwise the caster pool.
    /// </summary>
    public void ResetToCaster(Caster caster, VoidDelegate onFinish = null)
    {
        BattleController bc = s_battleHandler.m_battleController;
        Caster target = bc.GetTarget(caster);

        m_previousCaster = m_currentCaster;
        m_currentCaster = GetScript(caster);

        m_previousTarget = m_currentTarget;
        m_currentTarget = GetScript(target);

        m_currentCaster.SetEnable(true);
        m_currentTarget.SetEnable(true);

        Sprite_Pool casterPool = GetScript(m_currentCaster.m_caster.m_team);
        Sprite_Pool targetPool = GetScript(m_currentTarget.m_caster.m_team);

        bool isPoolConflict = targetPool.m_currentCaster != m_currentTarget;
        casterPool.SetToCaster(m_currentCaster, false, false, isPoolConflict ? null : onFinish);
        targetPool.SetToCaster(m_currentTarget, false, false, isPoolConflict ? onFinish : null);

        // When the caster changes, hand input moves to the new caster and OnFinishRotate runs
        // after 0.5 seconds. m_previousCaster must be non-null here, for example set through
        // SetInitailCaster.
        if (m_currentCaster != m_previousCaster)
        {
            m_previousCaster.SetHandEnable(false, true);
            m_currentCaster.SetHandEnable(true, true);

            GetCasterInfo(caster).SetCurrent();
            GetCasterInfo(target).SetCurrent();
            StartCoroutine(WaitForSecondAndDo(0.5f, OnFinishRotate));
        }

        casterPool.SetCurrentCaster(m_currentCaster);
        targetPool.SetCurrentCaster(m_currentTarget);
        casterPool.ToGround();

        // When caster and target share a pool, ToGround is called on it only once.
        if (casterPool != targetPool)
        {
            targetPool.ToGround();
        }
    }
    /// <summary>
    /// Repeats ResetToCaster's pool refresh for the current pair without changing casters. The
    /// caster pool gets true as its third argument.
    /// </summary>
    public void RefreshGround(VoidDelegate onFinish = null)
    {
        Sprite_Pool casterPool = GetScript(m_currentCaster.m_caster.m_team);
        Sprite_Pool targetPool = GetScript(m_currentTarget.m_caster.m_team);

        bool isPoolConflict = targetPool.m_currentCaster != m_currentTarget;
        casterPool.SetToCaster(m_currentCaster, false, true, isPoolConflict ? null : onFinish);
        targetPool.SetToCaster(m_currentTarget, false, false, isPoolConflict ? onFinish : null);

        casterPool.ToGround();

        if (casterPool != targetPool)
        {
            targetPool.ToGround();
        }
    }

    /// <summary>
    /// Disables only previous sprites that are now neither caster nor target. Example: previous
    /// caster A, now caster B targeting A, so A stays enabled.
    /// </summary>
    void OnFinishRotate()
    {
        if (m_previousCaster != m_currentCaster && m_previousCaster != m_currentTarget)
        {
            m_previousCaster.SetEnable(false);
        }

        if (m_previousTarget != m_currentCaster && m_previousTarget != m_currentTarget)
        {
            m_previousTarget.SetEnable(false);
        }
    }

    /// <summary>
    /// A move within the same place returns without claiming. Otherwise the visual move is queued
    /// and the battle is held until OnFinishCardPlaceChanged gives it back.
    /// </summary>
    void BeforeCardPlaceChanged (BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleEventDesc_PlaceChange desc = (BattleEventDesc_PlaceChange)eventDesc;

        Card card = (Card)invoker;

        Place origPlace = desc.m_origPlace;
        Place finalPlace = desc.m_finalPlace;

        if (origPlace == finalPlace)
        {
            return;
        }

        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, BeforeCardPlaceChanged));

        Reclaim(this);
    }

    void BeforeCardPlaceChanged(SilenctEventParam eventParam)
    {
        Card card = (Card)eventParam.m_invoker;

        BattleEventDesc_PlaceChange desc = (BattleEventDesc_PlaceChange)eventParam.m_eventDesc;
        Place finalPlace = desc.m_finalPlace;

        Sprite_Card cardScript = GetScript(card);
        Sprite_Place placeScript = GetScript(finalPlace);

        // The card sprite follows the logic move with its method and parameter. The callback must
        // fire for the claim to be released.
        cardScript.SetParent(placeScript, OnFinishCardPlaceChanged, desc.m_method, desc.m_param);
    }

    void OnFinishCardPlaceChanged (GameObject go)
    {
        GiveBack(this);
    }

    /// <summary>
    /// Queued without Reclaim, so the battle does not wait. The origin place is told afterwards
    /// that a child has left.
    /// </summary>
    void AfterCardPlaceChanged (BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, AfterCardPlaceChanged));
    }

    void AfterCardPlaceChanged(SilenctEventParam eventParam)
    {
        BattleEventDesc_PlaceChange desc = (BattleEventDesc_PlaceChange)eventParam.m_eventDesc;
        Place origPlace = desc.m_origPlace;
        Sprite_Place placeScript = GetScript(origPlace);
        placeScript.AfterRemoveChild();
    }

    /// <summary>
    /// Holds the battle until the BattleCardViewer on this object finishes showing the cards.
    /// </summary>
    void OnViewCards (BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnViewCards));
        Reclaim(this);
    }

    void OnViewCards (SilenctEventParam eventParam)
    {
        BattleEventDesc_ViewCard desc = (BattleEventDesc_ViewCard)eventParam.m_eventDesc;
        GetComponent<BattleCardViewer>().ShowCards(desc.m_viewCards, OnFinishViewCards);
    }

    void OnFinishViewCards ()
    {
        GiveBack(this);
    }

    /// <summary>
    /// Host maps to the player pool and Target to the enemy pool. The chosen pool is set up for the
    /// team and registered; registering the same team twice throws in Dictionary.Add.
    /// </summary>
    private Sprite_Pool SetupScript (Team team)
    {
        Sprite_Pool pool = null;
        if (team.m_teamID == Team.TeamID.TID_Host)
        {
            pool = m_playerPool.GetComponent<Sprite_Pool>();
        }
        else if (team.m_teamID == Team.TeamID.TID_Target)
        {
            pool = m_enemyPool.GetComponent<Sprite_Pool>();
        }
        else
        {

        }

        pool.Setup(team);
        s_map_TeamToScript.Add(team, pool);

        return (pool);
    }

    /// <summary>
    /// Picks the ally or enemy template and parents the sprite under its pool. The local transform
    /// is reset after Setup. The caster and its seven places are then registered for the GetScript
    /// lookups.
    /// </summary>
    private Sprite_Caster SetupScript (Caster caster, Sprite_Pool parent)
    {
        Sprite_Caster script = null;

        bool isAlly = s_battleHandler.m_battleController.IsAlly(caster);
        GameObject match = isAlly ? s_template_CasterAllySprite : s_template_CasterEnemySprite;
        GameObject gameObject = Instantiate(match) as GameObject;
        script = gameObject.GetComponent<Sprite_Caster>();
        script.transform.SetParent(parent.transform);

        Caster host = s_battleHandler.m_battleController.GetActiveCaster();
        Caster target = s_battleHandler.m_battleController.GetTarget(host);

        script.Setup(caster, parent);
        script.transform.localScale = Vector3.one;
        script.transform.localRotation = Quaternion.identity;
        script.transform.localPosition = Vector3.zero;

        s_map_CasterToScript.Add(caster, script);
        s_map_PlaceToScript.Add(caster.m_ground, script.GetGround());
        s_map_PlaceToScript.Add(caster.m_hand, script.GetHand());
        s_map_PlaceToScript.Add(caster.m_library, script.GetLibrary());
        s_map_PlaceToScript.Add(caster.m_nether, script.GetNether());
        s_map_PlaceToScript.Add(caster.m_pile, script.GetPile());
        s_map_PlaceToScript.Add(caster.m_void, script.GetVoid());
        s_map_PlaceToScript.Add(caster.m_parallel, script.GetParallel());

        return (script);
    }
}
