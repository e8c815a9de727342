/*
 * Creature with Block and Regenerate whose attack targets every living caster the traversal yields
 * and all cards on their grounds except itself. The AI estimate treats its current attack as
 * damage to each target: gain for opponents and cost for its own team. While active, a hand
 * modifier adds that attack value as a cost to non-sorcery cards.
 */
using UnityEngine;
using System.Collections.Generic;

//毁灭者萨布里
public class ZabuliTheDestruction : Creature
{
	Modifier_Add m_modGainValue;
	public ZabuliTheDestruction()
	{
		_SetAbility(CardAbility.CA_Block | CardAbility.CA_Regenerate);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//使用场景:快赢前的休闲.
		Caster caster = GetCaster();
		BattleHandler handler = GetHandler();
		AICasterWatcher watcher = caster.m_aiWatcher;
		//计算剩余生命值此回合当前攻击力,每个生命值的魔力y=P(x1,x2..xn);

		float targetGroundThingValue = 0.0f;
		float teamCasterValue = 0.0f;
		float targetCasterGroundThingValue = 0.0f;
		float targetCasterValue = 0.0f;
		float casterGroundThingValue = 0.0f;
		float casterValue = 0.0f;
		float casterCurValue = 0.0f;
		float otherCurValue = 0.0f;
		// For each team, living casters and their ground cards are counted, then both are routed
		// to the opponent or own-team totals. The per-team counters are reset before the next
		// team.
		foreach (Team t in handler.m_battle.m_teams)
		{
			foreach (Caster c in t.m_casters)
			{
				if (c.m_dead == false)
				{
					teamCasterValue += 1;
					targetGroundThingValue += c.m_ground.m_cards.Count;
				}
			}
			if (t != caster.m_team)
			{
				targetCasterGroundThingValue += targetGroundThingValue;
				targetCasterValue += teamCasterValue;
			}
			else
			{
				casterGroundThingValue += targetGroundThingValue;
				casterValue += teamCasterValue;
			}
			targetGroundThingValue = 0;
			teamCasterValue = 0;
		}
		AI_Parameter ai = AI_Parameter.GetInstance();
		// The current attack stands in for the damage per target; for example, attack 30 with 2
		// opposing ground cards feeds 60 into GetLifeInfluence.
		float value = CalcAttack();
		targetCasterGroundThingValue = ai.GetLifeInfluence(targetCasterGroundThingValue * value, false);
		targetCasterValue = ai.GetLifeInfluence(targetCasterValue * value, true);
		otherCurValue = ai.ManaLifeTransfer(targetCasterGroundThingValue + targetCasterValue, watcher.m_manaLifeTransferRate);

		casterGroundThingValue = ai.GetLifeInfluence(casterGroundThingValue * value, false);
		casterValue = ai.GetLifeInfluence(casterValue * value, true);
		casterCurValue = ai.ManaLifeTransfer(casterGroundThingValue + casterValue, watcher.m_manaLifeTransferRate);
		gainValue += otherCurValue;
		otherCost += casterCurValue;
		return 0;
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		Caster caster = GetCaster();
		AI_Parameter ai = AI_Parameter.GetInstance();
		// The amount is taken from the attack at activation and refreshed on caster change, not
		// when the attack changes later.
		float casterTargetValue = ai.GetLifeInfluence(CalcAttack(), false);
		casterTargetValue = ai.ManaLifeTransfer(casterTargetValue, caster.m_aiWatcher.m_manaLifeTransferRate);
		m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastCostValue, this, casterTargetValue);
		m_modGainValue.m_checkDelegate = new ModifierCheck(CheckGroundThings);
		m_modGainValue.SetTarget(caster.m_hand);
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		m_modGainValue.DetachFromTarget(GetCaster().m_hand);
		m_modGainValue.m_checkDelegate = null;
		m_modGainValue = null;
	}

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();
		Caster caster = GetCaster();
		AI_Parameter ai = AI_Parameter.GetInstance();
		// The modifier is reused: it is disposed, given a recomputed amount, then re-targeted at
		// the new caster's hand.
		m_modGainValue.Dispose();
		float casterTargetValue = ai.GetLifeInfluence(CalcAttack(), false);
		casterTargetValue = ai.ManaLifeTransfer(casterTargetValue, caster.m_aiWatcher.m_manaLifeTransferRate);
		m_modGainValue.AddNumber = casterTargetValue;
		m_modGainValue.SetTarget(caster.m_hand);
	}

	bool CheckGroundThings(BattleObject bo, ModifierType type)
	{
		Card c = bo as Card;
		return (c.GetProperty().m_type != CardType.CT_Sorcery) ? true : false;
	}

	public override List<BattleObject> GetAttackTarget()
	{
		// Each living caster is added first, followed by its ground cards. This card is skipped so
		// it never targets itself.
		List<BattleObject> victims = new List<BattleObject>();
		foreach (Caster c in Macro.TraverseCaster(GetHandler(), GetCaster()))
		{
			if (c.m_dead == false)
			{
				victims.Add(c);
				foreach (Card i in c.m_ground.m_cards)
				{
					if (i != this)
						victims.Add(i);
				}
			}
		}
		return victims;
	}
}
