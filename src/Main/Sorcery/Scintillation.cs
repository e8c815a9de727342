/*
 * Sorcery with an extra 60-life cost and doubled damage. AdditionalCostForCasting refuses casting
 * below 60 life in check mode and otherwise spends 60 life. AttackImpl consumes the attack once
 * and deals twice that amount to every target. The AI prices the 60 life as other cost.
 */
using System.Collections.Generic;

public class Scintillation : Sorcery
{
	public Scintillation()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;

		float amount = ai.ManaLifeTransfer(ai.GetLifeInfluence(60, true), watcher.m_manaLifeTransferRate, true);
		otherCost += amount;
		int priority = watcher.CheckAllowLoseLife(60, 0, false) ? 0 : ai.SPELL_LIFEDANGER_PRIORITY;
		return priority;
	}
	protected override Response AdditionalCostForCasting(bool check)
	{
		Caster caster = GetCaster();
		if (check)
		{
			return caster.m_life < 60 ? Response.R_InsufficientLife : Response.R_OK;
		}
		return caster.SpendLifeBy(this, 60);
	}
	protected override void AttackImpl(List<BattleObject> targets)
	{
		float attack = CalcAttackThenConsume() * 2;
		foreach (BattleObject each in targets)
		{
			AttackDamageTo(each, attack);
		}
	}
}
