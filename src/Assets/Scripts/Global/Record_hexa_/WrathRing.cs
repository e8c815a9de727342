/*
 * While active, attaches to its target an additive card-attack modifier of floor(50 × multiplier)
 * that applies only to Sorcery objects, and reports the same value in GetInsteadUnits and
 * GetGainValue. OnDeactivated detaches and clears the modifier that OnActivated created, so it
 * must follow activation.
 */
#region Wrath Ring

public class WrathRing : CasterPassive
{
    private Modifier_Add m_modifier;

    protected override void OnActivated()
    {
        m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcAttack, this, GetAdditionalValue());
        m_modifier.m_checkDelegate = CheckSorcery;
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    private bool CheckSorcery(BattleObject bo, ModifierType type)
    {
        return (bo as Sorcery != null);
    }

    private float GetAdditionalValue()
    {
        return Utils.Floor(50.0f * m_multiplier);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // Only drawing priority gains anything: a sorcery card, or no card at all, gets the bonus,
        // and other cards get 0. A multiplier of 1.2 gives 60.
        return type == PriorityType.PRT_Drawing ? (card != null ? (card.GetProperty().m_type == CardType.CT_Sorcery ? GetAdditionalValue() : 0.0f) : GetAdditionalValue()) : 0.0f;
    }
}

#endregion
