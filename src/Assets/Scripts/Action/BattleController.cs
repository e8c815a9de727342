/*
 * Runs the turn flow of a card battle for one battle layout, with the controller class chosen at
 * runtime from the BattleType name. The abstract BattleController sets the order of calls.
 * Initialize builds the teams, casters and decks from GameData and StageData and seeds the random
 * generator. BeginBattle fills the hands and starts the first turn. Each Update then checks the
 * active caster and passes the turn on when that caster has nothing playable. DeclareDeath either
 * ends the battle for the other team or, in 5v5, retargets the attackers of the dead caster.
 */
using System;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////

public abstract class BattleController
{
    protected BattleController() { }
    
    //// Interface

    public abstract bool Initialize(GameData gameData, StageData stageData);

    // MP incrment speed
    public abstract float GetActionCost();

    // Draw initial cards, start the first turn, etc.
    public abstract void BeginBattle();

    // Caster die, victory or defeat
    public abstract void EndBattle();

    /// <summary>
    /// Called for a caster that has died: implementations either end the battle with the opposing
    /// team passed to EndBattle, or move attackers onto another caster of the dead one's team.
    /// </summary>
    public abstract void DeclareDeath(Caster caster);

    public abstract void Update();

    public BattleEventType CurrentState { get; set; }

    public abstract int GetMemberCount();
    public abstract int GetEnemyCount();
    public abstract int GetCasterCount();
    public abstract int GetMainPlayerIndex();

    //// These are character indexes, not speed indexes

    // Index within the \Batllecontroller\casters array
    public abstract int GetCasterIndex(Caster caster);

    // index within the m_allyTeam array
    public abstract int GetMemberIndex(Caster caster);

    // index within the m_targetTeam array
    public abstract int GetEnemyIndex(Caster caster);

    // index within the corresponding team array, if we use 2 5v5 situation
    public abstract int GetIndexInHisTeam(Caster caster);

    public abstract Caster GetMainPlayer();
    public abstract Caster GetMainPlayerTarget();

    public abstract Caster GetMember(int index);
    public abstract Caster GetEnemy(int index);
    public abstract Caster GetCaster(int index);
    public abstract Caster GetTarget(Caster someone);

    // Who is action
    public abstract Caster GetActiveCaster();
    public abstract int GetActiveCasterIdx();

    // Return next alive caster in the team of passed in caster
    // Will return null if all caster in the team is dead
    public abstract Caster FindNextAliveCaster(Caster caster);

    public abstract System.Random GetRNG();

    public abstract bool IsMainPlayer(Caster caster);
    public abstract bool IsMainPlayerTarget(Caster caster);
    public abstract bool IsAlly(Caster caster);
    public abstract bool IsEnemy(Caster caster);

    /// <summary>
    /// Builds the controller by name: the enum name with its BT_ prefix swapped, e.g. BT_5v5
    /// becomes BattleController_5v5, is resolved with Type.GetType and constructed with the battle
    /// as its only argument. A bare type name is only searched in the calling assembly and the core
    /// library, so each controller class must sit in this assembly outside any namespace; an
    /// unresolved name gives null and CreateInstance then throws.
    /// </summary>
    public static BattleController GetBattleController(BattleType battleType, Battle battle)
    {
        string classStr = battleType.ToString().Replace("BT_", "BattleController_");
        Type curType = Type.GetType(classStr);
        return Activator.CreateInstance(curType, battle) as BattleController;
    }

    /// <summary>
    /// The counts are fixed per class, so a throwaway instance is built with a null Battle; this
    /// works because the constructors only store the argument.
    /// </summary>
    public static int GetMemberCount(BattleType battleType)
    {
        string classStr = battleType.ToString().Replace("BT_", "BattleController_");
        Type curType = Type.GetType(classStr);
        BattleController bc = Activator.CreateInstance(curType, new object[] { null }) as BattleController;
        return bc.GetMemberCount();
    }

    public static int GetEnemyCount(BattleType battleType)
    {
        string classStr = battleType.ToString().Replace("BT_", "BattleController_");
        Type curType = Type.GetType(classStr);
        BattleController bc = Activator.CreateInstance(curType, new object[] { null }) as BattleController;
        return bc.GetEnemyCount();
    }
    
    public static int GetCasterCount(BattleType battleType)
    {
        string classStr = battleType.ToString().Replace("BT_", "BattleController_");
        Type curType = Type.GetType(classStr);
        BattleController bc = Activator.CreateInstance(curType, new object[] { null }) as BattleController;
        return bc.GetCasterCount();
    }

