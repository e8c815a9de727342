/*
 * A Sorcery that runs the base cast and then gives one turn of CS_FREEZE to its effect target, but
 * only if that target is a Caster. For the AI, OnCastCalculate adds to gainValue the parameter
 * table's value for a one-turn freeze on GetTarget(), and always returns 0.
 */
using System.Collections.Generic;

// 凜冬降臨: 攻擊目標，並凍結目標1回合。(黏性陷阱 StickyTrap 將它算作凍結咒語)
public class WinterFall : Sorcery
{
    public WinterFall()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        List<BattleObject> targets = new List<BattleObject>();
        targets.Add(GetTarget());
        gainValue += AI_Parameter.GetInstance().GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), 1.0f, targets);
        return 0;
    }

    protected override void CastImpl()
    {
        base.CastImpl();
        Caster target = GetTarget(TargetType.TT_Effect, null) as Caster;
        if (target != null)
            target.AddStatus(this, CasterStatus.CS_FREEZE, 1);
    }
}
