/*
 * Sorcery whose attack targets each living caster on other teams, plus the enchantment and ritual
 * cards on their grounds. AttackImpl consumes the attack once and deals that amount as damage to
 * every target. OnCastCalculate counts the same kinds of targets across teams, prices card hits
 * and caster hits separately through GetLifeInfluence, and adds the converted sum to gain.
 */
using System.Collections.Generic;

public class RainOfFire : Sorcery
{
	public RainOfFire()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		BattleHandler handler = GetHandler();

		float cardAmount = 0;
		float casterAmount = 0;

		foreach (Team team in handler.m_battle.m_teams)
		{
			if (team != caster.m_team)
			{
				foreach (Caster each in team.m_casters)
				{
					if (!each.m_dead)
					{
						casterAmount++;
						foreach (Card card in each.m_ground.m_cards)
						{
							if (card.GetProperty().m_type == CardType.CT_Enchantment || card.GetProperty().m_type == CardType.CT_Ritual)
							{
								cardAmount++;
							}
						}
					}
				}
			}
		}

		AI_Parameter ai = AI_Parameter.GetInstance();
		float attack = CalcAttack();


		// E.g. 3 such cards and 2 casters at attack 40 give 120 priced as cards and 80 priced as
		// casters.
		cardAmount = ai.GetLifeInfluence(cardAmount * attack, false);
		casterAmount = ai.GetLifeInfluence(casterAmount * attack, true);

		float gain = ai.ManaLifeTransfer(cardAmount+casterAmount, caster.m_aiWatcher.m_manaLifeTransferRate, true);
		gainValue += gain;
		return 0;
	}

	public override List<BattleObject> GetAttackTarget()
	{
		BattleHandler handler = GetHandler();
		// The caster's team is captured once, because the loop variable below shadows the name
		// caster.
		Team team = GetCaster().m_team;

		List<BattleObject> battleObjects = new List<BattleObject>();

		foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
		{
			if (caster.m_team != team)
			{
				if (!caster.m_dead)
				{
					battleObjects.Add(caster);


					foreach (Card card in caster.m_ground.m_cards)
					{
						if (card.GetProperty().m_type == CardType.CT_Enchantment || card.GetProperty().m_type == CardType.CT_Ritual)
						{
							battleObjects.Add(card);
						}
					}
				}
			}
		}
		return battleObjects;
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		ModTargetsLife(targets, -CalcAttackThenConsume(), NumericType.NT_Damage);
	}
}
