/*
 * A battle object that holds a stack count and can be attached to several targets. Each attach
 * runs EffectOnImpl and each detach runs EffectOffImpl. Two optional event subscriptions can be
 * added: a turn limit that counts down on its caster's turn start and disposes at zero, and a
 * turn-pass hook that calls TurnPassImpl whenever a chosen event fires for a chosen object. Each
 * subscription is owned by its own private Listener, so unregistering one leaves the other and any
 * events registered with this untouched. Events are raised through the source's handler, so a null
 * source raises none.
 */
using System.Collections.Generic;

// 說明文字中可被代入的數值 (Sprite_EffectItem 以 {0}、{1}... 代入)
public interface IMixStringUnit
{
    object[] GetInsteadUnits();
}

/// <summary>
/// 效果: 可附加在施法者、場所或卡片上的戰鬥物件, 有層數與回合限制.
/// 附加 (AttachObject) 時呼叫 EffectOnImpl, 移除時呼叫 EffectOffImpl.
/// </summary>
public abstract class Effect : BattleObject, IMixStringUnit
{
    // 內部事件的擁有者, 與效果自己用 this 註冊的事件分開
    private class Listener
    {
    }

    private BattleObject m_parent;
    /// <summary>
    /// Set only while EffectOnImpl runs for a target, so OnDetached can tell a target that is
    /// dropped before the effect ever took hold.
    /// </summary>
    private BattleObject m_applyingTarget;

    private Listener m_turnLimitListener;
    /// <summary>
    /// The handler is stored so unregistering goes to the same handler the listener was registered
    /// on.
    /// </summary>
    private BattleHandler m_turnLimitHandler;

    private Listener m_turnPassListener;
    private BattleHandler m_turnPassHandler;
    private BattleEventType m_turnPassType;
    /// <summary>
    /// The type and target are kept so StopTurnPass can unregister with the same pair.
    /// </summary>
    private BattleObject m_turnPassTarget;

    protected Effect(BattleObject source)
        : this(source, null)
    {
    }

    protected Effect(BattleObject source, BattleObject parent)
    {
        m_source = source;
        m_parent = parent;
        m_targets = new List<BattleObject>();
        m_stack = 0;
        m_turnLimit = 0;
    }

    public BattleObject m_source { get; private set; }
    public List<BattleObject> m_targets { get; private set; }
    public int m_stack { get; private set; }
    public int m_turnLimit { get; private set; }

    public void SetTarget(BattleObject target)
    {
        target.AttachObject(this);
    }

    public Caster GetCaster()
    {
        // Only the first target counts: a Card gives its caster, a Place gives m_caster, and
        // anything else, or no target at all, gives null.
        if (m_targets.Count == 0) return null;
        BattleObject target = m_targets[0];
        if (target is Caster) return (Caster)target;
        if (target is Card) return ((Card)target).GetCaster();
        if (target is Place) return ((Place)target).m_caster;
        return null;
    }

    public override void Dispose()
    {
        // The list is copied first because OnDetached removes entries from m_targets during the
        // loop.
        BattleObject[] targets = m_targets.ToArray();
        foreach (BattleObject target in targets)
        {
            target.DetachObject(this);
        }

        // Both stops do nothing if the subscription was never started.
        StopTurnLimit();
        StopTurnPass();
    }

    // 層數 (可為負數; 減至0以下時效果消失)
    public void AddStack(int amount)
    {
        // A negative change clamps at 0. For example, stack 2 with AddStack(-3) goes to -1 and
        // then to 0, and the event reports stack 0 and amount -3.
        m_stack += amount;
        if (amount < 0 && m_stack <= 0)
        {
            m_stack = 0;
        }
        StackChangeImpl();

        BattleHandler handler = GetHandler();
        if (handler != null)
        {
            BattleEventDesc_EffectChangeStack desc = new BattleEventDesc_EffectChangeStack(m_stack, amount);
            handler.TriggerEvent(BattleEventType.BE_Effect_OnStackChange, this, desc);
        }

        // Disposal comes after the event, so listeners see the final 0. Zero or positive amounts
        // never dispose, even when the stack is 0.
        if (amount < 0 && m_stack == 0)
        {
            Dispose();
        }
    }

    // 回合限制: 附加的施法者每次回合開始時減1, 歸0時效果消失
    public void SetTurnLimit(int turns)
    {
        m_turnLimit = turns;
        // Registration happens once. Later calls only reset the count, and if no handler was found
        // a later call tries again.
        if (m_turnLimitListener == null)
        {
            m_turnLimitHandler = GetHandler();
            if (m_turnLimitHandler != null)
            {
                m_turnLimitListener = new Listener();
                // No target filter is given, so every turn start arrives here, and OnTurnLimitPass
                // keeps only those from this effect's caster.
                m_turnLimitHandler.RegisterEvent(BattleEventType.BE_OnBeginTurn, m_turnLimitListener, new EventHandler(OnTurnLimitPass));
            }
        }
        OnTurnsChange();
    }

