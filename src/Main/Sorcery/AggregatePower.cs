/// <summary>
/// Sorcery that turns the caster's leftover action into attack: paying the extra cost drains all
/// action into m_additionalAttack, GetAttack adds that amount, and CastImpl clears it after the
/// base cast. The AI hooks price the spell at the caster's full action.
/// </summary>
public class AggregatePower : Sorcery
{
	private float m_additionalAttack;

	public AggregatePower()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		// The action cost is raised to the caster's whole action, e.g. action 5 and cost 2 give 3
		// more, so 5.
		float cost = caster.m_action - actionCost;
		actionCost += cost;
		return 0;
	}

	public override void OnGainValueCalculate(ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
	{
		Caster caster = GetCaster();
		float gain = caster.m_action - caster.CalcActionCost();
		gainAttack += gain;
	}

	protected override Response AdditionalCostForCasting(bool check)
	{
		if (!check)
		{
			Caster caster = GetCaster();

			m_additionalAttack = caster.m_action;
			caster.LoseActionBy(this, m_additionalAttack);
		}
		return Response.R_OK;
	}

	public override float GetAttack()
	{
		return base.GetAttack() + m_additionalAttack;
	}

	protected override void CastImpl()
	{
		base.CastImpl();
		m_additionalAttack = 0;
	}
}