    /// <summary>
    /// True only when the active caster is human-controlled, is in the Waiting state and holds at
    /// least one playable card. An AI caster, any other state or a hand with nothing playable gives
    /// false. It needs an active caster, so it can only run after Initialize has succeeded.
    /// </summary>
    public virtual bool IsWaitingForPlayingCard()
    {
        Caster curCaster = GetActiveCaster();

        if (!curCaster.m_isAI && curCaster.m_state == Caster.State.Waiting)
        {
            bool hasPlayable = false;
            foreach (Card card in curCaster.m_hand.m_cards)
            {
                if (card.IsPlayable())
                {
                    hasPlayable = true;
                    break;
                }
            }
            if (hasPlayable)
            {
                return true;
            }
        }

        return false;
    }
};

//////////////////////////////////////////////////////////////////////

public class BattleController_1Pv1M : BattleController
{
    ///////////////////////////////////////////////////////////////////////

    public BattleController_1Pv1M(Battle battle)
        : base()
    {
        // Casters, generator and turn state stay null until Initialize, and the turn and lookup
        // methods expect Initialize to have returned true first.
        m_battle = battle;
        m_caster_P = null;
        m_caster_M = null;
        m_rng = null;
    }

    public GameData m_gameData { get; protected set; }

    /// <summary>
    /// Rejects anything but a BT_1Pv1M stage with exactly two slot descriptors, returning false
    /// before any state is touched.
    /// </summary>
    public override bool Initialize(GameData gameData, StageData stageData)
    {
        if (stageData.m_battleType != BattleType.BT_1Pv1M)
        {
            return false;
        }

        if (stageData.m_slotDescriptors.Count != 2)
        {
            return false;
        }

        m_gameData = gameData;

        m_rng = new MyRandom(gameData.m_seed);

        // Drawing ten values advances m_rng, so for a given seed the random start pick below
        // depends on these draws.
        List<int> tempRNG = new List<int>();
        for (int i = 0; i < 10; ++i)
        {
            tempRNG.Add(m_rng.Next());
        }

        Team allyTeam = new Team();
        Team targetTeam = new Team();

        allyTeam.Initialize(m_battle, 0, Team.TeamID.TID_Ally);
        targetTeam.Initialize(m_battle, 1, Team.TeamID.TID_Target);

        m_caster_P = new Caster();
        m_caster_M = new Caster();

        bool fixSetup = stageData.m_fixSetup;

        foreach (SlotData slot in gameData.m_slotDataList)
        {
            CasterSlotType slotType = slot.m_slotType;

            Caster caster = null;
            Team team = null;
            // A slot with the CST_PLAYER flag fills m_caster_P on the ally team; every other slot
            // fills m_caster_M on the target team.
            if ((slotType & CasterSlotType.CST_PLAYER) != 0)
            {
                caster = m_caster_P;
                team = allyTeam;
            }
            else
            {
                caster = m_caster_M;
                team = targetTeam;
            }

            FixData fixData = slot.m_fixData;

            caster.Initialize(team, team.m_teamNumber, slot, stageData.m_actionBonus);

            // A fixed card list, when given, sets up the caster directly; otherwise the slot's
            // deck is loaded into the library and shuffled.
            if (fixData.m_fixDeck != null)
            {
                Functions.InitializeFromListDeck(caster, fixData.m_fixDeck);
            }
            else
            {
                Functions.InitializeFromDeck(caster.m_library, fixData.m_deck);

                caster.m_library.Shuffle();
            }
        }

        // Next(0, 2) excludes its upper bound, so it yields 0 or 1, which GetCaster maps to P or
        // M. Without a random start, P opens when the main player's slot is 0, and M opens for any
        // other slot.
        if (stageData.m_randomStart)
        {
            int activeCasterIdx = m_rng.Next(0, 2);

            m_activeCasterIdx = activeCasterIdx;
            m_activeCaster = GetCaster(activeCasterIdx);
        }
        else
        {
            if (gameData.GetMainPlayerSlot() == 0)
            {
                m_activeCasterIdx = 0;
                m_activeCaster = m_caster_P;
            }
            else
            {
                m_activeCasterIdx = 1;
                m_activeCaster = m_caster_M;
            }
        }

        m_actionCost = stageData.m_actionCost;

        return true;
    }