    // 每當 listenTarget 發生 type 事件時呼叫 TurnPassImpl
    public void SetTurnPass(BattleEventType type, BattleObject listenTarget)
    {
        // Any earlier subscription is dropped first, so only one turn-pass hook exists at a time.
        StopTurnPass();
        m_turnPassType = type;
        m_turnPassTarget = listenTarget;
        StartTurnPass();
    }

    public void ResetTurnPassListenTarget(BattleObject listenTarget)
    {
        // The event type stays the same; only the watched object changes.
        StopTurnPass();
        m_turnPassTarget = listenTarget;
        StartTurnPass();
    }

    protected override void OnAttached(BattleObject attachedTarget)
    {
        base.OnAttached(attachedTarget);
        // The target is added before EffectOnImpl, so GetCaster and GetHandler inside the impl
        // already see it.
        m_targets.Add(attachedTarget);

        // The outer value is saved and restored, so an attach made from inside EffectOnImpl does
        // not clear the mark of the attach still running.
        BattleObject lastApplying = m_applyingTarget;
        m_applyingTarget = attachedTarget;
        EffectOnImpl(attachedTarget);
        m_applyingTarget = lastApplying;
    }

    protected override void OnDetached(BattleObject detachedTarget)
    {
        base.OnDetached(detachedTarget);
        // 在 EffectOnImpl 中就被移除的目標, 並未生效過
        if (detachedTarget != m_applyingTarget)
        {
            EffectOffImpl(detachedTarget);
        }
        // The target is removed after EffectOffImpl, so the impl still finds it in m_targets.
        m_targets.Remove(detachedTarget);
    }

    protected abstract void EffectOnImpl(BattleObject attachedTarget);
    protected abstract void EffectOffImpl(BattleObject detachedTarget);

    protected virtual void StackChangeImpl()
    {
    }

    protected virtual void TurnPassImpl()
    {
    }

    public virtual object[] GetInsteadUnits()
    {
        return null;
    }

    public override BattleHandler GetHandler()
    {
        return m_source != null ? m_source.GetHandler() : null;
    }

    public override BattleObject GetParent()
    {
        return m_parent;
    }

    private void OnTurnsChange()
    {
        // The handler that owns the turn-limit listener is preferred over the source's current
        // handler.
        BattleHandler handler = m_turnLimitHandler != null ? m_turnLimitHandler : GetHandler();
        if (handler != null)
        {
            // The desc carries the concrete subclass name, not "Effect".
            BattleEventDesc_EffectChangeTurns desc = new BattleEventDesc_EffectChangeTurns(GetType().Name, m_turnLimit, this);
            handler.TriggerEvent(BattleEventType.BE_Effect_OnTurnsChange, this, desc);
        }
    }

    private Response OnTurnLimitPass(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster caster = GetCaster();
        // With no caster left, the listener is dropped but the effect is not disposed.
        if (caster == null)
        {
            // 已無目標
            StopTurnLimit();
            return Response.R_OK;
        }
        if (invoker != caster) return Response.R_OK;

        // With a limit of 2, the caster's first turn start makes it 1 and raises an event, and the
        // second makes it 0, raises an event and disposes. A limit already at 0 or below disposes
        // at the next turn start without an event.
        if (m_turnLimit > 0)
        {
            --m_turnLimit;
            OnTurnsChange();
        }
        if (m_turnLimit <= 0)
        {
            Dispose();
        }
        return Response.R_OK;
    }

    private void StopTurnLimit()
    {
        if (m_turnLimitListener != null)
        {
            m_turnLimitHandler.UnregisterEvent(BattleEventType.BE_OnBeginTurn, m_turnLimitListener);
            m_turnLimitListener = null;
            m_turnLimitHandler = null;
        }
    }

    private void StartTurnPass()
    {
        if (m_turnPassTarget == null) return;
        m_turnPassHandler = m_turnPassTarget.GetHandler();
        if (m_turnPassHandler != null)
        {
            m_turnPassListener = new Listener();
            // The watched object is passed as an extra argument, and StopTurnPass passes the same
            // one to unregister.
            m_turnPassHandler.RegisterEvent(m_turnPassType, m_turnPassListener, new EventHandler(OnTurnPass), m_turnPassTarget);
        }
    }

    private void StopTurnPass()
    {
        if (m_turnPassListener != null)
        {
            m_turnPassHandler.UnregisterEvent(m_turnPassType, m_turnPassListener, m_turnPassTarget);
            m_turnPassListener = null;
            m_turnPassHandler = null;
        }
    }

    private Response OnTurnPass(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // The event's invoker, desc and data are ignored.
        TurnPassImpl();
        return Response.R_OK;
    }
}
