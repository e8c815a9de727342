/*
 * Creature whose attack summons Caltrops for the caster owning each target. Its AI estimate
 * replaces the gain value with mana plus action cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class Reindeer : Creature
{
    public Reindeer()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		gainValue = manaCost + actionCost;
		return 0;
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);

		BattleHandler handler = GetHandler();
		Caster caster = null;
		foreach (BattleObject target in targets)
		{
			caster = (target is Caster) ? (Caster)target : ((Card)target).GetCaster();
			if (caster != null)
			{
				// This runs per target, so two targets under one caster summon twice.
				handler.SummonPermanent(caster, (int)CardIDs.CI_Caltrops, this);
			}
		}
	}
}
