/*
 * Sorcery that freezes the effect target for 2 turns when it resolves to a Caster, then runs the
 * base attack; the AI gain is two rounds of freeze on the target.
 */
using System.Collections.Generic;

public class Freeze : Sorcery
{
    public Freeze()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        List<BattleObject> thisTest = new List<BattleObject>();
        thisTest.Add(GetTarget());
        float gain = AI_Parameter.GetInstance().GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), (float)2, thisTest);
        gainValue += gain;
        return 0;
    }

    protected override void CastImpl()
    {
        Caster target = GetTarget(TargetType.TT_Effect, null) as Caster;
        if(target != null)
            target.AddStatus(this, CasterStatus.CS_FREEZE, 2);
        base.CastImpl();
    }
}