    public override float GetActionCost()
    {
        return m_actionCost;
    }

    /// <summary>
    /// Both hands are filled before either caster's BeginBattle runs. Only the active caster then
    /// begins a turn, with 0.5 where ChangeTurn later passes 1.0.
    /// </summary>
    public override void BeginBattle()
    {
        m_caster_P.FillHand();
        m_caster_M.FillHand();

        m_caster_P.BeginBattle();
        m_caster_M.BeginBattle();

        m_activeCaster.BeginTurn(0.5f);
    }

    public override void EndBattle()
    {
    }

    public override void DeclareDeath(Caster caster)
    {
        caster.GetHandler().EndBattle(GetTarget(caster).m_team);
    }

    /// <summary>
    /// Ends the current turn and flips the index 0↔1. m_activeCaster is reassigned together with
    /// the index so the two always agree. The new caster then begins its turn with 1.0.
    /// </summary>
    public void ChangeTurn()
    {
        m_activeCaster.EndTurn();

        m_activeCasterIdx = (m_activeCasterIdx + 1) % 2;
        m_activeCaster = m_activeCasterIdx == 0 ? m_caster_P : m_caster_M;

        m_activeCaster.BeginTurn(1.0f);
    }

    /// <summary>
    /// Passes the turn when nothing in the active caster's hand is playable. When the active caster
    /// is AI, m_caster_M is told to auto-play. A human active caster with a playable card gets no
    /// action here and waits for input.
    /// </summary>
    public override void Update()
    {
        bool hasPlayable = false;
        foreach (Card card in m_activeCaster.m_hand.m_cards)
        {
            if (card.IsPlayable())
            {
                hasPlayable = true;
                break;
            }
        }
        
        // If the active caster does not has a playable card, we will change turn automatically
        if (!hasPlayable)
        {
            ChangeTurn();
        }
        else if (m_activeCaster.m_isAI)
        {
            // Now, Caster_1 will do the AutoPlay
            m_caster_M.AutoPlay();
        }
    }

    ///////////////////////////////////////////////////////////////////////

    public override int GetEnemyCount()
    {
        return 1;
    }

    public override int GetMemberCount()
    {
        return 1;
    }

    public override int GetCasterCount()
    {
        return 2;
    }

    public override int GetMainPlayerIndex()
    {
        return 0;
    }


    public override int GetCasterIndex(Caster caster)
    {
        if (caster == m_caster_P)
        {
            return 0;
        }
        else if (caster == m_caster_M)
        {
            return 1;
        }

        return -1;
    }

    public override int GetMemberIndex(Caster caster)
    {
        if (caster == m_caster_P)
        {
            return 0;
        }

        return -1;
    }

    public override int GetEnemyIndex(Caster caster)
    {
        if (caster == m_caster_M)
        {
            return 0;
        }

        return -1;
    }


    /// <summary>
    /// Each team holds a single caster, so both known casters sit at index 0 of their own team, and
    /// any other caster gives -1.
    /// </summary>
    public override int GetIndexInHisTeam(Caster caster)
    {
        if (caster == m_caster_P || caster == m_caster_M)
        {
            return 0;
        }

        return -1;
    }

    public override Caster GetMainPlayer()
    {
        return m_caster_P;
    }

    public override Caster GetMainPlayerTarget()
    {
        return m_caster_M;
    }


    public override Caster GetMember(int index)
    {
        return index == 0 ? m_caster_P : null;
    }

    public override Caster GetEnemy(int index)
    {
        return index == 0 ? m_caster_M : null;
    }

    /// <summary>
    /// Any index other than 0, including out-of-range values such as 5 or -1, returns M.
    /// </summary>
    public override Caster GetCaster(int index)
    {
        return index == 0 ? m_caster_P : m_caster_M;
    }


    public override Caster GetTarget(Caster someone)
    {
        return someone == m_caster_M ? m_caster_P : (someone == m_caster_P ? m_caster_M : null);
    }


    public override Caster GetActiveCaster()
    {
        return m_activeCaster;
    }

    public override int GetActiveCasterIdx()
    {
        return m_activeCasterIdx;
    }

    /// <summary>
    /// With one caster per team there is never another teammate to move to, so the result is always
    /// null.
    /// </summary>
    public override Caster FindNextAliveCaster(Caster caster)
    {
        return null;
    }

    public override System.Random GetRNG()
    {
        return m_rng;
    }

