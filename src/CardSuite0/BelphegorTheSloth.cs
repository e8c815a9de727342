/*
 * Creature that adds 20 demon-power stacks to its caster on each cycle, creating the
 * PowerOfDemonEffect on first use. While it is active, it drains all remaining action and mana
 * from the invoking caster before each turn. For the AI, the cast estimate counts the other living
 * casters' current mana and action: opponents' as gain and teammates' as cost. The cycle estimate
 * values the 20 stacks per cycle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//怠惰魔神 贝尔法哥尔
public class BelphegorTheSloth : Creature
{
	public BelphegorTheSloth()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//这个没什么生命周期.考虑上获取魔力这一效果,随机施法时假设施法一次.之后再在施法过程算减益.
		Caster caster = GetCaster();
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = caster.m_aiWatcher;
		float costValue = 0.0f;
		float gainToOtherValue = 0.0f;
		List<Caster> casters = new List<Caster>();
		BattleHandler handler = GetHandler();
		handler.m_battle.GetDescendantOfType<Caster>(ref casters);
		// Living casters other than this card's own caster are split by team: opponents' current
		// mana plus action adds to gain, and teammates' adds to cost.
		foreach (Caster c in casters)
		{
			if (c.m_dead == false && c != caster)
			{
				if (c.m_team != caster.m_team)
					gainToOtherValue += c.m_mana + c.m_action;
				else
					costValue += c.m_mana + c.m_action;
			}
		}
		// The caster's own action is added to cost in units of the controller's action cost,
		// because the drain before each turn takes it away.
		costValue += caster.m_action / handler.m_battleController.GetActionCost();
		gainValue += gainToOtherValue;
		otherCost += costValue;
		return 0;
	}

	public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		// The 20 stacks are valued over the assumed end round times casts per round. A negative
		// result is moved into otherCost as a positive number, so both accumulators only grow.
		float value = ai.GetPowerOfDemonValue(20, watcher.m_total_averageAttack, watcher.m_assumeEndTargetRound * watcher.m_castTimesPR);
		if (value > 0)
			gainValue += value;
		else
			otherCost += -value;
		return 0;
	}

	protected override void CycleImpl()
	{
		base.CycleImpl();
		Caster caster = GetCaster();
		PowerOfDemonEffect effect = caster.GetAttachment<PowerOfDemonEffect>();
		if (effect == null)
		{
			effect = new PowerOfDemonEffect(this);
			caster.AttachObject(effect);
		}
		effect.AddStack(20);
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		GetHandler().RegisterEvent(BattleEventType.BE_PreBeginTurn, this, new EventHandler(BeforeTurn));
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		GetHandler().UnregisterEvent(BattleEventType.BE_PreBeginTurn, this);
	}

	/// <summary>
	/// Runs before each turn and takes whatever action and mana the invoking caster holds. The
	/// guards skip each loss call when that pool is zero or below.
	/// </summary>
	Response BeforeTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		Caster caster = invoker as Caster;
		if (caster.m_action > 0)
			caster.LoseActionBy(this, caster.m_action);
		if (caster.m_mana > 0)
			caster.LoseManaBy(this, caster.m_mana);
		return Response.R_OK;
	}
}
