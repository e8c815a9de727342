/// <summary>
/// Enchantment that lowers the cost of every Strata-race card in the battle by 40 through a
/// subtract modifier on the battle. It counts attached IsAvailable-false flags to recompute the
/// modifier's targets when it becomes sealed or unsealed. EffectOnImpl and EffectOffImpl check the
/// field first, so a repeated activation adds no second modifier, and a deactivation without
/// modifier does nothing. OnCastCalculate values it as Strata share × cast rate × life cycle × 40.
/// </summary>
public class StrataMana : Enchantment {
    private Modifier_Sub m_modifier = null;
    private int m_sealCount = 0;

    #region implement interface
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster ();
        AICasterWatcher watcher = caster.m_aiWatcher;
        AI_Parameter aiParam = AI_Parameter.GetInstance ();

        int currentLifeCycle = aiParam.GetLifeCycle (this, 3);

        // 40 matches the cost reduction each Strata cast receives.
        float gainInc = watcher.GetRaceAmount ((int)RaceType.RT_Strata) / watcher.m_totalCardAmount * watcher.m_castTimesPR * currentLifeCycle * 40.0f;
        gainValue += gainInc;

        return 0;
    }
    #endregion

    protected override void EffectOnImpl()
    {
        if( m_modifier == null ) {
            m_modifier = new Modifier_Sub( ModifierType.MT_Card_CalcCost, this, 40.0f );
            m_modifier.m_checkDelegate = CheckStrata;
            m_modifier.SetTarget( GetHandler().m_battle );
        }
    }

    protected override void EffectOffImpl()
    {
        if (m_modifier != null ) {
            m_modifier.DetachFromTarget( GetHandler().m_battle );
            m_modifier.m_checkDelegate = null;
            m_modifier = null;
        }
    }

    private bool CheckStrata( BattleObject bo, ModifierType type )
    {
        Card creature = bo as Card;
        // Only the race is checked, so non-creature Strata cards are discounted too.
        if (creature != null && creature.GetProperty().m_raceID == (int)RaceType.RT_Strata) {
            return true;
        }
        return false;
    }

    protected override void OnAttachToThis( BattleObject attachedObject )
    {
        base.OnAttachToThis (attachedObject);
        Modifier_Flag flag = attachedObject as Modifier_Flag;
        if (flag != null) {
            if ((flag.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flag.Flag ) {
                ++m_sealCount;
                // The first seal recomputes targets; a null field means the card is inactive.
                if( m_modifier != null && m_sealCount == 1 ) {
                    m_modifier.InvalidateTargetsStatus();
                }
            }
        }
    }

    protected override void OnDetachFromThis( BattleObject detachedObject )
    {
        base.OnDetachFromThis (detachedObject);
        Modifier_Flag flag = detachedObject as Modifier_Flag;
        if (flag != null) {
            if ((flag.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flag.Flag ) {
                // The last seal's removal recomputes the targets again.
                if( --m_sealCount == 0  && m_modifier != null) {
                    m_modifier.InvalidateTargetsStatus();
                }
            }
        }
    }
}