    public override bool IsMainPlayer(Caster caster)
    {
        return caster == m_caster_P;
    }

    public override bool IsMainPlayerTarget(Caster caster)
    {
        return caster == m_caster_M;
    }

    public override bool IsAlly(Caster caster)
    {
        return caster == m_caster_P;
    }

    public override bool IsEnemy(Caster caster)
    {
        return caster == m_caster_M;
    }

    ///////////////////////////////////////////////////////////////////////

    protected Battle m_battle;

    /// <summary>
    /// Created in Initialize: P is the caster from the player-flagged slot on the ally team, and M
    /// is the caster on the target team.
    /// </summary>
    protected Caster m_caster_P;
    protected Caster m_caster_M;

    protected System.Random m_rng;

    /// <summary>
    /// Index 0 must go with m_caster_P and 1 with m_caster_M; Initialize and ChangeTurn set both
    /// together.
    /// </summary>
    protected int m_activeCasterIdx;
    protected Caster m_activeCaster;

    protected float m_actionCost;
};

//////////////////////////////////////////////////////////////////////

public class BattleController_1Pv1M_Auto : BattleController_1Pv1M
{
    public BattleController_1Pv1M_Auto(Battle battle)
        : base(battle)
    {
    }

    /// <summary>
    /// Same setup as the base class, but only for BT_1Pv1M_Auto. It skips the ten warm-up draws and
    /// ignores m_randomStart, so the main player's slot alone decides who opens.
    /// </summary>
    public override bool Initialize(GameData gameData, StageData stageData)
    {
        if (stageData.m_battleType != BattleType.BT_1Pv1M_Auto)
        {
            return false;
        }

        if (stageData.m_slotDescriptors.Count != 2)
        {
            return false;
        }

        m_gameData = gameData;

        m_rng = new MyRandom(gameData.m_seed);

        Team allyTeam = new Team();
        Team targetTeam = new Team();

        allyTeam.Initialize(m_battle, 0, Team.TeamID.TID_Ally);
        targetTeam.Initialize(m_battle, 1, Team.TeamID.TID_Target);

        m_caster_P = new Caster();
        m_caster_M = new Caster();

        bool fixSetup = stageData.m_fixSetup;

        foreach (SlotData slot in gameData.m_slotDataList)
        {
            CasterSlotType slotType = slot.m_slotType;

            Caster caster = null;
            Team team = null;
            if ((slotType & CasterSlotType.CST_PLAYER) != 0)
            {
                caster = m_caster_P;
                team = allyTeam;
            }
            else
            {
                caster = m_caster_M;
                team = targetTeam;
            }

            FixData fixData = slot.m_fixData;

            caster.Initialize(team, team.m_teamNumber, slot, stageData.m_actionBonus);

            if (fixData.m_fixDeck != null)
            {
                Functions.InitializeFromListDeck(caster, fixData.m_fixDeck);
            }
            else
            {
                Functions.InitializeFromDeck(caster.m_library, fixData.m_deck);

                caster.m_library.Shuffle();
            }
        }

        if (gameData.GetMainPlayerSlot() == 0)
        {
            m_activeCasterIdx = 0;
            m_activeCaster = m_caster_P;
        }
        else
        {
            m_activeCasterIdx = 1;
            m_activeCaster = m_caster_M;
        }

        m_actionCost = stageData.m_actionCost;

        return true;
    }

    /// <summary>
    /// While a playable card exists, whichever caster the index selects auto-plays, so neither side
    /// ever waits for input.
    /// </summary>
    public override void Update()
    {
        bool hasPlayable = false;
        foreach (Card card in m_activeCaster.m_hand.m_cards)
        {
            if (card.IsPlayable())
            {
                hasPlayable = true;
                break;
            }
        }
        
        // If the active caster does not has a playable card, we will change turn automatically
        if (!hasPlayable)
        {
            ChangeTurn();
        }
        else if (m_activeCasterIdx == 1)
        {
            m_caster_M.AutoPlay();
        }
        else if (m_activeCasterIdx == 0)
        {
            m_caster_P.AutoPlay();
        }
    }

    // Both sides play by themselves
    public override bool IsWaitingForPlayingCard()
    {
        return false;
    }
};

//////////////////////////////////////////////////////////////////////

public class BattleController_5v5 : BattleController
{
    ///////////////////////////////////////////////////////////////////////

