/*
 * Blocking creature that heals its caster by 20 after each of its attacks. Its AI estimate values
 * 20 healing per life cycle.
 */
using UnityEngine;
using System.Collections.Generic;

//土小鬼 
public class EarthImp : Creature
{
	public EarthImp()
	{
		_SetAbility(CardAbility.CA_Block);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//土小鬼 使用场景: 大概和睡魔最像. 
		/*AI:
		 *		1.随机施放
		 *		主要是考虑资源收益.顺便考虑节约.
		 */
		AI_Parameter ai = AI_Parameter.GetInstance();
		float lifeCycle = AI_Parameter.GetInstance().GetLifeCycle(this);
		// For example, a life cycle of 3 is valued as 60 life before the conversion to mana.
		float value = ai.GetLifeInfluence(lifeCycle * 20, true);
		value = ai.ManaLifeTransfer(value, GetCaster().m_aiWatcher.m_manaLifeTransferRate);
		gainValue += value;
		return 0;
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);
		HealLifeTo(GetCaster(), 20);
	}
}
