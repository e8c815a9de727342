/// <summary>
/// Sorcery that deals 500 damage to the first dark, non-resilient card on the target's ground and
/// removes 80 ShadowErodingEffect stacks from each caster on its team. The AI values the card by
/// its basic cast spend, scaling it down when its life exceeds 500, and adds an eroding gain for
/// each ally.
/// </summary>
public class LightShrouding : Sorcery
{
	public LightShrouding()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		Card toRnd = PickupOneDark();
		float gain = 0;

		if(toRnd != null)
		{
			gain = ai.GetBasicCastSpend(toRnd.GetProperty());

			if(toRnd.GetCurrentLife() > 500)
			{
				gain *= 500 / toRnd.GetMaximumLife();
			}
		}

		Caster caster = GetCaster();
		foreach (Caster ally in caster.m_team.m_casters)
		{
			Effect erode = ally.GetAttachment<ShadowErodingEffect>();
			if (erode != null)
			{
				// The stack is capped at 80 to match the 80 stacks the cast removes.
				gain += ai.GetErodingGainValue(erode.m_stack < 80 ? erode.m_stack : 80, ally.m_aiWatcher.m_assumeEndSelfRound);
			}
		}

		gainValue += gain;
		return 0;
	}

	private Card PickupOneDark()
	{
		Caster target = GetTarget();

		// It returns the first match in ground order, so the estimate and the cast pick the same
		// card while the ground is unchanged.
		foreach (Card card in target.m_ground.m_cards)
		{
			if ((card.CalcElement() & CardElement.CE_Dark) != 0 && (card.CalcAbility() & CardAbility.CA_Resilience) == 0)
			{
				return card;
			}
		}
		return null;
	}

	protected override void CastImpl()
	{
		Card toRnd = PickupOneDark();

		if (toRnd != null)
		{
			DealDamageTo(toRnd, 500);
		}

		Caster caster = GetCaster();
		foreach (Caster ally in caster.m_team.m_casters)
		{
			Effect erode = ally.GetAttachment<ShadowErodingEffect>();
			if (erode != null)
			{
				erode.AddStack(-80);
			}
		}
		base.CastImpl();
	}
}
