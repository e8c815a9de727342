/*
 * Keeps one battle UI panel in step with one caster: life, mana and action bars, the library card
 * count, a death overlay and a list of effect icon nodes. A subclass must set m_caster and the bar
 * and label controls before it calls base Start, which registers handlers with the battle handler
 * and then adds the passive icons. Each handler works in two stages: the overload that takes the
 * raw event filters it and passes a SilenctEventParam to AddEvent, and the single-argument
 * overload named in that parameter updates the display. Static fields record which panel is the
 * current ally, current enemy, source and target, so only one panel holds each mark.
 * m_effectNodeList mirrors the icon area; it is either rebuilt in full or edited one node at a
 * time through EffectNodeEdit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclasses decide which caster a panel shows and draw the current, source and target marks
/// through the three abstract hooks.
/// </summary>
public abstract class CasterInfo : SilentBehaviour
{
    /// <summary>
    /// The m_current* fields cache the last values drawn. The change handlers compare them with the
    /// caster's values so that an event with no real change posts no update.
    /// </summary>
    protected Caster m_caster;
    protected float m_currentLife;
    protected float m_currentMana;
    protected float m_currentAction;
    protected int m_currentLibraryCount;

    protected ProgressBarController m_lifeBarCtrl;
    protected ProgressBarController m_manaBarCtrl;
    protected ProgressBarController m_actionBarCtrl;

    protected UILabel m_libraryCountCtrl;

    /// <summary>
    /// One slot per side. The public SetCurrent turns off the previous holder on the same side
    /// before it takes the slot.
    /// </summary>
    public static CasterInfo s_currentAlly;
    public static CasterInfo s_currentEnemy;

    /// <summary>
    /// These are shared by allies and enemies, so only one panel in the whole battle is the source
    /// and only one is the target.
    /// </summary>
    public static CasterInfo s_sourceCaster;
    public static CasterInfo s_targetCaster;
    /// <summary>
    /// Created in Start. It holds passive, effect and status nodes in the order they were added.
    /// </summary>
    public List<EffectMessageNode> m_effectNodeList { get; private set; }

    public bool m_isAlly = true;
    public Transform m_refPos;
    /// <summary>
    /// This is null when the panel has no IconArea child. Every use is guarded, so the node list is
    /// still kept without icons.
    /// </summary>
    private IconAreaController m_iconCtrl;

    /// <summary>
    /// Mana and action bars have no per-caster maximum and are scaled against these values. For
    /// example, 250 mana gives a progress of 250 / 500 = 0.5.
    /// </summary>
    protected static float s_referenceMana = 500.0f;
    protected static float s_referenceAction = 500.0f;

    protected abstract void SetCurrent(bool value);
    protected abstract void SetSource(bool value);
    protected abstract void SetTarget(bool value);

    /// <summary>
    /// The order matters: m_effectNodeList and m_iconCtrl must exist before InitPassiveEffect runs
    /// at the end.
    /// </summary>
    protected virtual void Start()
    {
        BattleHandler handler = BattleRoot.s_battleHandler;
        Transform trans = null;

        SilentEventHandler handlerLife = new SilentEventHandler(OnLifeChange);
        handler.RegisterSilentEvent(BattleEventType.BE_PostLifeChange, this, handlerLife, m_caster);
        SilentEventHandler handlerMana = new SilentEventHandler(OnManaChange);
        handler.RegisterSilentEvent(BattleEventType.BE_PostManaChange, this, handlerMana, m_caster);
        SilentEventHandler handlerAction = new SilentEventHandler(OnActionChange);
        handler.RegisterSilentEvent(BattleEventType.BE_PostActionChange, this, handlerAction, m_caster);
        SilentEventHandler handlerPlace = new SilentEventHandler(OnPlaceChange);
        // Unlike the other registrations, this one passes no caster. OnPlaceChange compares the
        // library count itself.
        handler.RegisterSilentEvent(BattleEventType.BE_PostChangePlace, this, handlerPlace);
        SilentEventHandler handlerDead = new SilentEventHandler(OnDead);
        handler.RegisterSilentEvent(BattleEventType.BE_PostDead, this, handlerDead, m_caster);
        SilentEventHandler handlerBringAlive = new SilentEventHandler(OnBringAlive);
        handler.RegisterSilentEvent(BattleEventType.BE_Caster_OnBringAlive, this, handlerBringAlive, m_caster);

        m_effectNodeList = new List<EffectMessageNode>();
        trans = transform.Find("IconArea");
        m_iconCtrl = trans == null ? null : trans.GetComponent<IconAreaController>();

        SilentEventHandler handlerAttachChange = new SilentEventHandler(OnAttachChange);
        // Attach, detach and status changes share one handler. OnAttachChange switches on the int
        // in m_data over these same three modes.
        handler.RegisterSilentEvent(BattleEventType.BE_Object_OnAttached, this, handlerAttachChange, null, BattleEventDesc_AttachObject.Mode.attach);
        handler.RegisterSilentEvent(BattleEventType.BE_Object_OnDetached, this, handlerAttachChange, null, BattleEventDesc_AttachObject.Mode.detach);
        handler.RegisterSilentEvent(BattleEventType.BE_Caster_OnStatusChange, this, handlerAttachChange, null, BattleEventDesc_AttachObject.Mode.status);
        // The variable is reused for handlers that have nothing to do with attachment.
        handlerAttachChange = new SilentEventHandler(OnEffectTurnsChange);
        handler.RegisterSilentEvent(BattleEventType.BE_Effect_OnTurnsChange, this, handlerAttachChange);
        handlerAttachChange = new SilentEventHandler(OnEffectStackChange);
        handler.RegisterSilentEvent(BattleEventType.BE_Effect_OnStackChange, this, handlerAttachChange);
        handlerAttachChange = new SilentEventHandler(OnUpdateStatus);
        handler.RegisterSilentEvent(BattleEventType.BE_Caster_UpdateStatus, this, handlerAttachChange);
        handlerAttachChange = new SilentEventHandler(OnIconChangeInfo);
        handler.RegisterSilentEvent(BattleEventType.BE_Icon_ChangeInfo, this, handlerAttachChange);

        InitPassiveEffect();
    }

    #region public functions
    /// <summary>
    /// Clears the mark from the previous holder on this panel's side, then marks this panel. If
    /// this panel is already current it gets SetCurrent(false) and then SetCurrent(true).
    /// </summary>
    public void SetCurrent()
    {
        if (m_isAlly)
        {
            if (s_currentAlly != null)
            {
                s_currentAlly.SetCurrent(false);
            }
            s_currentAlly = this;
        }
        else
        {
            if (s_currentEnemy != null)
            {
                s_currentEnemy.SetCurrent(false);
            }
            s_currentEnemy = this;
        }
        SetCurrent(true);
    }
    /// <summary>
    /// The same pattern as SetCurrent, but with a single slot shared by both sides.
    /// </summary>
    public void SetSource()
    {
        if (s_sourceCaster != null)
        {
            s_sourceCaster.SetSource(false);
        }
        s_sourceCaster = this;
        SetSource(true);
    }
    /// <summary>
    /// Clears whichever panel holds the source, not necessarily this one.
    /// </summary>
    public void RemoveSource()
    {
        if (s_sourceCaster != null)
        {
            s_sourceCaster.SetSource(false);
            s_sourceCaster = null;
        }
    }
    public void SetTarget()
    {
        if (s_targetCaster != null)
        {
            s_targetCaster.SetTarget(false);
        }
        s_targetCaster = this;
        SetTarget(true);
    }
    /// <summary>
    /// Like RemoveSource, this acts on the static holder and not on this instance.
    /// </summary>
    public void RemoveTarget()
    {
        if (s_targetCaster != null)
        {
            s_targetCaster.SetTarget(false);
            s_targetCaster = null;
        }
    }
    public Caster GetCaster()
    {
        return m_caster;
    }
    /// <summary>
    /// Redraws everything from the caster's current state, including the effect icons and the death
    /// overlay. It needs m_caster and all bar controllers to be set.
    /// </summary>
    public void InvalidateData()
    {
        UpdateLife();
        UpdateMana();
        UpdateAction();
        UpdateLibraryCount();
        UpdateEffectsIcon();
        ToDeathState(m_caster.m_dead);
    }

    #endregion
    
    #region event handlers
    /// <summary>
    /// The update is posted only if the life value differs from the one last drawn. UpdateLife then
    /// refreshes the cache.
    /// </summary>
    protected void OnLifeChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        if (m_caster.m_life != m_currentLife)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnLifeChange));
        }
    }
    protected void OnLifeChange(SilenctEventParam eventParam)
    {
        UpdateLife();
    }

    protected void OnManaChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        if (m_caster.m_mana != m_currentMana)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnManaChange));
        }
    }
    protected void OnManaChange(SilenctEventParam eventParam)
    {
        UpdateMana();
    }
    protected void OnActionChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        if (m_caster.m_action != m_currentAction)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnActionChange));
        }
    }
    protected void OnActionChange(SilenctEventParam eventParam)
    {
        UpdateAction();
    }
    /// <summary>
    /// The library count stands in for place changes. An event that moves cards without changing
    /// the count posts nothing.
    /// </summary>
    protected void OnPlaceChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        if (m_caster.m_library.m_cards.Count != m_currentLibraryCount)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnPlaceChange));
        }
    }
    protected void OnPlaceChange(SilenctEventParam eventParam)
    {
        UpdateLibraryCount();
    }
    /// <summary>
    /// Death posts an update with no check.
    /// </summary>
    protected void OnDead(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnDead));
    }
    protected void OnDead(SilenctEventParam eventParam)
    {
        ToDeathState(true);
    }
    protected void OnBringAlive(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnBringAlive));
    }
    /// <summary>
    /// Revival runs a full InvalidateData. That clears the death overlay through m_caster.m_dead
    /// and rebuilds the icons.
    /// </summary>
    protected void OnBringAlive(SilenctEventParam eventParam)
    {
        InvalidateData();
    }
    #endregion

    #region  update
    protected void UpdateLife()
    {
        // The bar fraction is current life over initial life. For example, 350 of 500 life shows
        // 0.7 and the label "350 / 500".
        m_lifeBarCtrl.SetProgress(m_caster.m_life / m_caster.m_initLife);
        m_lifeBarCtrl.SetLabel(Utils.FloorToInt(m_caster.m_life) + " / " + Utils.FloorToInt(m_caster.m_initLife));
        m_currentLife = m_caster.m_life;
    }
    protected void UpdateMana()
    {
        m_manaBarCtrl.SetProgress(m_caster.m_mana / s_referenceMana);
        m_manaBarCtrl.SetLabel(Utils.FloorToInt(m_caster.m_mana).ToString());
        m_currentMana = m_caster.m_mana;
    }
    protected void UpdateAction()
    {
        m_actionBarCtrl.SetProgress(m_caster.m_action / s_referenceAction);
        m_actionBarCtrl.SetLabel(Utils.FloorToInt(m_caster.m_action).ToString());
        m_currentAction = m_caster.m_action;
    }
    protected void ToDeathState(bool dead)
    {
        // Needs "Dead" and "Portrait" children. Dead casters get their portrait tinted with
        // halfColor.
        transform.Find("Dead").gameObject.SetActive(dead);
        UITools.AdjustColor(transform.Find("Portrait").gameObject, dead ? UITools.halfColor : UITools.whiteColor);
    }

    /// <summary>
    /// Draws a two-layer bar animation. The Foreground widget jumps straight to the new value, then
    /// the bar drives Subground from the old value to the new one over the given seconds, and
    /// finally the original foreground is restored. For example, going from 0.8 to 0.5 over 1 s
    /// leaves Subground near 0.65 at 0.5 s.
    /// </summary>
    IEnumerator UpdateBar(ProgressBarController pbCtrl, float to, float seconds)
    {
        float time = 0.0f;
        UIProgressBar pBar = pbCtrl.GetComponent<UIProgressBar>();
        UIWidget foreGround = pbCtrl.transform.Find("Foreground").GetComponent<UIWidget>();
        UIWidget subGround = pbCtrl.transform.Find("Subground").GetComponent<UIWidget>();
        float from = pBar.value;

        // Setting progress before swapping the widget leaves Foreground at the target. Setting it
        // after the swap starts Subground at the old value.
        pbCtrl.SetProgress(to);
        pBar.foregroundWidget = subGround;
        pbCtrl.SetProgress(from);
        while (time < seconds)
        {
            // On the last frame t is usually below 1, so the SetProgress(to) after the loop snaps
            // to the exact value. With seconds of 0 or less the loop is skipped.
            float t = time / seconds;
            pbCtrl.SetProgress(Utils.Lerp(from, to, t));
            time += Time.deltaTime;
            yield return null;
        }
        pbCtrl.SetProgress(to);
        pBar.foregroundWidget = foreGround;
    }

    protected void UpdateLibraryCount()
    {
        m_currentLibraryCount = m_caster.m_library.m_cards.Count;
        m_libraryCountCtrl.text = m_currentLibraryCount.ToString();
        // The color blends from dark red toward white by count / 10. For example, 4 cards gives
        // 0.4.
        m_libraryCountCtrl.color = Utils.Lerp(new Color(0.4627451f, 0, 0), Color.white, m_currentLibraryCount / 10.0f);
        OutOfCard eff = m_libraryCountCtrl.gameObject.GetComponent<OutOfCard>();
        // Below 10 cards an OutOfCard component is added once and reused, with m_degree = 1 -
        // count / 10. For example, 4 cards gives 0.6 and an empty library gives 1. At 10 or more
        // cards the component is destroyed.
        if (m_currentLibraryCount < 10)
        {
            if (eff == null)
            {
                eff = m_libraryCountCtrl.gameObject.AddComponent<OutOfCard>();
            }
            eff.m_degree = 1.0f - m_currentLibraryCount / 10.0f;
        }
        else if (eff != null)
        {
            Destroy(eff);
        }
    }

    /// <summary>
    /// Clears the list and all icons. When resetOnly is true, both stay empty. Otherwise they are
    /// rebuilt in this order: passives, then attachments that are Effects, then status nodes.
    /// </summary>
    public void UpdateEffectsIcon(bool resetOnly=false)
    {
        m_effectNodeList.Clear();
        if (m_iconCtrl)
        {
            m_iconCtrl.ResetAllIcon();
        }
        if (resetOnly)
            return;

        InitPassiveEffect();
        List<BattleObject> boList = m_caster.GetAttachment();
        BattleObject bo;
        EffectField eField;
        EffectMessageNode node;

        // Attachments that are not Effect instances are skipped.
        for (int i = 0; i < boList.Count; i++)
        {
            bo = boList[i];
            Effect effect = bo as Effect;
            if (effect != null)
            {
                // The effect data entry is looked up by the effect's runtime class name. Its turn
                // limit starts the turn counter.
                eField = DB_EffectData.GetFieldByName(effect.GetType().Name);
                node = new EffectMessageNode { m_type = EffectMessageNode.NodeType.EFFECT, m_id = eField.m_id, m_field = eField, m_object = effect, m_stack = effect.m_stack, m_turns = effect.m_turnLimit };
                EffectNodeEdit(true, node);
            }
        }
        
        foreach (Caster.StatusNode sNode in m_caster.m_statusNodes)
        {
            // A status is looked up by the string form of its value. It always shows a stack of 1,
            // and its modder is stored as the node's object.
            eField = DB_EffectData.GetFieldByName(sNode.m_value.ToString());
            node = new EffectMessageNode { m_type = EffectMessageNode.NodeType.EFFECT, m_id = eField.m_id, m_field = eField, m_object = sNode.m_modder, m_stack = 1, m_turns = sNode.m_turns };
            EffectNodeEdit(true, node);
        }
    }
    /// <summary>
    /// Adds only passives whose field has a resource name, with a stack of 0. It adds them to the
    /// list directly and uses JoinIcon instead of EffectNodeEdit.
    /// </summary>
    private void InitPassiveEffect() 
    {
        foreach (CasterPassive cp in m_caster.m_passiveList)
        {
            if (cp.m_field.m_resourceName != null)
            {
                EffectMessageNode node = new EffectMessageNode { m_type = EffectMessageNode.NodeType.CASTERPASSIVE, m_id = cp.m_field.m_id, m_field = cp.m_field, m_object = cp, m_stack = 0 };
                m_effectNodeList.Add(node);

                if (m_iconCtrl)
                {
                    m_iconCtrl.JoinIcon(node);
                }
            }
        }
    }

    #endregion

    #region invoke
    protected void OnUpdateStatus(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Uses reference equality, so only this panel's own caster triggers a reset.
        if (invoker is Caster && invoker == m_caster)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnUpdateStatus));
        }
    }


    protected void OnAttachChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Events from this caster pass, and so do events from any Team or Battle invoker.
        // Team-wide and battle-wide attachments therefore reach every panel, and the second stage
        // decides what to show.
        if ((invoker is Caster && invoker == m_caster) || invoker is Team || invoker is Battle)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnAttachChange));
        }
    }
    /// <summary>
    /// These three forward every event. Filtering happens in the single-argument overloads.
    /// </summary>
    protected void OnEffectTurnsChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnEffectTurnsChange));
    }
    protected void OnEffectStackChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnEffectStackChange));
    }
    protected void OnIconChangeInfo(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnIconChangeInfo));
    }

    #endregion

    #region  event handles
    /// <summary>
    /// Only clears the list and icons. Nothing here rebuilds them.
    /// </summary>
    void OnUpdateStatus(SilenctEventParam eventParam)
    {
        UpdateEffectsIcon(true);
    }
    /// <summary>
    /// Handles only modders that are CasterPassive. It updates the first passive node whose object
    /// is that modder, and the outer break ends the search even when the change type matches
    /// neither case.
    /// </summary>
    void OnIconChangeInfo(SilenctEventParam eventParam)
    {
        BattleEventDesc_IconChangeInfo eventDesc = eventParam.m_eventDesc as BattleEventDesc_IconChangeInfo;
        if (eventDesc != null && eventDesc.m_modder != null)
        {
            if (eventDesc.m_modder is CasterPassive)
            {
                foreach (EffectMessageNode emn in m_effectNodeList)
                {
                    if (emn.m_type == EffectMessageNode.NodeType.CASTERPASSIVE)
                    {
                        if (emn.m_object == eventDesc.m_modder)
                        {
                            switch (eventDesc.m_changeType)
                            {
                                case BattleEventDesc_IconChangeInfo.ChangeType.Stack:
                                    emn.m_stack = eventDesc.m_changeValue;
                                    if (m_iconCtrl != null)
                                    {
                                        m_iconCtrl.ChangeStack(emn);
                                    }
                                break;
                                case BattleEventDesc_IconChangeInfo.ChangeType.Turn:
                                    emn.m_turns = eventDesc.m_changeValue;
                                    if (m_iconCtrl != null)
                                    {
                                        m_iconCtrl.ChangeTurns(emn);
                                    }
                                break;
                            }
                            break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Events whose invoker is another caster are ignored. If the invoker is an Effect, the node is
    /// matched by object identity. Otherwise the node is matched by the id of m_effectName together
    /// with the modder, which is how status nodes are stored.
    /// </summary>
    void OnEffectTurnsChange(SilenctEventParam eventParam)
    {
        BattleEventDesc_EffectChangeTurns eventDesc = eventParam.m_eventDesc as BattleEventDesc_EffectChangeTurns;
        if (eventDesc != null && eventParam.m_invoker != null)
        {
            if (eventParam.m_invoker is Caster && eventParam.m_invoker != m_caster)
                return;

            Effect effect = eventParam.m_invoker as Effect;
            EffectField eField = DB_EffectData.GetFieldByName(eventDesc.m_effectName);
            foreach (EffectMessageNode emn in m_effectNodeList)
            {
                if (emn.m_type == EffectMessageNode.NodeType.EFFECT)
                {
                    if ((effect != null && emn.m_object == effect) || 
                        (effect == null && eField.m_id == emn.m_id && eventDesc.m_modder == emn.m_object))
                    {
                        emn.m_turns = eventDesc.m_currentTurn;
                        if (m_iconCtrl != null)
                        {
                            m_iconCtrl.ChangeTurns(emn);
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies only to effects whose GetCaster is this panel's caster. It copies the effect's stack
    /// into the first node holding that effect.
    /// </summary>
    void OnEffectStackChange(SilenctEventParam eventParam)
    {
        Effect eff = eventParam.m_invoker as Effect;
        if (eff != null)
        {
            Caster c = eff.GetCaster();
            if (c == m_caster)
            {
                foreach (EffectMessageNode emn in m_effectNodeList)
                {
                    if (emn.m_type == EffectMessageNode.NodeType.EFFECT && eff == emn.m_object)
                    {
                        emn.m_stack = eff.m_stack;
                        if (m_iconCtrl != null)
                        {
                            m_iconCtrl.ChangeStack(emn);
                        }
                        break;
                    }
                }
            }
        }
    }

    void OnAttachChange(SilenctEventParam eventParam)
    {
        // The mode arrives in m_data as a boxed int. The case labels are the Mode constants used
        // at registration.
        int mode = (int)eventParam.m_data;
        EffectField eField = null;
        EffectMessageNode node = null;
        switch (mode)
        {
            case BattleEventDesc_AttachObject.Mode.attach:
            case BattleEventDesc_AttachObject.Mode.detach:
                BattleEventDesc_AttachObject eventDesc = eventParam.m_eventDesc as BattleEventDesc_AttachObject;
                if (eventDesc != null && eventDesc.m_attachedObject != null)
                {
                    string afterName = string.Empty;
                    // Modifier attachments never get an icon.
                    if (eventDesc.m_attachedObject is Modifier)
                        return;
                    afterName = eventDesc.m_attachedObject.GetType().Name;
                    eField = DB_EffectData.GetFieldByName(afterName);
                    // Objects with no effect data entry are ignored. On detach, the node is built
                    // only so that EffectNodeEdit can match it by type, id and object.
                    if (eField != null)
                    {
                        Effect eff = eventDesc.m_attachedObject as Effect;
                        node = new EffectMessageNode { m_type = EffectMessageNode.NodeType.EFFECT, m_id = eField.m_id, m_field = eField, m_object = eff, m_stack = eff.m_stack, m_turns = eff.m_turnLimit };
                        EffectNodeEdit(mode == BattleEventDesc_AttachObject.Mode.attach ? true : false, node);
                    }
                }
            break;
            case BattleEventDesc_AttachObject.Mode.status:
                BattleEventDesc_StatusChange desc = eventParam.m_eventDesc as BattleEventDesc_StatusChange;
                if (desc != null)
                {
                    eField = DB_EffectData.GetFieldByName(desc.m_casterStatus.ToString());
                    if (eField != null)
                    {
                        node = new EffectMessageNode { m_type = EffectMessageNode.NodeType.EFFECT, m_id = eField.m_id, m_field = eField, m_object = desc.m_source, m_stack = 1, m_turns = desc.m_turns };
                        // m_preSource is passed as the node to remove, so when a status changes
                        // source, the node for the old source is dropped as the new one is added.
                        EffectNodeEdit(desc.m_isAdd ? true : false, node, desc.m_preSource);
                    }
                }
            break;
        }
    }

    /// <summary>
    /// Adding appends the node and calls CheckJoin with the full list and removeTarget. It then
    /// takes the first node of the same type and id whose object is removeTarget out of the list
    /// only, and clears oldMessageNode so CheckRemove is not called for it. Removing finds the
    /// first node matching type, id and object, takes it out of the list, and then calls
    /// CheckRemove with the updated list.
    /// </summary>
    private void EffectNodeEdit(bool isAdd, EffectMessageNode messageNode, BattleObject removeTarget=null)
    {
        EffectMessageNode.NodeType nt = messageNode.m_type;
        EffectMessageNode oldMessageNode = null;
        if (isAdd)
        {
            m_effectNodeList.Add(messageNode);
            if (m_iconCtrl)
            {
                m_iconCtrl.CheckJoin(m_effectNodeList, messageNode, removeTarget);
            }

            if (removeTarget != null)
            {
                foreach (EffectMessageNode emn in m_effectNodeList)
                {
                    if (emn.m_type == nt && emn.m_id == messageNode.m_id && emn.m_object == removeTarget)
                    {
                        oldMessageNode = emn;
                        break;
                    }
                }
                // If no match is found, oldMessageNode is null and List.Remove just returns false.
                m_effectNodeList.Remove(oldMessageNode);
                oldMessageNode = null;
            }
        }
        else
        {
            foreach (EffectMessageNode emn in m_effectNodeList)
            {
                if (emn.m_type == nt && emn.m_id == messageNode.m_id && emn.m_object == messageNode.m_object)
                {
                    oldMessageNode = emn;
                    break;
                }
            }
        }
        if (oldMessageNode != null)
        {
            m_effectNodeList.Remove(oldMessageNode);
            if (m_iconCtrl)
            {
                m_iconCtrl.CheckRemove(m_effectNodeList, oldMessageNode);
            }
        }
    }

    #endregion
}
