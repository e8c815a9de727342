/*
 * Makes the target's actions cost 20 more for three turns. WeaknessEffect applies a single
 * additive action-cost modifier to each target it is set on, and CurseOfWeakness casts it on its
 * target. The AI values the cast as the extra cost the target will pay.
 */
using UnityEngine;
using System;

public class WeaknessEffect : Effect {
    /// <summary>
    /// One modifier is shared by all targets of the effect and is created lazily on first attach.
    /// </summary>
    private Modifier_Add m_modifier = null;

    public WeaknessEffect(BattleObject source) : base(source) { }
    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (m_modifier == null) {
            m_modifier = new Modifier_Add(ModifierType.MT_Caster_ActionCost, this, 20);
        }

        m_modifier.SetTarget(attachedTarget);
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        if (m_modifier != null) {
            m_modifier.DetachFromTarget(attachedTarget);
        }

        // When only one target is still recorded, the shared modifier is dropped so a later attach
        // builds a fresh one.
        if (m_targets.Count == 1) {
            m_modifier = null;
        }
    }
}
public class CurseOfWeakness : Sorcery {
    public CurseOfWeakness():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        // Rounds are capped at 3 to match the turn limit. For example, 2 target acts per round and
        // an assumed end at round 5 give 2 × 20 × 3 = 120.
        int round = Math.Min(watcher.m_assumeEndTargetRound, 3);
        float gain = watcher.GetTargetActTimesPerRound() * 20 * round;

        gainValue += gain;

        return 0;
    }

    protected override void CastImpl()
    {
        WeaknessEffect effect = new WeaknessEffect(this);
        effect.SetTarget(GetTarget());
        effect.SetTurnLimit(3);

        base.CastImpl();
    }
}
