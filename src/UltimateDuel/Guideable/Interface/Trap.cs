/// <summary>
/// Base for one-shot cards that arm a listener when activated and fire once through TriggerTrap.
/// Activation calls RegisterCondition and deactivation calls UnregisterCondition. TriggerTrap runs
/// the trigger event sequence, applies the subclass effect in TriggerImpl and then moves the card
/// with ToPlaceAfterTriggered. m_isTriggered blocks a second firing until Initialize or
/// OnDeactivated resets it.
/// </summary>
public abstract class Trap : Card
{
    public Trap()
        : base()
    {
    }

    public bool m_isTriggered { get; private set; }
    public override void Initialize(PropertyField field)
    {
        m_isTriggered = false;
        base.Initialize(field);
    }

    protected virtual void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
    }

    protected virtual void ToPlaceAfterTriggered()
    {
        PlacePile();
    }

    protected abstract void RegisterCondition();

    protected abstract void UnregisterCondition();

    protected override void OnActivated()
    {
        base.OnActivated();
        RegisterCondition();
    }
    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        UnregisterCondition();
        m_isTriggered = false;
    }
    #region 陷阱方法
    /// <summary>
    /// 陷阱发动
    /// </summary>
    /// <param name="invoker">发动者</param>
    /// <param name="desc">引发发动的事件描述</param>
    /// <returns></returns>
    public Response TriggerTrap(BattleObject invoker, BattleEventDesc desc)
    {
        if (m_isTriggered)
        {
            return Response.R_UNAVAILABLE;
        }
        // 在这里结算条件，解析并触发的发动
        Response response = Response.R_OK;
        BattleEventDesc_TriggerTrap bet = new BattleEventDesc_TriggerTrap(invoker, desc);
        // The handler's response to the pre-trigger event is merged into R_OK, so any handler can
        // veto the trigger by setting a non-OK flag.
        response |= GetHandler().TriggerEvent(BattleEventType.BE_Trap_PreTrigger, this, bet);
        if (Macro.IsResponseOK(response))
        {
            GetHandler().TriggerEvent(BattleEventType.BE_Trap_BeforeTrigger, this, bet);
            // The flag is set and the listener removed before the effect runs, so events raised by
            // the effect cannot start a second firing.
            m_isTriggered = true;
            UnregisterCondition();
            Attack();
            TriggerImpl(invoker, desc);
            GetHandler().TriggerEvent(BattleEventType.BE_Trap_OnTrigger, this, bet);
        }
        // Post-trigger is raised even when the trigger was vetoed.
        GetHandler().TriggerEvent(BattleEventType.BE_Trap_PostTrigger, this, bet);

        // A veto without R_UNAVAILABLE still moves the card, which goes to the pile by default.
        if ((response & Response.R_UNAVAILABLE) == 0)
        {
            ToPlaceAfterTriggered();
        }
        return response;
    }
    #endregion
}
