/*
 * Creature that, when it dies while still available, deals 100 damage to each living caster the
 * traversal yields and to every card on their grounds. While active, it puts a cost-value modifier
 * on its whole team for non-sorcery cards. The cast estimate counts living casters and their
 * ground cards per team: opponents as gain, its own team as cost.
 */
using UnityEngine;
using System.Collections.Generic;

//焚岩甲兽
public class MagmaMyrmidon : Creature
{
	Modifier_Add m_modGainValue;

	public MagmaMyrmidon()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//使用场景:先手快赢时.
		Caster caster = GetCaster();
		BattleHandler handler = GetHandler();
		AICasterWatcher watcher = caster.m_aiWatcher;
		//先死亡交易者,再高价值交易.
		float targetGroundThingValue = 0.0f;
		float teamCasterValue = 0.0f;
		float targetCasterGroundThingValue = 0.0f;
		float targetCasterValue = 0.0f;
		float casterGroundThingValue = 0.0f;
		float casterValue = 0.0f;
		float casterCurValue = 0.0f;
		float otherCurValue = 0.0f;
		// For each team, living casters and their ground cards are tallied, then added to the
		// opponent or own-team totals. The per-team counters are reset before the next team.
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
			teamCasterValue = 0;
			targetGroundThingValue = 0;
		}
		AI_Parameter ai = AI_Parameter.GetInstance();
		float value = 100;
		// Cards and casters each count as 100 damage; casters pass true to GetLifeInfluence and
		// ground cards pass false.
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

	protected override void DeadImpl()
	{
		base.DeadImpl();
		// No damage is dealt if the card is no longer available after the base death handling.
		if (!IsAvailable())
			return;
		List<BattleObject> victims = new List<BattleObject>();
		foreach (Caster c in Macro.TraverseCaster(GetHandler(), GetCaster()))
		{
			if (c.m_dead == false)
			{
				victims.Add(c);
				foreach (Card i in c.m_ground.m_cards)
					victims.Add(i);
			}
		}
		ModTargetsLife(victims, -100, NumericType.NT_Damage);
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		Caster caster = GetCaster();
		AI_Parameter ai = AI_Parameter.GetInstance();
		float casterTargetValue = ai.GetLifeInfluence(100, false);
		casterTargetValue = ai.ManaLifeTransfer(casterTargetValue, caster.m_aiWatcher.m_manaLifeTransferRate);
		// The cost amount, 100 damage converted at the current transfer rate, is computed once
		// here and kept unchanged on caster change.
		m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastCostValue, this, casterTargetValue);
		m_modGainValue.m_checkDelegate = new ModifierCheck(CheckType);
		m_modGainValue.SetTarget(caster.m_team);
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		m_modGainValue.DetachFromTarget(GetCaster().m_team);
		m_modGainValue.m_checkDelegate = null;
		m_modGainValue = null;
	}

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();
		m_modGainValue.Dispose();
		m_modGainValue.SetTarget(GetCaster().m_team);
	}

	/// <summary>
	/// Every non-sorcery card passes, so only sorceries escape the added cost.
	/// </summary>
	bool CheckType(BattleObject bo, ModifierType type)
	{
		Card c = bo as Card;
		return (c.GetProperty().m_type != CardType.CT_Sorcery) ? true : false;
	}
}
