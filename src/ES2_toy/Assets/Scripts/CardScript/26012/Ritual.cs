/*
 * Base class for ritual cards. Progress starts from the card's m_attack value and moves through
 * ModProgress, which raises pre, on and post events around a change clamped between 0 and the
 * goal. Crossing the goal unregisters the subclass's listeners, runs TriggerRitual (which calls
 * TriggerImpl once between its own events), and then runs ToPlaceAfterTriggered, which by default
 * sends the card to the pile. Listeners are registered on activation and removed on deactivation.
 * ResetProgress and a drop back below the goal re-register them, so the ritual can trigger again.
 */
using UnityEngine;

public abstract class Ritual : Card
{
    public float m_progress { get; private set; }
    public bool m_isTriggered { get; private set; }


    public Ritual() 
    {
    }

    public override void Initialize(PropertyField field)
    {
        // Starting progress comes from the PropertyField's m_attack and is set before
        // base.Initialize runs.
        m_progress = field.m_attack;
        m_isTriggered = false;
        base.Initialize(field);
    }

    protected virtual void TriggerImpl()
    {

    }

    protected virtual void ToPlaceAfterTriggered()
    {
        PlacePile();
    }

    public virtual void ResetProgress(BattleObject source = null)
    {
        // Does nothing on an unavailable card. The reset event is raised only when a source is
        // given.
        if (!IsAvailable())
        {
            return;
        }
        if (source != null)
        {
            BattleEventDesc_Destroy desc = new BattleEventDesc_Destroy(source);
            GetHandler().TriggerEvent(BattleEventType.BE_Ritual_ResetProgress, this, desc);
        }
        // A triggered ritual had its listeners removed at trigger time, so they are put back
        // before progress restarts at 0.
        if (m_isTriggered)
        {
            RegisterCondition();
        }
        m_progress = 0;
        m_isTriggered = false;
        InvalidateUIStatus();
    }

    public void ModProgress(float progress, BattleObject source)
    {
        if (!IsAvailable())
        {
            return;
        }

        Response rsp = Response.R_OK;
        BattleEventDesc_ChangeAmount desc = new BattleEventDesc_ChangeAmount(m_progress, progress, source);
        // A non-OK response from BE_Ritual_PreModProgress cancels the change, but the post event
        // and the goal check below still run.
        rsp |= GetHandler().TriggerEvent(BattleEventType.BE_Ritual_PreModProgress, this, desc);

        float orgProgress = m_progress;
        if (Macro.IsResponseOK(rsp))
        {
            m_progress += progress;
            // Example: goal 100, progress 90 and a change of +20 give 110, clamped to 100, which
            // crosses the goal and triggers. A change that starts at the goal cannot trigger
            // again.
            m_progress = Mathf.Clamp(m_progress, 0, GetProperty().m_goal);
            InvalidateUIStatus();
            GetHandler().TriggerEvent(BattleEventType.BE_Ritual_OnModProgress, this, desc);
        }

        GetHandler().TriggerEvent(BattleEventType.BE_Ritual_PostModProgress, this, desc);
        // Fires only on the crossing, from below the goal to at or above it.
        if (orgProgress < GetProperty().m_goal && m_progress >= GetProperty().m_goal)
        {
            UnregisterCondition();
            TriggerRitual();
            ToPlaceAfterTriggered();
        }
        else if (m_isTriggered && m_progress < GetProperty().m_goal)
        {
            // A triggered ritual whose progress was pushed back below the goal is re-armed with
            // its listeners.
            m_isTriggered = false;
            RegisterCondition();
        }
    }

    public void TriggerImmediately(BattleObject source)
    {
        if (!IsAvailable())
        {
            return;
        }

        // Bypasses ModProgress. ToPlaceAfterTriggered runs even when TriggerRitual is refused by
        // the pre-trigger event or by an earlier trigger.
        UnregisterCondition();
        BattleEventDesc_Destroy desc = new BattleEventDesc_Destroy(source);
        GetHandler().TriggerEvent(BattleEventType.BE_Ritual_CompleteProgress, this, desc);
        TriggerRitual();
        ToPlaceAfterTriggered();
    }
    public Response TriggerRitual()
    {
        // A second call while triggered returns R_UNAVAILABLE without raising any event.
        if (m_isTriggered)
        {
            return Response.R_UNAVAILABLE;
        }

        Response rsp = Response.R_OK;
        rsp |= GetHandler().TriggerEvent(BattleEventType.BE_Ritual_PreTrigger, this);
        if (Macro.IsResponseOK(rsp))
        {
            GetHandler().TriggerEvent(BattleEventType.BE_Ritual_BeforeTrigger, this);
            // The flag is set before TriggerImpl, so a nested trigger during it is refused.
            m_isTriggered = true;

            TriggerImpl();

            GetHandler().TriggerEvent(BattleEventType.BE_Ritual_OnTrigger, this);
        }
        // Raised whether or not the pre-trigger check allowed the trigger.
        GetHandler().TriggerEvent(BattleEventType.BE_Ritual_PostTrigger, this);
        return rsp;
    }

#region 事件监听管理
    protected override void OnActivated()
    {
        base.OnActivated();
        RegisterCondition();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        UnregisterCondition();
    }

    protected abstract void RegisterCondition();
    protected abstract void UnregisterCondition();
#endregion
}
