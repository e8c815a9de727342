/*
 * Creature that adds 5 demon-power stacks to its caster after each of its attacks, creating the
 * effect on first use. The AI values the average stack gain over the card's life cycle.
 */
using UnityEngine;
using System.Collections.Generic;

//微小灰尘
public class LesserDusty : Creature
{
	public LesserDusty()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//使用场景:攻击前的添头.
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		int lifeCycle = ai.GetLifeCycle(this);
		// Same integer average as in the stack formula; for example, lifeCycle 1 gives (5 + 5) / 2
		// = 5.
		int powerOfDemon = (5 + 5 * lifeCycle) / 2;
		float value = ai.GetPowerOfDemonValue(powerOfDemon, watcher.m_total_averageAttack, watcher.m_castTimesPR * watcher.m_assumeEndTargetRound);
		if (value > 0)
			gainValue += value;
		else
			otherCost += -value;
		return 0;
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);
		Caster caster = GetCaster();
		PowerOfDemonEffect effect = caster.GetAttachment<PowerOfDemonEffect>();
		if (effect == null)
		{
			effect = new PowerOfDemonEffect(this);
			caster.AttachObject(effect);
		}
		effect.AddStack(5);
	}
}
