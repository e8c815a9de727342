/*
 * An enchantment that adds 30 to its caster's team through an MT_Card_CalcValue modifier while in
 * effect. Its AI value sums that bonus over every living teammate. EffectOnImpl reuses an existing
 * modifier or makes one, EffectOffImpl detaches and clears it, and OnChangeCaster points it at the
 * new caster's team.
 */
using UnityEngine;
using System;

public class MagicSpring : Enchantment
{
	// 对整个队伍的修正
	Modifier_Add m_modifier;

	public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter AI = AI_Parameter.GetInstance();
		AICasterWatcher watcher;
		Caster caster = GetCaster();
		
		float selfLifeCycle = AI.GetLifeCycle(this, (int)CardAbility.CA_Duration);
		
		float teamCycleGain = 0.0f;
		foreach(Caster teamMate in caster.m_team.m_casters)
		{
			if(!teamMate.m_dead)
			{
				watcher = teamMate.m_aiWatcher;
				// For each living teammate the value is 30 × cycles per round × the shorter of
				// that teammate's remaining rounds and this card's lifetime. For example, 30 × 2 ×
				// min(4, 3) = 180.
				teamCycleGain += 30.0f * watcher.m_cycleTimesPR * 
					Math.Min(watcher.m_assumeEndSelfRound, selfLifeCycle );	// 能够起效的时间里                     
			}
		}

		gainValue += teamCycleGain;
		return 0;
	}

	protected override void EffectOnImpl ()
	{
		if (m_modifier == null) {
			m_modifier = new Modifier_Add (ModifierType.MT_Card_CalcValue, this, 30.0f);
		}

		m_modifier.SetTarget (GetCaster ().m_team);
	}

	protected override void EffectOffImpl ()
	{
		if (m_modifier != null) {
			m_modifier.DetachFromTarget (GetCaster ().m_team);
			m_modifier = null;
		}
	}

	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster ();

		if (m_modifier != null) {
			m_modifier.Dispose ();
			m_modifier.SetTarget(GetCaster().m_team);
		}
	}
}
