/*
 * On cast this sorcery deals 200 damage to at most one non-resilient enchantment, one ritual and
 * one creature on the target's ground. For each hit card that is no longer activated afterwards,
 * it raises its own attack by 100. GetAttack adds that bonus and AttackImpl clears it after the
 * base attack. The AI adds 100 for each of the three types present, then converts the sum through
 * GetLifeInfluence and ManaLifeTransfer.
 */
using System.Collections.Generic;

public class Meteorites : Sorcery
{
	private float m_EnhanceAttack;

	public Meteorites()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		Caster target = GetTarget();

		// One bit per type, so repeated types count once, e.g. two creatures and a ritual set bits
		// 0 and 2 and give 200.
		int flag = 0;
		float gain = 0;

		foreach (Card card in target.m_ground.m_cards)
		{
			if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
			{
				switch (card.GetProperty().m_type)
				{
					case CardType.CT_Creature:
						flag |= 1 << 0;
						break;
					case CardType.CT_Enchantment:
						flag |= 1 << 1;
						break;
					case CardType.CT_Ritual:
						flag |= 1 << 2;
						break;
				}
			}
		}
		for (; flag > 0; flag >>= 1)
		{
			if ((flag & 1) != 0)
			{
				gain += 100;
			}
		}
		gain = ai.GetLifeInfluence(gain, true);
		gain = ai.ManaLifeTransfer(gain, GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
		gainValue += gain;
		return 0;
	}

	protected override void CastImpl()
	{
		m_EnhanceAttack = 0;
		// The slots hold enchantment, ritual and creature, and each slot keeps the first matching
		// card.
		Card[] cards = new Card[3];

		foreach (Card card in GetTarget().m_ground.m_cards)
		{
			if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
			{
				if (card.GetProperty().m_type == CardType.CT_Enchantment && cards[0] == null)
				{
					cards[0] = card;
				}
				else if (card.GetProperty().m_type == CardType.CT_Ritual && cards[1] == null)
				{
					cards[1] = card;
				}
				else if (card.GetProperty().m_type == CardType.CT_Creature && cards[2] == null)
				{
					cards[2] = card;
				}
			}
		}
		foreach (Card card in cards)
		{
			if (card != null)
			{
				DealDamageTo(card, 200);
				if (!card.GetActivated())
				{
					m_EnhanceAttack += 100;
				}
			}
		}
		base.CastImpl();
	}
	public override float GetAttack()
	{
		return base.GetAttack() + m_EnhanceAttack;
	}
	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);
		m_EnhanceAttack = 0;
	}
}