    public BattleController_5v5(Battle battle)
        : base()
    {
        m_battle = battle;

        m_rng = null;

        // Default target table
        // (0,0,0,1,4) means
        //     Ally1 target Target1
        //     Ally2 target Target1
        //     Ally3 target Target1
        //     Ally4 target Target2
        //     Ally5 target Target5
        m_targetTable = new List<int>();
        m_targetTable.Add(0);
        m_targetTable.Add(0);
        m_targetTable.Add(0);
        m_targetTable.Add(1);
        m_targetTable.Add(4);

        // Initialize fills this list in slot order, so a caster's position here equals its slot
        // number.
        m_casters = new List<Caster>();
        m_targetMap = new Dictionary<Caster, Caster>();
    }

    public List<int> m_targetTable { get; protected set; }

    public GameData m_gameData { get; protected set; }

    /// <summary>
    /// Accepts only a BT_5v5 stage. Unlike the 1v1 controllers it counts the game data's slot list,
    /// which must hold exactly ten entries, rather than the stage's descriptors.
    /// </summary>
    public override bool Initialize(GameData gameData, StageData stageData)
    {
        if (stageData.m_battleType != BattleType.BT_5v5)
        {
            return false;
        }

        if (gameData.m_slotDataList.Count != 10)
        {
            return false;
        }

        m_gameData = gameData;

        m_rng = new MyRandom(gameData.m_seed);

        Team allyTeam = new Team();
        Team targetTeam = new Team();

        allyTeam.Initialize(m_battle, 0, Team.TeamID.TID_Ally);
        targetTeam.Initialize(m_battle, 1, Team.TeamID.TID_Target);

        bool fixSetup = stageData.m_fixSetup;

        CasterSlotType mainplayerSlotType = gameData.GetMainPlayerSlotData().m_slotType;

        for (int i = 0, len = gameData.m_slotDataList.Count; i < len; ++i)
        {
			SlotData slot = gameData.m_slotDataList [i];
            CasterSlotType slotType = slot.m_slotType;

            Caster caster = new Caster();
            Team team = null;
            // Teams are decided relative to the main player: a slot whose CST_PLAYER flag matches
            // the main player's slot joins the ally team and the rest join the target team, so the
            // ally team is the main player's side whatever its flag.
            if ((slotType & CasterSlotType.CST_PLAYER) != (mainplayerSlotType & CasterSlotType.CST_PLAYER))
            {
                team = targetTeam;
            }
            else
            {
                team = allyTeam;
            }

            FixData fixData = slot.m_fixData;

            // The slot index i (0–9) is passed here, where the 1v1 controllers pass the team
            // number.
            caster.Initialize(team, i, slot, stageData.m_actionBonus);

            if (fixData.m_fixDeck != null)
            {
                Functions.InitializeFromListDeck(caster, fixData.m_fixDeck);
            }
            else
            {
                Functions.InitializeFromDeck(caster.m_library, fixData.m_deck);

                caster.m_library.Shuffle();
            }

            m_casters.Add(caster);
        }

        m_allyTeam = allyTeam;
        m_targetTeam = targetTeam;

        m_mainPlayerSlot = m_gameData.GetMainPlayerSlot();
        m_mainPlayer = m_casters[m_mainPlayerSlot];

        m_actionCost = stageData.m_actionCost;

        // Each team must hold at least five casters by now. Ally i targets enemy m_targetTable[i],
        // and enemy i targets ally m_targetTable[i]. With the default table, allies 0–2 target
        // enemy 0, ally 3 targets enemy 1 and ally 4 targets enemy 4. Dictionary.Add throws if a
        // caster appears twice.
        for (int i = 0; i < 5; ++i)
        {
            m_targetMap.Add(m_allyTeam.m_casters[i], m_targetTeam.m_casters[m_targetTable[i]]);
        }

        for (int i = 0; i < 5; ++i)
        {
			m_targetMap.Add(m_targetTeam.m_casters[i], m_allyTeam.m_casters[m_targetTable[i]]);
        }

        // Next(0, 10) can pick any of the ten overall indexes, so either team may open; without a
        // random start, slot 0 opens.
        m_activeCasterIdx = stageData.m_randomStart ? m_rng.Next(0, 10) : 0;

        return true;
    }

    public override float GetActionCost()
    {
        return m_actionCost;
    }

