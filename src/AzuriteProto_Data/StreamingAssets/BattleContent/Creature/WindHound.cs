/// <summary>
/// Creature card that, through a join-ability modifier on its caster, grants Immortal and
/// Resilience to creature cards whose race ID is 4. The modifier is built on activation, detached
/// and cleared on deactivation, and moved to the new caster by OnChangeCaster. OnCastCalculate
/// values the grant, before this card is on the ground, by the share of matching cards reported by
/// the AI watcher.
/// </summary>
public class WindHound : Creature
{
    private Modifier_Join m_modifier;

    public WindHound() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        if (!param.CheckSelfInGround(this))
        {
            Caster caster = GetCaster();
            // This is the ratio of the watcher's mixed count to all tracked cards; 8 of 40 gives
            // 0.2.
            float selfRatio = caster.m_aiWatcher.GetMixedAmount(true, 4
                , true, CardType.CT_Creature)
                / caster.m_aiWatcher.m_totalCardAmount;
            float joinValue = param.GetJoinAbilityGainValue(this, CardAbility.CA_Immortal | CardAbility.CA_Resilience, selfRatio);

            gainValue += joinValue;
        }
        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        Caster caster = GetCaster();
        m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this, (int)(CardAbility.CA_Immortal|CardAbility.CA_Resilience));
        m_modifier.m_checkDelegate = CheckCreatureOfPet;
        m_modifier.SetTarget(caster);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        Caster caster = GetCaster();
        m_modifier.DetachFromTarget(caster);
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        Caster caster = GetCaster();
        m_modifier.Dispose();
        m_modifier.SetTarget(caster);
    }

    bool CheckCreatureOfPet(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;
        // Both the creature type and race ID 4 must match for the grant to apply.
        if (card != null && card.GetProperty().m_type == CardType.CT_Creature && card.GetProperty().m_raceID == 4)
        {
            return true;
        }

        return false;
    }

}
