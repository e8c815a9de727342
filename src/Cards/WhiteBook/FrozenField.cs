/// <summary>
/// Trap that watches pre-cycle events. When its target cycles a counterable card whose value is
/// above 100, it triggers, makes the target lose life equal to that value and marks the cycle as
/// failed. The AI gain is basic cycle spend plus 50, plus the converted worth of default cycle
/// value plus 50 in damage.
/// </summary>
public class FrozenField : Trap
{
    public FrozenField()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        float damageGain = aiParam.DEFAULT_CYCLE_VALUE + 50f;
        float finalGain = aiParam.GetBasicCycleSpend() + 50f 
            + aiParam.ManaLifeTransfer(aiParam.GetLifeInfluence(damageGain), GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += finalGain;
        return 0;
    }

    protected override void RegisterCondition()
    {
        EventHandler eventHandler = new EventHandler(CheckCycle);
        GetHandler().RegisterEvent(BattleEventType.BE_PreCycle, this, eventHandler);
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreCycle, this);
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        Card usedCard = desc is BattleEventDesc_CardUsing ? ((BattleEventDesc_CardUsing)desc).m_usedCard : null;
        if (usedCard != null)
        {
            float damage = usedCard.CalcValue();
            GetTarget().LoseLifeBy(this, damage);
        }
    }

    private Response CheckCycle(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (invoker == GetTarget())
        {
            Card usedCard = eventDesc is BattleEventDesc_CardUsing ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            // The checks short-circuit, so TriggerTrap runs only once the card qualifies; a failed
            // trigger leaves the cycle untouched.
            if (usedCard != null && usedCard.CalcValue() > 100 && (usedCard.CalcAbility() & CardAbility.CA_Uncounterable) == 0 && Macro.IsResponseOK(TriggerTrap(invoker, eventDesc)))
            {
                // Recording this trap as a failing affecter and returning R_FAILED mark the cycle
                // as failed.
                eventDesc.AddAffecter(this, Response.R_FAILED);
                return Response.R_FAILED;
            }
        }
        return Response.R_OK;
    }
}
