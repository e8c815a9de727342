/// <summary>
/// Sorcery whose cycle drains all the caster's remaining action before the base cycle; the AI cycle
/// hook prices that full amount.
/// </summary>
public class GiftOfSunset : Sorcery
{
	public GiftOfSunset()
	{
	}

	public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		actionCost = GetCaster().m_action;
		return 0;
	}

	protected override void CycleImpl()
	{
		Caster caster = GetCaster();
		caster.LoseActionBy(this, caster.m_action);
		base.CycleImpl();
	}
}
