/// <summary>
/// Casting IgniteFire attaches IgniteFireEffect to the caster for three turns, and the effect adds
/// 50 to the attack calculation of Sorcery objects. OnCastCalculate estimates how many sorcery
/// attacks will benefit. It counts 20 for each attackable sorcery in hand, up to three times
/// watcher.m_castTimesPR, and fills any remaining count with the sorcery share of the caster's
/// cards.
/// </summary>
public class IgniteFireEffect : Effect
{
	private Modifier_Add m_modifier;

	public IgniteFireEffect(BattleObject source) : base(source)
	{
	}

	protected override void EffectOnImpl(BattleObject attachedTarget)
	{
		// The modifier is created once and reused, so every attached target shares it until a
		// detach clears it.
		if (m_modifier == null)
		{
			m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcAttack, this, 50);
			m_modifier.m_checkDelegate = CheckSorcery;
		}
		m_modifier.SetTarget(attachedTarget);
	}

	protected override void EffectOffImpl(BattleObject detachedTarget)
	{
		if (m_modifier != null)
		{
			m_modifier.DetachFromTarget(detachedTarget);
			m_modifier = null;
		}
	}

	private bool CheckSorcery(BattleObject bo, ModifierType type)
	{
		return bo is Sorcery;
	}
}
public class IgniteFire : Sorcery
{
	public IgniteFire()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		Caster caster = GetCaster();
		AICasterWatcher watcher = caster.m_aiWatcher;
		float gain = 0;
		// E.g. m_castTimesPR 1 gives 3 slots; two attackable sorceries in hand give 40 and leave 1
		// slot, which is valued at 20 scaled by the sorcery share.
		float pr = watcher.m_castTimesPR * 3;
		foreach (Card card in caster.m_hand.m_cards)
		{
			if(card.GetProperty().m_type == CardType.CT_Sorcery && card.GetProperty().m_attackable)
			{
				gain += 20;
				pr--;
				if (pr <= 0)
				{
					break;
				}
			}
		}
		if (pr > 0)
		{
			float amount = watcher.GetTypeAmount(CardType.CT_Sorcery) / watcher.m_totalCardAmount;
			float element = pr * amount * 20;
			gain += element;
		}
		gain = ai.ManaLifeTransfer(ai.GetLifeInfluence(gain, true), watcher.m_manaLifeTransferRate, true);
		gainValue += gain;
		return 0;
	}
	protected override void CastImpl()
	{
		IgniteFireEffect effect = new IgniteFireEffect(this);
		effect.SetTarget(GetCaster());
		effect.SetTurnLimit(3);
		base.CastImpl();
	}
}
