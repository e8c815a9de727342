/*
 * Creature that summons two permanents of card 10002 for its caster when it dies. Its AI estimate
 * doubles the demon-power value and adds a score for the summoned card's attack times life.
 */
using UnityEngine;

//灰尘
public class Dusty : Creature
{
	public Dusty()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//使用场景:十卡入魂
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		int lifeCycle = ai.GetLifeCycle(this);
		// Integer average of 5 and 5 × lifeCycle: lifeCycle 3 gives 10, and lifeCycle 2 gives 15 /
		// 2 = 7.
		int powerOfDemon = (5 + 5 * lifeCycle) / 2;
		float value = ai.GetPowerOfDemonValue(powerOfDemon, watcher.m_total_averageAttack, watcher.m_castTimesPR * watcher.m_assumeEndTargetRound);
		value *= 2;
		if (value > 0)
			gainValue += value;
		else
			otherCost += -value;

		//基础生成物加分.
		PropertyField p = DB_Card.GetPropertyFieldByID(10002);
		// Attack is weighted by life in units of 50; for example, 2 attack and 100 life give 4.
		float casterTargetValue = p.m_attack * (p.m_life / 50.0f);
		casterTargetValue = ai.ManaLifeTransfer(ai.GetLifeInfluence(casterTargetValue, true), watcher.m_manaLifeTransferRate);
		gainValue += casterTargetValue;
		return 0;
	}

	protected override void DeadImpl()
	{
		base.DeadImpl();
		BattleHandler handler = GetHandler();
		Caster caster = GetCaster();
		for (int i = 0; i < 2; ++i)
		{
			handler.SummonPermanent(caster, 10002, this);
		}
	}
}