    /// <summary>
    /// All ten hands are filled before any caster's BeginBattle runs. The gain multiplier restarts
    /// at 0.1, and the opening turn uses it.
    /// </summary>
    public override void BeginBattle()
    {
        foreach (Caster caster in m_casters)
        {
            caster.FillHand();
        }

        foreach (Caster caster in m_casters)
        {
            caster.BeginBattle();
        }

        m_actionGainMul = 0.1f;

        m_casters[m_activeCasterIdx].BeginTurn(m_actionGainMul);
    }

    public override void EndBattle()
    {
    }

    /// <summary>
    /// allCasterDead scans the whole team including this caster, so the caster must already be
    /// marked m_dead for a team wipe to be seen.
    /// </summary>
    public override void DeclareDeath(Caster caster)
    {
        bool allCasterDead = true;
        foreach (Caster c in caster.m_team.m_casters)
        {
            if (!c.m_dead)
            {
                allCasterDead = false;
                break;
            }
        }

        Team myTeam = caster.m_team;
        Team enemyTeam = (myTeam == m_allyTeam) ? m_targetTeam : m_allyTeam; 

        // If all alive caster in my team are dead, the enemy counts a win
        if (allCasterDead)
        {
            caster.GetHandler().EndBattle(enemyTeam);
        }
        // Else, the enemy's caster ignores me and switch to target next alive caster in my team
        else
        {
            // Searches forward cyclically from the dead caster's team index. For example, index 3
            // checks 4, 0, 1 and 2 and takes the first caster still alive.
            int myIndexInMyTeam = GetIndexInHisTeam(caster);
            Caster nextAliveCaster = null;
            for (int i = 1; i < 5; ++i)
            {
                Caster otherCasterInMyTeam = myTeam.m_casters[(myIndexInMyTeam + i) % 5];
                if (!otherCasterInMyTeam.m_dead)
                {
                    nextAliveCaster = otherCasterInMyTeam;
                    break;
                }
            }

            // Attacker keys are gathered in one pass and reassigned in a second, so the map is not
            // modified while it is being enumerated. Attackers from either team that targeted the
            // dead caster all move to the same replacement.
            List<Caster> affectedCaster = new List<Caster>();
            foreach (KeyValuePair<Caster, Caster> item in m_targetMap)
            {
                if (item.Value == caster)
                {
                    affectedCaster.Add(item.Key);
                }
            }
            foreach (Caster c in affectedCaster)
            {
                m_targetMap[c] = nextAliveCaster;
            }
        }
    }

    /// <summary>
    /// The multiplier rises by 0.1 once per call, not once per skipped caster, and is capped at
    /// 1.0, which it reaches after about nine changes. The loop then walks the overall indexes in
    /// order, ending one turn and beginning the next, until a BeginTurn response lacks R_FAILED.
    /// response starts as R_FAILED so at least one step is taken. This relies on some caster being
    /// able to begin a turn.
    /// </summary>
    public void ChangeTurn()
    {
        Response response = Response.R_FAILED;
        m_actionGainMul = Utils.Min<float>(m_actionGainMul + 0.1f, 1.0f);
        while ((response & Response.R_FAILED) != 0)
        {
            m_casters[m_activeCasterIdx].EndTurn();

            m_activeCasterIdx = (m_activeCasterIdx + 1) % 10;
            
            Caster curCaster = m_casters[m_activeCasterIdx];
            response = curCaster.BeginTurn(m_actionGainMul);
        }
    }

    /// <summary>
    /// A dead active caster is passed over just like one with nothing playable. A human caster with
    /// a playable card leaves the turn waiting for input.
    /// </summary>
    public override void Update()
    {
        bool hasPlayable = false;
        Caster curCaster = m_casters[m_activeCasterIdx];
        foreach (Card card in curCaster.m_hand.m_cards)
        {
            if (card.IsPlayable())
            {
                hasPlayable = true;
                break;
            }
        }

        // If the active caster does not has a playable card, we will change turn automatically
        if (!hasPlayable || curCaster.m_dead)
        {
            ChangeTurn();
        }
        else if (curCaster.m_isAI)
        {
            curCaster.AutoPlay();
        }
    }

    ///////////////////////////////////////////////////////////////////////

    public override int GetMemberCount()
    {
        return 5;
    }

    public override int GetEnemyCount()
    {
        return 5;
    }

    public override int GetCasterCount()
    {
        return 10;
    }

    public override int GetMainPlayerIndex()
    {
        return m_mainPlayerSlot;
    }


