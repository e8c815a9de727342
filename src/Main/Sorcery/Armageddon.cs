/*
 * Board wipe sorcery. CastImpl seals and then destroys every card on the grounds of living
 * casters, and damages each of those casters by 10 for every card actually destroyed.
 * OnCastCalculate estimates this for the AI. Board value on other teams becomes gain and board
 * value on the caster's team becomes other cost. It returns the life-danger priority when more
 * allies than foes would fall, or when the caster would fall while fewer than two allies would
 * remain.
 */
using System.Collections.Generic;

public class Armageddon : Sorcery
{
	public Armageddon()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		BattleHandler handler = GetHandler();
		AICasterWatcher watcher = caster.m_aiWatcher;
		AI_Parameter ai = AI_Parameter.GetInstance();
		float deadlyCardAmount = 0;
		float spend = 0;
		float allyGain = 0;
		float allySpend = 0;

		float allyDeadCount = 0;

		float foeDeadCount = 0;

		List<Caster> casters = new List<Caster>();
		handler.m_battle.GetDescendantOfType(ref casters);
		foreach (Caster each in casters)
		{
			// Dead casters add nothing, and spend is reset after each caster so each board is
			// counted once.
			if (!each.m_dead)
			{
				foreach (Card ground in each.m_ground.m_cards)
				{
					spend += ai.GetBasicCastSpend(ground.GetProperty());
				}
				deadlyCardAmount += each.m_ground.m_cards.Count;
			}

			if (each.m_team != caster.m_team)
			{
				allyGain += spend;
			}
			else
			{
				allySpend += spend;
			}

			spend = 0;
		}

		// The estimated damage assumes every counted card is destroyed, e.g. 4 cards on board give
		// 40 damage to each caster.
		deadlyCardAmount *= 10;
		foreach (Caster each in casters)
		{
			// A living caster whose life is at or below that estimate is counted as dying for its
			// side.
			if (!each.m_dead && each.m_life <= deadlyCardAmount)
			{
				if (each.m_team != caster.m_team)
				{
					foeDeadCount++;
				}
				else
				{
					allyDeadCount++;
				}
			}
		}

		gainValue += allyGain;
		otherCost += allySpend;

		bool allowed = true;
		if (allyDeadCount - foeDeadCount > 0)
		{
			allowed = false;
		}
		
		// m_currentAllyAmount minus the expected ally deaths must stay at two or more when the
		// caster itself would drop below zero.
		if (caster.m_life - deadlyCardAmount < 0 && watcher.m_currentAllyAmount - allyDeadCount < 2)
		{
			allowed = false;
		}
		return allowed ? 0 : ai.SPELL_LIFEDANGER_PRIORITY;
	}

	protected override void CastImpl()
	{
		List<Card> cards = new List<Card>();
		List<Caster> casters = new List<Caster>();
		
		foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
		{
			if (!caster.m_dead)
			{
				casters.Add(caster);
				cards.AddRange(caster.m_ground.m_cards);
			}
		}
		
		SealEffect seal = new SealEffect(this);
		foreach (Card card in cards)
		{
			seal.SetTarget(card);
		}

		// Cards are gathered again after sealing, so destruction works on the grounds as they
		// stand at that point.
		cards.Clear();
		foreach (Caster caster in casters)
		{
			cards.AddRange(caster.m_ground.m_cards);
		}
		int amountCount = 0;
		foreach (Card card in cards)
		{
			// Only destroys that return an OK response count towards the damage.
			if (Macro.IsResponseOK(card.DestroyDirectly(this)))
			{
				amountCount++;
			}
		}

		List<BattleObject> battleObjects = new List<BattleObject>();
		foreach(Caster each in casters)
		{
			battleObjects.Add(each);
		}
		float count = 0;
		// Damage uses the casters captured before destruction, e.g. 3 cards destroyed deal 30 to
		// each of them.
		ModTargetsLife(battleObjects, (-10) * amountCount, NumericType.NT_Damage, ref count);

		base.CastImpl();
	}
}
