/*
 * Builds one battle from the stage data, then moves it through the BattleState steps: initialized,
 * playing, finished, destroyed. Play and surrender requests from the screen are queued under
 * m_lock and carried out by Step. Step runs on the battle thread or from Update. Each card played
 * is recorded as its hand index, and each accepted resurrection as STEP_BRING_ALIVE. RecoverBattle
 * replays those steps through the same Step and TriggerEvent paths until they run out.
 * TriggerEvent combines the logic handlers' responses and passes the result to the silent
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

/// <summary>
/// Runs one battle: builds it from the GameData, drives its controller (on a battle thread, or inline from Update),
/// dispatches the battle events to the logic handlers and to the UI (silent) handlers, and records the player's
/// decisions as steps so that an interrupted battle can be recovered from its seed and steps.
/// </summary>
public class BattleHandler
{
    /// <summary>
    /// In the code shown, the state goes forward only, except that a failed InitializeBattle sets
    /// it back to BS_PREPARE.
    /// </summary>
    public enum BattleState
    {
        BS_PREPARE,
        BS_INITIALIZED,
        BS_PLAYING,
        BS_FINISHED,
        BS_DESTROYED,
    }

    // A step is the hand index of the card the player played; this one marks an accepted resurrection.
    public const byte STEP_BRING_ALIVE = 0xFF;

    /// <summary>
    /// m_removed lets a dispatch that is already running skip an entry that was unregistered after
    /// GetEntries took its copy.
    /// </summary>
    private class EventEntry
    {
        public object m_owner;
        public BattleObject m_target;
        public object m_data;
        public EventHandler m_handler;
        public SilentEventHandler m_silentHandler;
        public bool m_removed;
    }

    public BattleHandler(bool useBattleThread, bool headless)
    {
        m_useBattleThread = useBattleThread;
        m_battleKey = useBattleThread ? new AutoResetEvent(false) : null;
        // Without a screen nobody listens to the silent (UI) events
        EventTypeMask = headless ? BattleEvent.EventTypeMask.Normal : BattleEvent.EventTypeMask.All;
        m_battleState = BattleState.BS_PREPARE;
        m_steps = new List<byte>();
        m_debugCards = new List<string>();
        m_recurrectCount = 0;
    }

    public Battle m_battle { get; private set; }
    public BattleController m_battleController { get; private set; }
    public BattleState m_battleState { get { return m_state; } private set { m_state = value; } }
    public BattleEvent.EventTypeMask EventTypeMask { get; set; }
    public List<byte> m_steps { get; private set; }
    public AutoResetEvent m_battleKey { get; private set; }
    public List<string> m_debugCards { get; private set; }
    public int m_recurrectCount { get; private set; }

    /// <summary>
    /// The battle thread's loop reads this while other threads can change it; volatile makes each
    /// read fetch the current value.
    /// </summary>
    private volatile BattleState m_state;
    private bool m_useBattleThread;
    private Thread m_battleThread;
    private readonly object m_lock = new object();
    /// <summary>
    /// Passes a card from PlayCard to the battle thread under m_lock; PlayCard refuses another card
    /// while one is pending, so only one waits at a time.
    /// </summary>
    private Card m_pendingCard;
    private bool m_surrendered;

    /// <summary>
    /// Recovery cursor: m_recoverIndex counts the recorded steps used so far, whether card indexes
    /// or resurrection answers.
    /// </summary>
    private bool m_recovering;
    private List<byte> m_recoverSteps;
    private int m_recoverIndex;

    /// <summary>
    /// Each list runs in registration order; RegisterEventFirst puts an entry at the front.
    /// </summary>
    private Dictionary<BattleEventType, List<EventEntry>> m_events = new Dictionary<BattleEventType, List<EventEntry>>();
    private Dictionary<BattleEventType, List<EventEntry>> m_silentEvents = new Dictionary<BattleEventType, List<EventEntry>>();
    private List<BattleEndHandler> m_endHandlers = new List<BattleEndHandler>();
    private List<BattleDestroyHandler> m_destroyHandlers = new List<BattleDestroyHandler>();
    private List<BattleFinishRecoveringHandler> m_finishRecoveringHandlers = new List<BattleFinishRecoveringHandler>();

#region Flow
    public bool InitializeBattle(GameData gameData)
    {
        StageData stageData;
        // A null gameData or an unknown stage ID leaves the handler in BS_PREPARE and returns
        // false.
        if (gameData == null || !DB_Level.s_stageDataMap.TryGetValue(gameData.m_stageID, out stageData))
        {
            m_battleState = BattleState.BS_PREPARE;
            return false;
        }

        m_battle = new Battle(this, stageData.m_resurrectable);
        // Assigned before Initialize: the casters' passives read it while they are set up
        m_battleController = BattleController.GetBattleController(stageData.m_battleType, m_battle);

        bool ok = m_battleController.Initialize(gameData, stageData);
        m_battleState = ok ? BattleState.BS_INITIALIZED : BattleState.BS_PREPARE;
        return ok;
    }

    public void BeginBattle()
    {
        // Has an effect only once, after a successful InitializeBattle; later calls find another
        // state and do nothing.
        if (m_battleState != BattleState.BS_INITIALIZED) return;
        StartPlaying();
    }

    // Replays the recorded steps (the seed gives the rest), then calls the finish-recovering handlers.
    public void RecoverBattle(List<byte> steps)
    {
        if (m_battleState != BattleState.BS_INITIALIZED) return;
        // The copy means later changes to the caller's list do not affect the replay.
        m_recoverSteps = new List<byte>(steps);
        m_recoverIndex = 0;
        m_recovering = true;
        StartPlaying();
    }

    private void StartPlaying()
    {
        m_battleState = BattleState.BS_PLAYING;
        // In threaded mode, BattleThreadProc drives the battle; Update then does nothing.
        if (m_useBattleThread)
        {
            m_battleThread = new Thread(BattleThreadProc);
            m_battleThread.IsBackground = true;
            m_battleThread.Start();
        }
        else
        {
            // Inline mode: the controller starts on the calling thread. The battle may already
            // finish during BeginBattle, so the destroy check follows at once.
            m_battleController.BeginBattle();
            CheckDestroy();
        }
    }

    private void BattleThreadProc()
    {
        try
        {
            m_battleController.BeginBattle();
            while (m_battleState == BattleState.BS_PLAYING)
            {
                // When Step returns false, the thread is waiting for the player, and sleeping 10
                // ms keeps the loop from spinning.
                if (!Step())
                {
                    Thread.Sleep(10);
                }
            }
            // This is reached once the state leaves BS_PLAYING. If an exception is thrown, it is
            // logged and the destroy handlers do not run.
            CheckDestroy();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    // Called every frame. Threaded, the battle thread does the work.
    public void Update()
    {
        if (m_useBattleThread || m_battleState != BattleState.BS_PLAYING) return;
        Step();
        CheckDestroy();
    }

    // One move of the battle; false when it waits for the player.
    private bool Step()
    {
        // Both requests are read and the pending card cleared in one locked block, so a card is
        // taken once and never played twice.
        Card card = null;
        bool surrendered = false;
        lock (m_lock)
        {
            card = m_pendingCard;
            m_pendingCard = null;
            surrendered = m_surrendered;
        }

        // A surrender is handled before any pending card.
        if (surrendered)
        {
            Surrender();
            return true;
        }

        if (card != null)
        {
            PlayNow(card);
            return true;
        }

        if (m_battleController.IsWaitingForPlayingCard())
        {
            // Each recorded byte is used as an index into the active caster's hand; for example,
            // steps [2, 0] play the third card, then the first card of the next hand. GetByIndex
            // returns null for an index past the end of the hand, so a bad step ends recovery just
            // as running out of steps does. Control then goes to the live player.
            if (m_recovering)
            {
                Caster caster = m_battleController.GetActiveCaster();
                Card stepCard = null;
                if (m_recoverIndex < m_recoverSteps.Count)
                {
                    stepCard = caster.m_hand.m_cards.GetByIndex(m_recoverSteps[m_recoverIndex]);
                }
                if (stepCard != null)
                {
                    m_recoverIndex++;
                    // The step is recorded again, so m_steps after recovery matches the original
                    // record and can be saved again.
                    m_steps.Add((byte)IndexInHand(stepCard));
                    PlayNow(stepCard);
                    return true;
                }
                FinishRecovering();
            }
            return false;
        }

        // When no decision is awaited, the controller advances the battle.
        m_battleController.Update();
        return true;
    }

    private void CheckDestroy()
    {
        // FINISHED becomes DESTROYED here only once. The handler list is copied, so handlers may
        // register or unregister during the loop.
        if (m_battleState == BattleState.BS_FINISHED)
        {
            m_battleState = BattleState.BS_DESTROYED;
            foreach (BattleDestroyHandler handler in m_destroyHandlers.ToArray())
            {
                handler();
            }
        }
    }

    private void FinishRecovering()
    {
        m_recovering = false;
        foreach (BattleFinishRecoveringHandler handler in m_finishRecoveringHandlers.ToArray())
        {
            // Handlers receive the number of recorded steps used in the replay.
            handler(m_recoverIndex);
        }
    }
#endregion

#region Player
    // The player plays a card of his hand (Sprite_Card.Play). It is recorded as a step.
    public bool PlayCard(Card card)
    {
        if (card == null) return false;
        lock (m_lock)
        {
            // Cards are refused while recovering, because the replay owns the decisions until
            // FinishRecovering.
            if (m_battleState != BattleState.BS_PLAYING || m_recovering || m_pendingCard != null) return false;

            Caster caster = m_battleController.GetActiveCaster();
            if (card.GetPlace() != caster.m_hand || !m_battleController.IsWaitingForPlayingCard() || !card.IsPlayable())
            {
                return false;
            }
            // The index is taken before the card is played, while the card is still in the hand.
            m_steps.Add((byte)IndexInHand(card));
            if (m_useBattleThread)
            {
                // Played on the battle thread
                m_pendingCard = card;
                return true;
            }
        }
        PlayNow(card);
        CheckDestroy();
        return true;
    }

    private void PlayNow(Card card)
    {
        card.Play();
    }

    private static int IndexInHand(Card card)
    {
        int index = 0;
        // Linear walk of the owner's hand, giving the same position that GetByIndex reads back
        // when the battle is recovered.
        foreach (Card c in card.GetCaster().m_hand.m_cards)
        {
            if (c == card) return index;
            ++index;
        }
        return -1;
    }

    // The main player gives up: the other team wins.
    public void Surrender()
    {
        // Called from another thread, it only sets the flag. Step later calls Surrender again on
        // the battle thread, and that call ends the battle.
        if (m_useBattleThread && Thread.CurrentThread != m_battleThread)
        {
            lock (m_lock)
            {
                m_surrendered = true;
            }
            return;
        }

        Caster mainPlayer = m_battleController.GetMainPlayer();
        // The winner is the first team in m_battle.m_teams that is not the main player's team.
        foreach (Team team in m_battle.m_teams)
        {
            if (team != mainPlayer.m_team)
            {
                EndBattle(team);
                break;
            }
        }
        CheckDestroy();
    }
#endregion

#region Result
    public void EndBattle(Team winner)
    {
        // A second EndBattle, for example a surrender after a normal end, is ignored.
        if (m_battleState != BattleState.BS_PLAYING) return;
        m_battleState = BattleState.BS_FINISHED;

        // Ending during a replay closes recovery first, so the finish-recovering handlers still
        // run and receive the step count.
        if (m_recovering)
        {
            FinishRecovering();
        }

        m_battleController.EndBattle();
        foreach (BattleEndHandler handler in m_endHandlers.ToArray())
        {
            handler(winner);
        }
    }

    public void DeclareDeath(Caster caster)
    {
        m_battleController.DeclareDeath(caster);
    }

    public void BringAlive(Caster caster)
    {
        m_recurrectCount++;
        // TriggerEvent looks for this mark on replay to confirm the player's resurrection without
        // asking the player again.
        m_steps.Add(STEP_BRING_ALIVE);
        caster.BringAlive();
    }

    public string GetDebugStr()
    {
        return string.Join(",", m_debugCards.ToArray());
    }
#endregion

#region Casters and cards
    public void SetPassive(Caster caster, short passiveID, float multiplier, int param01, int param02)
    {
        CasterPassive passive = DB_Passive.GetPassiveByID(passiveID);
        if (passive != null)
        {
            passive.Setup(caster, multiplier, param01, param02);
        }
    }

    // A new card from the Void to the caster's ground (SummonComponent does the summoning).
    public Card SummonPermanent(Caster caster, int cardID, BattleObject source)
    {
        // DB_Card.CreateCardInstanceByID returns null for an unknown ID, and the null is passed
        // back without a component.
        Card card = DB_Card.CreateCardInstanceByID<Card>(cardID);
        if (card != null)
        {
            card.SetComponent(new SummonComponent(caster, source));
        }
        return card;
    }

    // The constituents turn into card cardID on their owner's ground
    // (TransformComponent sets them aside in the Parallel and brings them back).
    public Card TransferPermanent(int cardID, List<Card> constitute, BattleObject source)
    {
        Card card = DB_Card.CreateCardInstanceByID<Card>(cardID);
        if (card != null)
        {
            // The owner is taken from constitute[0], so the list must have at least one card.
            card.SetComponent(new TransformComponent(constitute[0].GetOwner(), source, constitute));
        }
        return card;
    }
#endregion

#region Events
    public Response TriggerEvent(BattleEventType type, BattleObject invoker, BattleEventDesc desc = null)
    {
        // Because R_OK is 0, the OR below yields exactly the union of the handlers' flags; for
        // example, R_FAILED and R_MODIFIED give 33.
        Response response = Response.R_OK;

        // While recovering, the resurrection asked of the player (for his team's casters, as ProgressManager.OnBringAlive asks)
        // is answered from the steps while they last
        if (m_recovering && type == BattleEventType.BE_Caster_PreBringAlive && invoker is Caster && ((Caster)invoker).m_team.m_teamID == TeamID.TID_PLAYER)
        {
            // If the next step is the mark, it is used and the resurrection is confirmed. If a
            // card index comes next, the player declined, so R_OK is returned without running the
            // handlers. With no steps left, recovery ends and the event falls through to the live
            // handlers.
            if (m_recoverIndex < m_recoverSteps.Count && m_recoverSteps[m_recoverIndex] == STEP_BRING_ALIVE)
            {
                m_recoverIndex++;
                return Response.R_CONFIRMED;
            }
            if (m_recoverIndex < m_recoverSteps.Count)
                return Response.R_OK;
            FinishRecovering();
        }

        BattleEvent.EventTypeMask mask = EventTypeMask;
        if ((mask & BattleEvent.EventTypeMask.Normal) != 0)
        {
            foreach (EventEntry entry in GetEntries(m_events, type))
            {
                // An entry with a target only runs when that target is the invoker; an entry
                // without a target runs for every invoker.
                if (!entry.m_removed && (entry.m_target == null || entry.m_target == invoker))
                {
                    response |= entry.m_handler(invoker, desc, entry.m_data);
                }
            }
        }
        // Silent handlers run after all logic handlers, so each one sees the combined response.
        if ((mask & BattleEvent.EventTypeMask.Silent) != 0)
        {
            foreach (EventEntry entry in GetEntries(m_silentEvents, type))
            {
                if (!entry.m_removed && (entry.m_target == null || entry.m_target == invoker))
                {
                    entry.m_silentHandler(invoker, desc, response, entry.m_data);
                }
            }
        }
        return response;
    }

    // A copy: handlers (un)register while the event runs
    private EventEntry[] GetEntries(Dictionary<BattleEventType, List<EventEntry>> map, BattleEventType type)
    {
        lock (m_lock)
        {
            List<EventEntry> list;
            return map.TryGetValue(type, out list) ? list.ToArray() : new EventEntry[0];
        }
    }

    private void AddEntry(Dictionary<BattleEventType, List<EventEntry>> map, BattleEventType type, EventEntry entry, bool first)
    {
        lock (m_lock)
        {
            List<EventEntry> list;
            if (!map.TryGetValue(type, out list))
            {
                list = new List<EventEntry>();
                map.Add(type, list);
            }
            if (first)
                list.Insert(0, entry);
            else
                list.Add(entry);
        }
    }

    // A null target removes every registration of the owner
    private void RemoveEntries(Dictionary<BattleEventType, List<EventEntry>> map, BattleEventType type, object owner, BattleObject target)
    {
        lock (m_lock)
        {
            List<EventEntry> list;
            if (map.TryGetValue(type, out list))
            {
                list.RemoveAll(delegate(EventEntry entry)
                {
                    // With a null target, every entry of the owner for this event type matches.
                    // Matches are also flagged removed for any dispatch that is running.
                    bool match = entry.m_owner == owner && (target == null || entry.m_target == target);
                    if (match) entry.m_removed = true;
                    return match;
                });
            }
        }
    }

    public void RegisterEvent(BattleEventType type, object owner, EventHandler handler, BattleObject target = null, object data = null)
    {
        AddEntry(m_events, type, new EventEntry { m_owner = owner, m_handler = handler, m_target = target, m_data = data }, false);
    }

    public void RegisterEventFirst(BattleEventType type, object owner, EventHandler handler, BattleObject target = null, object data = null)
    {
        AddEntry(m_events, type, new EventEntry { m_owner = owner, m_handler = handler, m_target = target, m_data = data }, true);
    }

    public void UnregisterEvent(BattleEventType type, object owner, BattleObject target = null)
    {
        RemoveEntries(m_events, type, owner, target);
    }

    public void RegisterSilentEvent(BattleEventType type, object owner, SilentEventHandler handler, BattleObject target = null, object data = null)
    {
        AddEntry(m_silentEvents, type, new EventEntry { m_owner = owner, m_silentHandler = handler, m_target = target, m_data = data }, false);
    }

    public void UnregisterSilentEvent(BattleEventType type, object owner, BattleObject target)
    {
        RemoveEntries(m_silentEvents, type, owner, target);
    }

    public void RegisterBattleEndEventHandler(BattleEndHandler handler)
    {
        m_endHandlers.Add(handler);
    }

    public void RegisterBattleEndEventHandlerFirst(BattleEndHandler handler)
    {
        m_endHandlers.Insert(0, handler);
    }

    public void RegisterBattleDestroyEventHandler(BattleDestroyHandler handler)
    {
        m_destroyHandlers.Add(handler);
    }

    public void RegisterBattleFinishRecoveringHandler(BattleFinishRecoveringHandler handler)
    {
        m_finishRecoveringHandlers.Add(handler);
    }
#endregion
}
