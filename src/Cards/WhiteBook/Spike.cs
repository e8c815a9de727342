/// <summary>
/// Trap that triggers when its target finishes casting a card marked attackable; what the trigger
/// does comes from the Trap base, as no TriggerImpl is overridden here.
/// </summary>
public class Spike : Trap
{
    public Spike()
    {
    }

    protected override void RegisterCondition()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, new EventHandler(CheckSpell));
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);
    }

    private Response CheckSpell(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (invoker == GetTarget())
        {
            // Other event descriptions leave usedCard null and never trigger.
            BattleEventDesc_CardUsing usingDesc = eventDesc as BattleEventDesc_CardUsing;
            Card usedCard = usingDesc != null ? usingDesc.m_usedCard : null;
            if (usedCard != null && usedCard.GetProperty().m_attackable)
            {
                TriggerTrap(invoker, eventDesc);
            }
        }
        return Response.R_OK;
    }
}
