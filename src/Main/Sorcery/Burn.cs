/// <summary>
/// Sorcery that makes the caster lose 60 life on cast; the AI prices that loss as other cost and
/// returns the life-danger priority unless the watcher allows the loss.
/// </summary>
public class Burn : Sorcery
{
	public Burn()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;

		otherCost += ai.ManaLifeTransfer(ai.GetLifeInfluence(60, true), watcher.m_manaLifeTransferRate, true);
		int priority = watcher.CheckAllowLoseLife(60, 0, false)? 0 : ai.SPELL_LIFEDANGER_PRIORITY;
		return priority;
	}
	protected override void CastImpl()
	{
		GetCaster().LoseLifeBy(this, 60);
		base.CastImpl();
	}
}
