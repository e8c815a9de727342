/*
 * Creature that, on activation, deals damage equal to its caster's demon-power stack count to
 * every other card on the grounds of living casters. Nothing happens without stacks. The AI
 * estimate weights ground card counts by the stack, with opponents' cards as gain and its own
 * team's as cost.
 */
using UnityEngine;
using System.Collections.Generic;

//地狱
public class Inferno : Creature
{
	public Inferno()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//使用场景:某方快赢的时候.2/4spd.msqr cd15 pow.

		Caster caster = GetCaster();
		AICasterWatcher watcher = caster.m_aiWatcher;
		PowerOfDemonEffect powerEffect = caster.GetAttachment<PowerOfDemonEffect>();
		if (powerEffect != null)
		{
			AI_Parameter ai = AI_Parameter.GetInstance();
			List<Caster> casters = new List<Caster>();
			GetHandler().m_battle.GetDescendantOfType<Caster>(ref casters);
			float targetValue = 0.0f;
			float casterValue = 0.0f;
			foreach (Caster c in casters)
			{
				if (c.m_team == caster.m_team)
					casterValue += c.m_ground.m_cards.Count;
				else
					targetValue += c.m_ground.m_cards.Count;
			}
			// Card counts times the stack approximate total damage; for example, 3 opposing cards
			// and 10 stacks give 30.
			targetValue *= powerEffect.m_stack;
			casterValue *= powerEffect.m_stack;
			targetValue = ai.ManaLifeTransfer(ai.GetLifeInfluence(targetValue, false), watcher.m_manaLifeTransferRate);
			casterValue = ai.ManaLifeTransfer(ai.GetLifeInfluence(casterValue, false), watcher.m_manaLifeTransferRate);
			gainValue += targetValue;
			otherCost += casterValue;
		}
		return 0;
	}
	protected override void OnActivated()
	{
	 base.OnActivated(); 
		Caster caster = GetCaster(); 
		PowerOfDemonEffect powerEffect = caster.GetAttachment<PowerOfDemonEffect>(); 
		if (powerEffect != null && powerEffect.m_stack > 0) 
		{
			List<Card> victims = new List<Card>();
			foreach (Caster c in Macro.TraverseCaster(GetHandler(), caster)) 
			{
				if (c.m_dead == false) 
				{
					victims.AddRange(c.m_ground.m_cards);
				}
			}
			// Victims are collected first and damaged in a second pass, so the ground lists are
			// not enumerated while damage may change them. This card itself is excluded.
			foreach (Card c in victims) 
			{
				if (c != this) 
				{
					DealDamageTo(c, powerEffect.m_stack);
				}
			}
		}
	}
}
