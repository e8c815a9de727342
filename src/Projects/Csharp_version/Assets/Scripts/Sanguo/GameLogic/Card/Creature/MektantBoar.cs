/*
 * Creature whose attack hits its main attack target plus up to two cards on that target's ground,
 * then costs it life.
 */
using UnityEngine;
using System.Collections.Generic;

public class MektantBoar : Creature
{
    public MektantBoar()
	{
	}

    public override void OnGainValueCalculate(ref float gainAttack,
		ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
	{
		Caster caster = GetTarget();
		int count = caster.m_ground.m_cards.Count;
		// The multiplier is capped at 2. Five ground cards give gainAttack times 2, one gives
		// times 1, and an empty ground gives 0.
		if (count > 2)
		{
			count = 2;
		}
		gainAttack *= count;
	}

    public override List<BattleObject> GetAttackTarget()
    {
        Caster caster = GetTarget();
        List<BattleObject> list = new List<BattleObject>();
        list.Add(GetTarget(TargetType.TT_Attack, null, null));

        int count = 0;
        foreach (Card card in caster.m_ground.m_cards)
        {
			if (count < 2)
			{
				count++;
            	list.Add(card);
			}
			else
			{
				break;
			}
        }
        return list;
    }

    protected override void AttackImpl(List<BattleObject> targets)
    {
		ModTargetsLife(targets, -CalcAttackThenConsume(), NumericType.NT_Damage);
        // The life cost is paid after the damage, once per attack whatever the number of targets.
        LoseLifeBy(this, m_lifeCost);
    }
}
