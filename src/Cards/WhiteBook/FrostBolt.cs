/*
 * Sorcery that attacks and then removes freeze from its target. Its attack is 100 higher while the
 * target is frozen, and a status-change listener held from OnBorn to OnTerminate invalidates UI
 * status so the shown attack stays current. The AI counts losing the remaining freeze turns as
 * cost.
 */
using System.Collections.Generic;
public class FrostBolt : Sorcery
{
    public FrostBolt()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        Caster target = GetTarget();
        float round = target.GetCasterStatusRemainTurns(CasterStatus.CS_FREEZE);
        List<BattleObject> temp = new List<BattleObject>() { target };
        float positionGain = aiParam.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), round, temp, -1);
        otherCost += positionGain;
        return 0;
    }
    protected override void CastImpl()
    {
        // The base attack runs before freeze is removed, so anything reading GetAttack during the
        // attack still sees the 100 bonus.
        base.CastImpl();
        Caster target = GetTarget();
        if (target.CheckHasStatus(CasterStatus.CS_FREEZE))
            target.UnmodStatus(null, CasterStatus.CS_FREEZE);
    }

    protected override void OnBorn()
    {
        base.OnBorn();
        EventHandler eventHandler = new EventHandler(CheckFreeze);
        GetHandler().RegisterEvent(BattleEventType.BE_Caster_AfterStatusChange, this, eventHandler);
    }

    protected override void OnTerminate()
    {
        base.OnTerminate();
        GetHandler().UnregisterEvent(BattleEventType.BE_Caster_AfterStatusChange, this);
    }

    private Response CheckFreeze(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        InvalidateUIStatus();
        return Response.R_OK;
    }

    public override float GetAttack()
    {
        float attack = base.GetAttack();
        if (GetTarget().CheckHasStatus(CasterStatus.CS_FREEZE))
            attack += 100;
        return attack;
    }
}
