/*
 * Area sorcery whose attack targets every living caster that the traversal yields, plus every card
 * on their grounds. AttackImpl calculates and consumes the attack once, then applies it as damage
 * to all targets. OnCastCalculate counts living casters and ground cards per team. Damage to other
 * teams counts as gain and damage to the caster's own team as other cost. It returns the
 * life-danger priority when watcher.CheckAllowLoseLife rejects the attack amount.
 */
using System.Collections.Generic;

public class Firestorm : Sorcery
{
	public Firestorm()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		BattleHandler handler = GetHandler();
		AICasterWatcher watcher = caster.m_aiWatcher;

		float cardAmount = 0;
		float casterAmount = 0;
		float foeCardAmount = 0;
		float foeCasterAmount = 0;
		float holeCardAmount = 0;
		float holeCasterAmount = 0;

		// Per-team counters are reset after each team, so each team's totals go to exactly one
		// side.
		foreach (Team team in handler.m_battle.m_teams)
		{
			foreach (Caster each in team.m_casters)
			{
				if (!each.m_dead)
				{
					casterAmount++;
					cardAmount += each.m_ground.m_cards.Count;
				}
			}

			if (team != caster.m_team)
			{
				foeCardAmount += cardAmount;
				foeCasterAmount += casterAmount;
			}
			else
			{
				holeCardAmount += cardAmount;
				holeCasterAmount += casterAmount;
			}

			cardAmount = 0;
			casterAmount = 0;
		}


		AI_Parameter ai = AI_Parameter.GetInstance();
		float attack = CalcAttack();

		// Cards and casters are priced apart, with the card flag false and the caster flag true,
		// e.g. 4 foe cards at attack 50 give 200.
		foeCardAmount = ai.GetLifeInfluence(foeCardAmount * attack, false);
		foeCasterAmount = ai.GetLifeInfluence(foeCasterAmount * attack, true);
		holeCardAmount = ai.GetLifeInfluence(holeCardAmount * attack, false);
		holeCasterAmount = ai.GetLifeInfluence(holeCasterAmount * attack, true);

		float gain = ai.ManaLifeTransfer(foeCardAmount + foeCasterAmount, watcher.m_manaLifeTransferRate, true);
		float otherGain = ai.ManaLifeTransfer(holeCardAmount + holeCasterAmount, watcher.m_manaLifeTransferRate, true);
		gainValue += gain;
		otherCost += otherGain;
		int priority = watcher.CheckAllowLoseLife(attack, attack, true)? 0 : ai.SPELL_LIFEDANGER_PRIORITY;
		return priority;
	}

	public override List<BattleObject> GetAttackTarget()
	{
		List<BattleObject> battleObjects = new List<BattleObject>();

		foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
		{
			if (!caster.m_dead)
			{
				battleObjects.Add(caster);


				foreach (Card card in caster.m_ground.m_cards)
				{
					battleObjects.Add(card);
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
