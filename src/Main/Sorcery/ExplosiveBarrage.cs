/// <summary>
/// Sorcery with an extra cost of 100 life. In check mode it refuses casting below 100 life with
/// R_InsufficientLife; otherwise it spends the life and returns that response. The AI prices the
/// loss as other cost and flags life danger.
/// </summary>
public class ExplosiveBarrage : Sorcery
{
	public ExplosiveBarrage()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;

		float amount = ai.ManaLifeTransfer(ai.GetLifeInfluence(100, true), watcher.m_manaLifeTransferRate, true);
		otherCost += amount;
		int priority = watcher.CheckAllowLoseLife(100, 0, false)? 0 : ai.SPELL_LIFEDANGER_PRIORITY;
		return priority;
	}

	protected override Response AdditionalCostForCasting(bool check)
	{
		Caster caster = GetCaster();
		if (check)
		{
			return caster.m_life < 100 ? Response.R_InsufficientLife : Response.R_OK;
		}
		return GetCaster().SpendLifeBy(this, 100);
	}
}
