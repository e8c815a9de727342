/*
 * Cycling this card freezes for one turn the caster that TargetCaster returns for an effect
 * target, then runs the base cycle. The AI counts one round of freeze on its own caster as cost.
 */
using System.Collections.Generic;
public class EssenseOfWater : Sorcery
{
    public EssenseOfWater()
    {
    }

    public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        List<BattleObject> temp = new List<BattleObject>();
        temp.Add(GetCaster());
        float costing = aiParam.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), 1, temp);
        otherCost += costing;
        return 0;
    }

    protected override void CycleImpl()
    {
        Caster caster = GetCaster().TargetCaster(this, TargetType.TT_Effect) as Caster;
        if (caster != null)
            caster.AddStatus(this, CasterStatus.CS_FREEZE, 1);
        base.CycleImpl();
    }
}
