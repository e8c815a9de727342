/*
 * Models one battle participant: life, mana and action pools, seven card places, caster passives
 * and timed statuses, all driven through the team's BattleHandler event bus. Most changes fire a
 * Pre event whose response can veto them, then the On-stage events only when allowed, and a Post
 * event in every case. Initialize has to run first, since GetHandler goes through the team it
 * sets. BeginBattle then activates passives and ground cards, and each turn runs BeginTurn, card
 * plays bracketed by SetInProgress and SetOutProgress, then EndTurn. Life falling to zero or
 * drawing from an empty library leads to GoDeath, which may resurrect through BringAlive instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Caster : BattleObject {

    /// <summary>
    /// One applied status: who applied it, its flag value, the duration it started with, and
    /// m_currentTurns. BeginTurn counts m_currentTurns down, and AddStatus compares it when
    /// deciding whether a reapplication replaces the node.
    /// </summary>
    public class StatusNode {
        public StatusNode(BattleObject modder, CasterStatus value, int turns) {
            m_modder = modder;
            m_value = value;
            m_turns = turns;
            m_currentTurns = turns;
        }
        public BattleObject m_modder { get; private set; }
        public CasterStatus m_value { get; private set; }
        public int m_turns { get; private set; }
        public int m_currentTurns;
    }

    /// <summary>
    /// Turn phase. BeginTurn sets Arrange and ends in Waiting, or in Finish when dead.
    /// SetInProgress and SetOutProgress switch between Waiting and Playing around a card play.
    /// EndTurn holds Finish during its events and then returns to Idle.
    /// </summary>
    public enum State {
        Idle,
        Arrange,
        Waiting,
        Playing,
        Finish,
    }

    public SlotData m_casterData { get; private set; }
    public int m_casterIndex { get; private set; }

    /// <summary>
    /// Per-turn action gain before modifiers. It is set from fix data and adjusted by passives
    /// through ModifyActionGain, and CalcActionGain starts from it.
    /// </summary>
    public float m_actionGain { get; private set; }

    public Ground m_ground { get; private set; }
    public Hand m_hand { get; private set; }
    public Library m_library { get; private set; }
    public Nether m_nether { get; private set; }
    public Pile m_pile { get; private set; }
    public Void m_void { get; private set; }
    public Parallel m_parallel { get; private set; }

    public Team m_team { get; private set; }

    /// <summary>
    /// Each pool keeps its starting value beside the current one. BringAlive restores only m_life
    /// from m_initLife, so mana and action carry over a resurrection.
    /// </summary>
    public float m_initLife { get; private set; }
    public float m_life { get; private set; }
    public float m_initMana { get; private set; }
    public float m_mana { get; private set; }
    public float m_initAction { get; private set; }
    public float m_action { get; private set; }

    public bool m_isAI { get; private set; }

    public State m_state { get; private set; }
    public bool m_dead { get; private set; }

    public List<CasterPassive> m_passiveList { get; private set; }

    public List<StatusNode> m_statusNodes { get; private set; }

    public AICasterWatcher m_aiWatcher { get; private set; }
    public AIRevision m_aiRevision { get; private set; }

    /// <summary>
    /// Bitwise union of every node value in m_statusNodes, rebuilt by _AssignCasterStatus.
    /// CheckHasStatus and the quick checks in AddStatus and GetCasterStatusRemainTurns read it, so
    /// it has to be reassigned after any change to the node list.
    /// </summary>
    private CasterStatus m_currentStatus;

    /// <summary>
    /// Builds the empty places and the AI watcher but leaves team, stats and passives unset until
    /// Initialize.
    /// </summary>
    public Caster() {
        m_ground = new Ground(this);
        m_hand = new Hand(this);
        m_library = new Library(this);
        m_nether = new Nether(this);
        m_pile = new Pile(this);
        m_void = new Void(this);
        m_parallel = new Parallel(this);

        m_initLife = 0;
        m_life = 0;
        m_initMana = 0;
        m_mana = 0;
        m_initAction = 0;
        m_action = 0;

        m_isAI = false;

        m_state = State.Idle;

        m_passiveList = new List<CasterPassive>();

        m_currentStatus = CasterStatus.CS_NONE;
        m_statusNodes = new List<StatusNode>();

        m_aiWatcher = new AICasterWatcher(this);
    }

    /// <summary>
    /// Registers with the team and loads stats from the slot's fix data. actionBonus raises only
    /// the starting action; for example, an init action of 3 plus a bonus of 1 gives m_initAction
    /// and m_action of 4.
    /// </summary>
    public void Initialize(Team team, int casterIndex, SlotData slotData, float actionBonus) {
        m_casterData = slotData;
        m_casterIndex = casterIndex;

        FixData fixData = slotData.m_fixData;
        m_team = team;
        team.m_casters.Add(this);

        m_initLife = fixData.m_initLife;
        m_life = m_initLife;
        m_initMana = fixData.m_initMana;
        m_mana = m_initMana;
        m_initAction = fixData.m_initAction + actionBonus;
        m_action = m_initAction;
        m_actionGain = fixData.m_actionGainPerTurn;

        // AI control is a single bit in the slot type flags, so the slot can carry other flags
        // alongside it.
        m_isAI = (slotData.m_slotType & CasterSlotType.CST_AI) != 0;

        m_state = State.Idle;

        // The effectiveness values are recomputed first because m_passiveEffective is read by the
        // same index as m_passivePackList; the two lists are paired position by position.
        fixData.RecomputePassiveEffective();
        for (int i = 0, cnt = fixData.m_passivePackList.Count; i < cnt; ++i) {
            FixData.PassivePack pack = fixData.m_passivePackList[i];
            GetHandler().SetPassive(this, pack.m_passiveID, fixData.m_passiveEffective[i], pack.m_param01, pack.m_param02);
        }
    }

    /// <summary>
    /// This and the next two methods shift the current and starting values together, so the gap
    /// between them stays the same. For example, life 20 of 30 plus 5 becomes 25 of 35. A null
    /// passive makes the call a no-op.
    /// </summary>
    public void ModifyInitLife(CasterPassive passive, float number) {
        if (passive != null) {
            m_life += number;
            m_initLife += number;
        }
    }

    public void ModifyInitMana(CasterPassive passive, float number) {
        if (passive != null) {
            m_mana += number;
            m_initMana += number;
        }
    }

    public void ModifyInitAction(CasterPassive passive, float number) {
        if (passive != null) {
            m_action += number;
            m_initAction += number;
        }
    }

    /// <summary>
    /// Only the base gain changes here; current action is unaffected until the next BeginTurn
    /// grants it.
    /// </summary>
    public void ModifyActionGain(CasterPassive passive, float number) {
        if (passive != null) {
            m_actionGain += number;
        }
    }

    public override void InvalidateUIStatus() {
        m_hand.InvalidateUIStatus();
        m_ground.InvalidateUIStatus();
    }

    public override void InvalidateStatus() {
        m_ground.InvalidateStatus();
    }

    public override BattleHandler GetHandler() {
        return m_team.GetHandler();
    }

    public override BattleObject GetParent() {
        return m_team;
    }

    /// <summary>
    /// Collects matches from this object first, then from each place in a fixed order: library,
    /// hand, ground, pile, nether, void, parallel. Callers get the results in that order.
    /// </summary>
    public override void GetDescendantOfType<T>(ref List<T> retList) {
        base.GetDescendantOfType<T>(ref retList);
        m_library.GetDescendantOfType<T>(ref retList);
        m_hand.GetDescendantOfType<T>(ref retList);
        m_ground.GetDescendantOfType<T>(ref retList);
        m_pile.GetDescendantOfType<T>(ref retList);
        m_nether.GetDescendantOfType<T>(ref retList);
        m_void.GetDescendantOfType<T>(ref retList);
        m_parallel.GetDescendantOfType<T>(ref retList);
    }

    /// <summary>
    /// Dead casters refuse attachments until BringAlive clears m_dead.
    /// </summary>
    public override bool GetAttachable() {
        return !m_dead;
    }

    /// <summary>
    /// Returns false and leaves the state alone unless the caster is Waiting and a card is given.
    /// SetOutProgress is the reverse step, from Playing back to Waiting.
    /// </summary>
    public bool SetInProgress(Card playedCard) {
        if (m_state == State.Waiting &&
            playedCard != null) {
            m_state = State.Playing;
            return true;
        }
        return false;
    }

    public bool SetOutProgress(Card playedCard) {
        if (m_state == State.Playing &&
            playedCard != null) {
            m_state = State.Waiting;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses a default duration of one turn.
    /// </summary>
    public Response AddStatus(BattleObject source, CasterStatus status) { return AddStatus(source, status, 1); }

    /// <summary>
    /// A veto from the Pre event skips everything except the Post event, and that response is
    /// returned unchanged.
    /// </summary>
    public Response AddStatus(BattleObject source, CasterStatus status, int turns) {
        BattleEventDesc_StatusChange desc = new BattleEventDesc_StatusChange(null, source, status, turns, turns, true);
        Response response = GetHandler().TriggerEvent(BattleEventType.BE_Caster_PreStatusChange, this, desc);
        if (Macro.IsProcessContinue(response)) {
            GetHandler().TriggerEvent(BattleEventType.BE_Caster_BeforeStatusChange, this, desc);

            bool fire = false;
            // No node carries any bit of this status yet, so a new node is simply added.
            if ((m_currentStatus & status) == 0) {
                fire = true;
                m_statusNodes.Add(new StatusNode(source, status, turns));
            }
            else {
                // The status is already present, so the first overlapping node with fewer
                // remaining turns than the new duration is replaced. A freeze with 1 turn left is
                // replaced by a 3-turn freeze. A 1-turn freeze over 2 remaining turns changes
                // nothing and fires no OnStatusChange, though AfterStatusChange still fires.
                StatusNode prev = null;
                foreach (StatusNode cn in m_statusNodes) {
                    if ((cn.m_value & status) != 0 && cn.m_currentTurns < turns) {
                        prev = cn;
                        break;
                    }
                }

                if (prev != null) {
                    fire = true;
                    // Reports whose status was overwritten, so listeners can tell a replacement
                    // from a fresh application.
                    desc.m_preSource = prev.m_modder;
                    m_statusNodes.Remove(prev);
                    m_statusNodes.Add(new StatusNode(source, status, turns));
                }
            }

            if (fire) {
                _AssignCasterStatus();
                GetHandler().TriggerEvent(BattleEventType.BE_Caster_OnStatusChange, this, desc);
            }

            GetHandler().TriggerEvent(BattleEventType.BE_Caster_AfterStatusChange, this, desc);
        }

        GetHandler().TriggerEvent(BattleEventType.BE_Caster_PostStatusChange, this, desc);
        return response;
    }

    /// <summary>
    /// Clears every status at once and fires only UpdateStatus, not the per-status change events,
    /// so no listener can veto it.
    /// </summary>
    public void RemoveAllStatus() {
        m_currentStatus = CasterStatus.CS_NONE;
        m_statusNodes.Clear();
        GetHandler().TriggerEvent(BattleEventType.BE_Caster_UpdateStatus, this, null);
    }

    /// <summary>
    /// Handles only the first matching node and returns its event response, or R_FAILED when
    /// nothing matches. A node matches when its modder is source and status is CS_NONE or overlaps
    /// its value, or when source is null and status overlaps its value.
    /// </summary>
    public Response UnmodStatus(BattleObject source, CasterStatus status = CasterStatus.CS_NONE) {
        StatusNode node = null;
        for (int i = 0, cnt = m_statusNodes.Count; i < cnt; ++i) {
            node = m_statusNodes[i];
            if ((node.m_modder == source && (status == CasterStatus.CS_NONE || (status & node.m_value) != 0)) ||
                (source == null && (status & node.m_value) != 0)) {
                BattleEventDesc_StatusChange desc = new BattleEventDesc_StatusChange(null, node.m_modder, node.m_value, node.m_turns, node.m_currentTurns, false);
                Response response = GetHandler().TriggerEvent(BattleEventType.BE_Caster_PreStatusChange, this, desc);
                if (Macro.IsProcessContinue(response)) {
                    GetHandler().TriggerEvent(BattleEventType.BE_Caster_BeforeStatusChange, this, desc);
                    // The method returns right after this removal, so the loop never continues
                    // with the cached count.
                    m_statusNodes.RemoveAt(i);
                    _AssignCasterStatus();
                    GetHandler().TriggerEvent(BattleEventType.BE_Caster_OnStatusChange, this, desc);
                    GetHandler().TriggerEvent(BattleEventType.BE_Caster_AfterStatusChange, this, desc);
                }
                GetHandler().TriggerEvent(BattleEventType.BE_Caster_PostStatusChange, this, desc);
                return response;
            }
        }
        return Response.R_FAILED;
    }

    /// <summary>
    /// Returns the longest remaining duration among nodes that share any bit with status, or 0 if
    /// none do. With nodes at 2 and 4 turns left, it returns 4.
    /// </summary>
    public int GetCasterStatusRemainTurns(CasterStatus status) {
        int retTurns = 0;
        if ((m_currentStatus & status) != 0) {
            foreach (StatusNode node in m_statusNodes) {
                if ((node.m_value & status) != 0 && node.m_currentTurns > retTurns) {
                    retTurns = node.m_currentTurns;
                }
            }
        }
        return retTurns;
    }

    public bool CheckHasStatus(CasterStatus status) {
        return (m_currentStatus & status) != 0;
    }

    private void _AssignCasterStatus() {
        m_currentStatus = CasterStatus.CS_NONE;
        foreach (StatusNode node in m_statusNodes) {
            m_currentStatus |= node.m_value;
        }
    }

    /// <summary>
    /// The Calc methods differ only in whether MT_Consume is passed to _CalcNumber along with the
    /// modifier type. Every result is floored at 0, so a cost of 2 modified down to -1 returns 0.
    /// </summary>
    public float CalcActionCost() {
        float baseAmount = GetHandler().m_battleController.GetActionCost();
        return Utils.Max(_CalcNumber(ModifierType.MT_Caster_ActionCost, baseAmount), 0);
    }

    public float CalcActionGain() {
        float baseAmount = m_actionGain;
        return Utils.Max(_CalcNumber(ModifierType.MT_Caster_ActionGain, baseAmount), 0);
    }

    public float CalcActionCostThenConsume() {
        float baseAmount = GetHandler().m_battleController.GetActionCost();
        return Utils.Max(_CalcNumber(ModifierType.MT_Caster_ActionCost | ModifierType.MT_Consume, baseAmount), 0);
    }

    public float CalcActionGainThenConsume() {
        float baseAmount = m_actionGain;
        return Utils.Max(_CalcNumber(ModifierType.MT_Caster_ActionGain | ModifierType.MT_Consume, baseAmount), 0);
    }

    /// <summary>
    /// Activates every passive, then the ground cards, and only then lets the AI watcher read its
    /// initial properties.
    /// </summary>
    public void BeginBattle() {
        foreach (CasterPassive passive in m_passiveList) {
            passive.Activate();
        }
        {
            BattleHandler handler = GetHandler();
            // Ground card activation runs under the Silent mask. The previous mask is put back
            // afterward, so the caller's setting survives.
            BattleEvent.EventTypeMask originalMask = handler.EventTypeMask;
            handler.EventTypeMask = BattleEvent.EventTypeMask.Silent;
            foreach (Card card in m_ground.m_cards) {
                card.Activate();
            }
            handler.EventTypeMask = originalMask;
        }

        m_aiWatcher.InitProperty();

        m_state = State.Idle;
    }

    /// <summary>
    /// Resets the caster for a new life. It empties the ground to the pile, detaches owned objects,
    /// turns passives off around the reset, clears statuses, restores life, returns pile and nether
    /// cards to the library, shuffles, refills the hand, and then reactivates passives.
    /// </summary>
    public void BringAlive() {
        // Each pass takes the first card because moving it removes it from the list; the count
        // shrinks until the list is empty. The pile and nether loops below work the same way.
        while (m_ground.m_cards.Count > 0) {
            m_ground.m_cards.First.Value.PlacePile();
        }

        DetachAllOwnedObjects();

        foreach (CasterPassive passive in m_passiveList) {
            passive.Deactivate();
        }
        RemoveAllStatus();

        m_life = m_initLife;
        while (m_pile.m_cards.Count > 0) {
            m_pile.m_cards.First.Value.PlaceLibrary();
        }
        while (m_nether.m_cards.Count > 0) {
            m_nether.m_cards.First.Value.PlaceLibrary();
        }
        m_library.Shuffle();
        FillHand();

        foreach (CasterPassive passive in m_passiveList) {
            passive.Activate();
        }

        m_dead = false;
        GetHandler().TriggerEvent(BattleEventType.BE_Caster_OnBringAlive, this, null);
    }

    /// <summary>
    /// Runs the start of a turn and sets the battle controller's CurrentState before each of the
    /// Pre, On and Post events. Listeners can change the granted action through
    /// gainActionDesc.m_currAmount before it is applied.
    /// </summary>
    public Response BeginTurn(float actionGainMultiplier) {
        m_state = State.Arrange;

        Response response = Response.R_OK;

        // A dead caster gains nothing. Otherwise the gain is the modified per-turn gain times the
        // multiplier, halved under freeze: a gain of 4 with multiplier 1.5 gives 6, or 3 when
        // frozen.
        float gainAmount = m_dead ? 0 : (CalcActionGainThenConsume() * actionGainMultiplier);
        if ((m_currentStatus & CasterStatus.CS_FREEZE) != 0) {
            gainAmount *= 0.5f;
        }

        BattleEventDesc_BeginGainAction gainActionDesc = new BattleEventDesc_BeginGainAction(this, gainAmount);

        GetHandler().m_battleController.CurrentState = BattleEventType.BE_PreBeginTurn;
        response |= GetHandler().TriggerEvent(BattleEventType.BE_PreBeginTurn, this, gainActionDesc);
        if (Macro.IsResponseOK(response)) {
            if (!m_dead) {
                GainActionBy(this, gainActionDesc.m_currAmount);
                // Expired nodes are collected first and removed afterward, because UnmodStatus
                // edits m_statusNodes and that would break the running foreach.
                List<StatusNode> removeList = new List<StatusNode>();
                foreach (StatusNode node in m_statusNodes) {
                    // Nodes already at 0 or below are not decremented. A node at 0 is removed,
                    // while one created with a negative duration is never counted down or removed
                    // here.
                    if (node.m_currentTurns > 0) {
                        node.m_currentTurns--;
                    }

                    if (node.m_currentTurns == 0) {
                        removeList.Add(node);
                    }
                    else {
                        // Surviving nodes announce their new remaining count, labelled with the
                        // status value's name.
                        BattleEventDesc_EffectChangeTurns eventTurns = new BattleEventDesc_EffectChangeTurns(node.m_value.ToString(), node.m_currentTurns, node.m_modder);
                        GetHandler().TriggerEvent(BattleEventType.BE_Effect_OnTurnsChange, this, eventTurns);
                    }
                }
                foreach (StatusNode node in removeList) {
                    UnmodStatus(node.m_modder, node.m_value);
                }
                if (removeList.Count > 0) {
                    _AssignCasterStatus();
                }
            }
            GetHandler().m_battleController.CurrentState = BattleEventType.BE_OnBeginTurn;
            GetHandler().TriggerEvent(BattleEventType.BE_OnBeginTurn, this, gainActionDesc);
        }
        GetHandler().m_battleController.CurrentState = BattleEventType.BE_PostBeginTurn;
        GetHandler().TriggerEvent(BattleEventType.BE_PostBeginTurn, this, gainActionDesc);

        // Creatures attack after the Post event, whatever the Pre response was.
        CreatureAttack();

        if (!m_dead) {
            m_aiWatcher.CheckHandStatus();
        }

        // A caster that died during the turn ends in Finish instead of waiting for plays.
        m_state = m_dead ? State.Finish : State.Waiting;

        return response;
    }

    /// <summary>
    /// Works on a copy of the ground list because an attack can move cards off the ground. Each
    /// card is rechecked, so one that has left the ground or is inactive is skipped, and attacks
    /// stop once the battle is finished.
    /// </summary>
    public Response CreatureAttack() {
        BattleHandler handler = GetHandler();
        handler.TriggerEvent(BattleEventType.BE_PreCreatureAttack, this, null);
        List<Card> backup = new List<Card>(m_ground.m_cards);
        foreach (Card card in backup) {
            if (handler.m_battleState != BattleHandler.BattleState.BS_FINISHED &&
                card is Creature &&
                card.GetActivated() &&
                card.GetPlace().m_placeID == BattlePlace.BP_Ground) {
                card.Attack();
            }
        }
        handler.TriggerEvent(BattleEventType.BE_PostCreatureAttack, this, null);

        return Response.R_OK;
    }

    /// <summary>
    /// Draws into the hand until it holds 5 cards, the caster dies, or a draw response stops
    /// processing. With 3 cards and an empty library, the first draw calls GoDeath, and once death
    /// goes through the loop ends.
    /// </summary>
    public Response FillHand() {
        Response retResp = Response.R_OK;
        while (m_hand.m_cards.Count < 5 && !m_dead) {
            Card card = null;
            retResp |= DrawCard(out card, m_hand);
            if (!Macro.IsProcessContinue(retResp)) {
                break;
            }
        }
        return retResp;
    }

    /// <summary>
    /// Returns up to amount cards from the front of the place without moving them; amount 3 on a
    /// 2-card place returns both. When the count is 0 or less, it returns null rather than an empty
    /// list.
    /// </summary>
    public List<Card> SelectMultipleHeadCards(int amount, BattlePlace placeType) {
        Place place = GetPlace(placeType);

        int cnt = Mathf.Min(amount, place.m_cards.Count);
        if (cnt > 0) {
            List<Card> retList = new List<Card>();
            LinkedListNode<Card> node = place.m_cards.First;
            for (int i = cnt; i > 0; --i) {
                retList.Add(node.Value);
                node = node.Next;
            }
            return retList;
        }
        else return null;
    }

    /// <summary>
    /// An empty library leads to GoDeath instead of a draw. R_INTERRUPTTED is added only when
    /// GoDeath returns OK, which includes an already dead caster. A resurrection returns R_FAILED
    /// and leaves this response unchanged.
    /// </summary>
    public Response DrawCard(out Card newCard, Place newPlace = null) {
        Response retResp = Response.R_OK;
        newCard = null;

        retResp |= GetHandler().TriggerEvent(BattleEventType.BE_PreDrawCard, this, null);
        if (Macro.IsResponseOK(retResp)) {
            if (m_library.m_cards.Count == 0) {
                Response goDeathResp = GoDeath();
                if (Macro.IsResponseOK(goDeathResp)) {
                    retResp |= Response.R_INTERRUPTTED;
                }
            }
            else {
                Card card = m_library.GetPoppedCard();
                // Without newPlace the card is still reported through newCard and OnDrawCard, but
                // PopCardTo is not called.
                if (newPlace != null) m_library.PopCardTo(newPlace);
                newCard = card;
                BattleEventDesc_DrawCard desc = new BattleEventDesc_DrawCard(card);
                GetHandler().TriggerEvent(BattleEventType.BE_OnDrawCard, this, desc);
            }
        }
        GetHandler().TriggerEvent(BattleEventType.BE_PostDrawCard, this, null);
        return retResp;
    }

    /// <summary>
    /// A null or empty list fires no event.
    /// </summary>
    public void ViewCards(List<Card> viewList) {
        if (viewList != null && viewList.Count > 0) {
            BattleEventDesc_ViewCard desc = new BattleEventDesc_ViewCard(viewList);
            GetHandler().TriggerEvent(BattleEventType.BE_Caster_OnViewCards, this, desc);
        }
    }

    /// <summary>
    /// Returns R_OK at once if the caster is already dead. In a resurrectable battle, a
    /// PreBringAlive response carrying R_CONFIRMED hands off to the handler's BringAlive and
    /// returns R_FAILED, so the caster stays alive. Otherwise a PreDead veto keeps the caster
    /// alive; on success it is flagged dead, declared to the handler, and stripped of ground cards,
    /// owned objects, active passives and statuses.
    /// </summary>
    public Response GoDeath() {
        if (m_dead) {
            return Response.R_OK;
        }
        
        if (m_team.m_battle.m_resurrectable) {
            Response alive = GetHandler().TriggerEvent(BattleEventType.BE_Caster_PreBringAlive, this, null);
            if ((alive & Response.R_CONFIRMED) != 0) {
                GetHandler().BringAlive(this);
                return Response.R_FAILED;
            }
        }

        Response retResp = Response.R_OK;

        retResp |= GetHandler().TriggerEvent(BattleEventType.BE_PreDead, this, null);
        if (Macro.IsResponseOK(retResp)) {
            // m_dead is set before the remaining events and cleanup, so anything they trigger sees
            // the caster as dead.
            m_dead = true;
            GetHandler().TriggerEvent(BattleEventType.BE_BeforeDead, this, null);
            GetHandler().DeclareDeath(this);

            while (m_ground.m_cards.Count > 0) {
                m_ground.m_cards.First.Value.PlacePile();
            }
            DetachAllOwnedObjects();

            foreach (CasterPassive passive in m_passiveList) {
                passive.Deactivate();
            }
            RemoveAllStatus();
            GetHandler().TriggerEvent(BattleEventType.BE_AfterDead, this, null);
        }
        GetHandler().TriggerEvent(BattleEventType.BE_PostDead, this, null);

        return retResp;
    }

    /// <summary>
    /// The state stays Finish while the end-turn events run and returns to Idle only afterward,
    /// even after a veto.
    /// </summary>
    public Response EndTurn() {
        m_state = State.Finish;

        Response retResp = Response.R_OK;

        GetHandler().m_battleController.CurrentState = BattleEventType.BE_PreEndTurn;
        retResp |= GetHandler().TriggerEvent(BattleEventType.BE_PreEndTurn, this, null);
        if (Macro.IsResponseOK(retResp)) {
            GetHandler().m_battleController.CurrentState = BattleEventType.BE_OnEndTurn;
            GetHandler().TriggerEvent(BattleEventType.BE_OnEndTurn, this, null);
        }
        GetHandler().m_battleController.CurrentState = BattleEventType.BE_PostEndTurn;
        GetHandler().TriggerEvent(BattleEventType.BE_PostEndTurn, this, null);

        m_state = State.Idle;

        return retResp;
    }

    /// <summary>
    /// Lets listeners redirect a targeting of this caster. modder is appended to modifySource even
    /// when null, and a list passed in by the caller is changed in place. The event response is
    /// ignored; the result is whatever OnTarget left in m_redirectTarget.
    /// </summary>
    public BattleObject TargetCaster(BattleObject source, TargetType targetType, BattleObject modder = null, List<BattleObject> modifySource = null) {
        if (modifySource == null) {
            modifySource = new List<BattleObject>();
        }
        modifySource.Add(modder);
        BattleEventDesc_Target desc = new BattleEventDesc_Target(source, targetType, this, modifySource);
        Response resp = GetHandler().TriggerEvent(BattleEventType.BE_Caster_OnTarget, this, desc);
        return desc.m_redirectTarget;
    }

    /// <summary>
    /// Applies a signed change to action. Damage first goes through the damage-taken modifier, and
    /// Pre listeners may rewrite the amount. A Cost that would drop action below 0 fails with
    /// R_FAILED and R_NOT_ENOUGH and reports 0. Any other change applies and clamps at 0, so action
    /// 3 with a loss of 5 ends at 0 and reports -3. outAmount gets the final amount even after a
    /// veto.
    /// </summary>
    public Response ModAction(BattleObject modder, float amount, NumericType type, ref float outAmount) {
        Response retResp = Response.R_OK;

        float newAmount = amount;

        // Branches compare the base numeric type, so variants of Damage or Cost follow the same
        // rules.
        NumericType baseType = Macro.GetCompareNumericType(type);
        if (baseType == NumericType.NT_Damage) {
            newAmount = _CalcNumber(ModifierType.MT_Caster_DamageTaken | ModifierType.MT_Consume, newAmount);
        }

        BattleEventDesc_ActionChange desc = new BattleEventDesc_ActionChange(modder, m_action, newAmount, type);

        retResp |= GetHandler().TriggerEvent(BattleEventType.BE_PreActionChange, this, desc);

        newAmount = desc.m_currAmount;

        if (Macro.IsResponseOK(retResp)) {
            if (baseType != NumericType.NT_Cost || m_action + newAmount >= 0) {
                m_action += newAmount;
                if (m_action < 0) {
                    newAmount -= m_action;
                    m_action = 0;
                }

                desc.m_currAmount = newAmount;

                GetHandler().TriggerEvent(BattleEventType.BE_OnActionChange, this, desc);
            }
            else {
                desc.m_currAmount = 0;
                retResp |= (Response.R_FAILED | Response.R_NOT_ENOUGH);
            }
        }

        GetHandler().TriggerEvent(BattleEventType.BE_PostActionChange, this, desc);

        outAmount = desc.m_currAmount;

        return retResp;
    }

    /// <summary>
    /// Follows the same flow as ModAction, but life is not clamped and the reported amount is not
    /// adjusted, so life can go negative.
    /// </summary>
    public Response ModLife(BattleObject modder, float amount, NumericType type, ref float outAmount) {
        Response retResp = Response.R_OK;

        float newAmount = amount;

        NumericType baseType = Macro.GetCompareNumericType(type);
        if (baseType == NumericType.NT_Damage) {
            newAmount = _CalcNumber(ModifierType.MT_Caster_DamageTaken | ModifierType.MT_Consume, newAmount);
        }

        BattleEventDesc_LifeChange desc = new BattleEventDesc_LifeChange(modder, m_life, newAmount, type);

        retResp |= GetHandler().TriggerEvent(BattleEventType.BE_PreLifeChange, this, desc);

        newAmount = desc.m_currAmount;

        if (Macro.IsResponseOK(retResp)) {
            if (baseType != NumericType.NT_Cost || m_life + newAmount >= 0) {
                m_life += newAmount;

                GetHandler().TriggerEvent(BattleEventType.BE_OnLifeChange, this, desc);
            }
            else {
                desc.m_currAmount = 0;
                retResp |= (Response.R_FAILED | Response.R_NOT_ENOUGH);
            }
        }

        GetHandler().TriggerEvent(BattleEventType.BE_PostLifeChange, this, desc);

        outAmount = desc.m_currAmount;

        // Runs after the Post event, whether or not the change applied. Any life that floors to 0
        // or below calls GoDeath; for example, 0.6 floors to 0.
        if (Utils.FloorToInt(m_life) <= 0) {
            GoDeath();
        }

        return retResp;
    }

    /// <summary>
    /// Mirrors ModAction for mana, including the Cost check and the clamp at 0, with the reported
    /// amount cut to what was actually removed.
    /// </summary>
    public Response ModMana(BattleObject modder, float amount, NumericType type, ref float outAmount) {
        Response retResp = Response.R_OK;

        float newAmount = amount;

        NumericType baseType = Macro.GetCompareNumericType(type);
        if (baseType == NumericType.NT_Damage) {
            newAmount = _CalcNumber(ModifierType.MT_Caster_DamageTaken | ModifierType.MT_Consume, newAmount);
        }

        BattleEventDesc_ManaChange desc = new BattleEventDesc_ManaChange(modder, m_mana, newAmount, type);

        retResp |= GetHandler().TriggerEvent(BattleEventType.BE_PreManaChange, this, desc);

        newAmount = desc.m_currAmount;

        if (Macro.IsResponseOK(retResp)) {
            if (baseType != NumericType.NT_Cost || m_mana + newAmount >= 0) {
                m_mana += newAmount;
                if (m_mana < 0) {
                    newAmount -= m_mana;
                    m_mana = 0;
                }

                desc.m_currAmount = newAmount;

                GetHandler().TriggerEvent(BattleEventType.BE_OnManaChange, this, desc);
            }
            else {
                desc.m_currAmount = 0;
                retResp |= (Response.R_FAILED | Response.R_NOT_ENOUGH);
            }
        }

        GetHandler().TriggerEvent(BattleEventType.BE_PostManaChange, this, desc);

        outAmount = desc.m_currAmount;

        return retResp;
    }

    /// <summary>
    /// The Spend, Damage and Lose wrappers negate amount, so callers pass positive values. Spend
    /// uses NT_Cost and fails when short, Damage adds the damage-taken modifier, and Lose applies
    /// as is. Gain passes amount unchanged. Overloads without outAmount discard the final amount.
    /// </summary>
    public Response SpendActionBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModAction(modder, -amount, NumericType.NT_Cost, ref outAmount);
    }

    public Response SpendActionBy(BattleObject modder, float amount, ref float outAmount) {
        return ModAction(modder, -amount, NumericType.NT_Cost, ref outAmount);
    }

    public Response SpendLifeBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModLife(modder, -amount, NumericType.NT_Cost, ref outAmount);
    }

    public Response SpendLifeBy(BattleObject modder, float amount, ref float outAmount) {
        return ModLife(modder, -amount, NumericType.NT_Cost, ref outAmount);
    }

    public Response SpendManaBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModMana(modder, -amount, NumericType.NT_Cost, ref outAmount);
    }

    public Response SpendManaBy(BattleObject modder, float amount, ref float outAmount) {
        return ModMana(modder, -amount, NumericType.NT_Cost, ref outAmount);
    }

    public Response DamageActionBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModAction(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response DamageActionBy(BattleObject modder, float amount, ref float outAmount) {
        return ModAction(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response DamageLifeBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModLife(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response DamageLifeBy(BattleObject modder, float amount, ref float outAmount) {
        return ModLife(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response DamageManaBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModMana(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response DamageManaBy(BattleObject modder, float amount, ref float outAmount) {
        return ModMana(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response LoseActionBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModAction(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response LoseActionBy(BattleObject modder, float amount, ref float outAmount) {
        return ModAction(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response LoseLifeBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModLife(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response LoseLifeBy(BattleObject modder, float amount, ref float outAmount) {
        return ModLife(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response LoseManaBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModMana(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response LoseManaBy(BattleObject modder, float amount, ref float outAmount) {
        return ModMana(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response GainActionBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModAction(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    public Response GainActionBy(BattleObject modder, float amount, ref float outAmount) {
        return ModAction(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    public Response GainLifeBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModLife(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    public Response GainLifeBy(BattleObject modder, float amount, ref float outAmount) {
        return ModLife(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    public Response GainManaBy(BattleObject modder, float amount) {
        float outAmount = 0;
        return ModMana(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    public Response GainManaBy(BattleObject modder, float amount, ref float outAmount) {
        return ModMana(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    /// <summary>
    /// Considers playable cards only. Because the comparison is &gt;=, a later card wins a tie, and
    /// null comes back when no card is playable.
    /// </summary>
    public Card GetHighestPriorityCardInHand() {
        Card retCard = null;
        int highestPriority = int.MinValue;

        foreach (Card card in m_hand.m_cards) {
            if (card.IsPlayable()) {
                int newPriority = card.GetPriority();
                if (newPriority >= highestPriority) {
                    retCard = card;
                    highestPriority = newPriority;
                }
            }
        }

        return retCard;
    }

    /// <summary>
    /// Plays only while Waiting and alive, and records the played card's id string in the handler's
    /// debug list.
    /// </summary>
    public bool AutoPlay() {
        if (m_state != State.Waiting || m_dead) {
            return false;
        }
        Card card = GetHighestPriorityCardInHand();
        if (card != null) {
            card.Play();
            GetHandler().m_debugCards.Add(card.GetProperty().m_id.ToString());

            return true;
        }
        return false;
    }

    /// <summary>
    /// Logs the opponent's ground, own ground, own hand with priorities, and the card used, one
    /// line each. A null useCard prints as nothing.
    /// </summary>
    public void CheckBattlePriority(Card useCard) {

        Caster target = GetHandler().m_battleController.GetTarget(this);
        string str01 = "TargetGround >> ";
        string str02 = "SelfGround >> ";
        string str03 = "SelfHand >> ";

        foreach (Card card in target.m_ground.m_cards) {
            str01 += getCardString(card);
        }

        foreach (Card card in m_ground.m_cards) {
            str02 += getCardString(card);

        }

        foreach (Card card in m_hand.m_cards) {
            str03 += getCardString(card, true);
        }

        Debug.Log(str01 + "\r\n" + str02 + "\r\n" + str03 + "\r\n USE:" + getCardString(useCard));
    }

    /// <summary>
    /// Returns an empty string for a null card. Priority is appended only when showPriority is set.
    /// </summary>
    public string getCardString(Card card, bool showPriority = false) {
        return card != null ? " =" + card.GetProperty().m_name + (showPriority?" p= " + card.GetPriority():string.Empty) + "= " : string.Empty;
    }

    /// <summary>
    /// Returns null for any value not listed.
    /// </summary>
    public Place GetPlace(BattlePlace place) {
        switch (place) {
            case BattlePlace.BP_Ground: return m_ground;
            case BattlePlace.BP_Hand: return m_hand;
            case BattlePlace.BP_Library: return m_library;
            case BattlePlace.BP_Nether: return m_nether;
            case BattlePlace.BP_Pile: return m_pile;
            case BattlePlace.BP_Void: return m_void;
            case BattlePlace.BP_Parallel: return m_parallel;
            default: return null;
        }
    }
}
