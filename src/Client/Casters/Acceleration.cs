/*
 * Defines an enchantment that, while active, adds 100 to caster action gain across the whole
 * battle, and attaches an effect with no behaviour of its own to every caster. OnCastCalculate
 * scores the card for the AI from the numbers of allies and enemies. EffectOnImpl builds the
 * modifier and the effect, and EffectOffImpl detaches and disposes them, so it relies on
 * EffectOnImpl having run first.
 */
using System.Collections.Generic;

public class AccelerationEffect : Effect {
    public AccelerationEffect (BattleObject source, BattleObject parent) : base( source, parent ) {}
    protected override void EffectOnImpl (BattleObject attachedTarget){}
    protected override void EffectOffImpl (BattleObject attachedTarget){}
}

public class Acceleration : Enchantment {
    private Modifier_Add m_modifier;
    private AccelerationEffect m_effect;

    #region implement interfaces
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance ();
        Caster ownCaster = GetCaster ();
        AICasterWatcher watcher = ownCaster.m_aiWatcher;

        // The scan below reduces only the first living caster's side; for example, with 3 allies,
        // 2 enemies, a rate of 0.5 and a living ally found first, the result is 250 gain and 200
        // other cost.
        float allyGain = watcher.m_currentAllyAmount * 100.0f;
        float enemyGain = watcher.m_currentEnemyAmount * 100.0f;
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), ownCaster)) {
            if (caster.m_dead == false) {
                if (caster.m_team == ownCaster.m_team) {
                    allyGain -= 100.0f * aiParam.RANGEEFFECT_NEXTIMPAIR_RATE; // first ally unimpaired
                } else {
                    enemyGain -= 100.0f * aiParam.RANGEEFFECT_NEXTIMPAIR_RATE; // first enemy unimpaired
                }
                break;
            }
        }
        gainValue += allyGain;
        otherCost += enemyGain;
        return 0;
    }
    #endregion

    protected override void EffectOnImpl()
    {
        // Targeting the battle rather than one caster lets the +100 reach every caster.
        m_modifier = new Modifier_Add( ModifierType.MT_Caster_ActionGain, this, 100.0f );
        m_modifier.SetTarget( GetHandler().m_battle );

        m_effect = new AccelerationEffect (this, this);

        // The casters are gathered from all teams into one list before any effect is attached.
        List<Caster> casters = new List<Caster> ();
        foreach (Team team in GetHandler().m_battle.m_teams ) {
            casters.AddRange( team.m_casters );
        }
        foreach (Caster caster in casters ) {
            m_effect.SetTarget( caster );
        }
    }

    protected override void EffectOffImpl()
    {
        m_modifier.DetachFromTarget( GetHandler().m_battle );
        m_modifier = null;

        m_effect.Dispose ();
        m_effect = null;
    }
}