    public override int GetCasterIndex(Caster caster)
    {
        for (int i = 0; i < 10; ++i)
        {
            if (m_casters[i] == caster)
            {
                return i;
            }
        }

        return -1;
    }

    public override int GetMemberIndex(Caster caster)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (m_allyTeam.m_casters[i] == caster)
            {
                return i;
            }
        }

        return -1;
    }

    public override int GetEnemyIndex(Caster caster)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (m_targetTeam.m_casters[i] == caster)
            {
                return i;
            }
        }

        return -1;
    }


    /// <summary>
    /// Looks only inside the caster's own team, so the result is 0–4 whichever side the caster is
    /// on.
    /// </summary>
    public override int GetIndexInHisTeam(Caster caster)
    {
        for (int i = 0; i < 5; ++i)
        {
            if (caster.m_team.m_casters[i] == caster)
            {
                return i;
            }
        }

        return -1;
    }

    public override Caster GetMainPlayer()
    {
        return m_mainPlayer;
    }

    public override Caster GetMainPlayerTarget()
    {
        return GetTarget(m_mainPlayer);
    }


    /// <summary>
    /// index must fall inside the ally team list; the list indexer throws
    /// ArgumentOutOfRangeException otherwise.
    /// </summary>
    public override Caster GetMember(int index)
    {
        return m_allyTeam.m_casters[index];
    }

    public override Caster GetEnemy(int index)
    {
        return m_targetTeam.m_casters[index];
    }

    public override Caster GetCaster(int index)
    {
        return m_casters[index];
    }


    /// <summary>
    /// Reads the map built in Initialize and rewritten by DeclareDeath; a caster missing from the
    /// map makes the indexer throw KeyNotFoundException.
    /// </summary>
    public override Caster GetTarget(Caster someone)
    {
        return m_targetMap[someone];
    }


    public override Caster GetActiveCaster()
    {
        return m_casters[m_activeCasterIdx];
    }

    public override int GetActiveCasterIdx()
    {
        return m_activeCasterIdx;
    }

    /// <summary>
    /// Returns null when the whole team is dead. Otherwise it scans forward cyclically over the
    /// team's actual size; e.g. index 4 in a team of five checks 0, 1, 2, 3. The caster itself is
    /// never returned, so a lone survivor also gets null.
    /// </summary>
    public override Caster FindNextAliveCaster(Caster caster)
    {
        bool allCasterDead = true;
        foreach (Caster c in caster.m_team.m_casters)
        {
            if (!c.m_dead)
            {
                allCasterDead = false;
                break;
            }
        }
        if (allCasterDead)
        {
            return null;
        }
        
        int indexInHisTeam = GetIndexInHisTeam(caster);
        for (int i = 1, len = caster.m_team.m_casters.Count; i < len; ++i)
        {
            Caster nextCaster = caster.m_team.m_casters[(indexInHisTeam + i) % len];
            if (!nextCaster.m_dead)
            {
                return nextCaster;
            }
        }
        return null;
    }

    public override System.Random GetRNG()
    {
        return m_rng;
    }

    public override bool IsMainPlayer(Caster caster)
    {
        return caster == m_mainPlayer;
    }

    /// <summary>
    /// Reads the main player's current map entry, so the answer follows any retargeting done by
    /// DeclareDeath.
    /// </summary>
    public override bool IsMainPlayerTarget(Caster caster)
    {
        return caster == m_targetMap[m_mainPlayer];
    }

    public override bool IsAlly(Caster caster)
    {
        return caster.m_team == m_allyTeam;
    }

    public override bool IsEnemy(Caster caster)
    {
        return caster.m_team == m_targetTeam;
    }


    ///////////////////////////////////////////////////////////////////////

    protected Battle m_battle;

    protected Team m_allyTeam;
    protected Team m_targetTeam;

    // Stores all 10 casters. If you want a caster's team and his index in the team.
    protected List<Caster> m_casters;

    protected System.Random m_rng;

    // Set of <caster, target> where target is the enemy's caster that this caster will attack
    protected Dictionary<Caster, Caster> m_targetMap;

    public int m_mainPlayerSlot;
    public Caster m_mainPlayer;

    protected int m_activeCasterIdx;
    public float m_actionCost;

    /// <summary>
    /// Multiplier passed to BeginTurn: 0.1 from BeginBattle, rising by 0.1 with each ChangeTurn up
    /// to 1.0.
    /// </summary>
    public float m_actionGainMul;
};
