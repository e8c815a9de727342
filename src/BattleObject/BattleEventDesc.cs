using System.Collections.Generic;

/// <summary>
/// Battle event: the mask that chooses which handlers an event reaches.
/// Normal = logic EventHandlers, Silent = UI SilentEventHandlers.
/// </summary>
public class BattleEvent
{
    [System.Flags]
    public enum EventTypeMask
    {
        Silent = 1,
        Normal = 2,
        All = Silent | Normal,
    }
}

/// <summary>
/// An object that changed the course of an event (for the effects shown by the UI).
/// </summary>
public class AffecterDesc
{
    public AffecterDesc(BattleObject affecter, Response response)
    {
        m_affecter = affecter;
    }

    public BattleObject m_affecter;
}

/// <summary>
/// Base of every battle event desc.
/// </summary>
public class BattleEventDesc
{
    public List<AffecterDesc> m_affecterDesc;

    public void AddAffecter(BattleObject affecter, Response response = Response.R_OK)
    {
        if (m_affecterDesc == null) m_affecterDesc = new List<AffecterDesc>();
        m_affecterDesc.Add(new AffecterDesc(affecter, response));
    }
}

public class BattleEventDesc_CardUsing : BattleEventDesc
{
    public BattleEventDesc_CardUsing(Card usedCard)
    {
        m_usedCard = usedCard;
        m_triggerEffect = new List<BattleObject>();
    }

    public Card m_usedCard { get; private set; }
    public List<BattleObject> m_triggerEffect;
}

// Life, mana and action changes: handlers may change m_currAmount
public abstract class BattleEventDesc_NumericChange : BattleEventDesc
{
    protected BattleEventDesc_NumericChange(BattleObject modder, float orig, float amount, NumericType type)
    {
        m_modder = modder;
        m_currAmount = amount;
        m_type = type;
    }

    public BattleObject m_modder { get; private set; }
    public float m_currAmount;
    public NumericType m_type { get; private set; }
}

public class BattleEventDesc_LifeChange : BattleEventDesc_NumericChange
{
    public BattleEventDesc_LifeChange(BattleObject modder, float orig, float amount, NumericType type) : base(modder, orig, amount, type) { }
}

public class BattleEventDesc_ManaChange : BattleEventDesc_NumericChange
{
    public BattleEventDesc_ManaChange(BattleObject modder, float orig, float amount, NumericType type) : base(modder, orig, amount, type) { }
}

public class BattleEventDesc_ActionChange : BattleEventDesc_NumericChange
{
    public BattleEventDesc_ActionChange(BattleObject modder, float orig, float amount, NumericType type) : base(modder, orig, amount, type) { }
}

public class BattleEventDesc_ModLife : BattleEventDesc
{
    public BattleEventDesc_ModLife(List<BattleObject> targets, float amount, NumericType type)
    {
        m_targets = targets;
        m_currAmount = new List<float>();
    }

    public List<BattleObject> m_targets { get; private set; }
    // The amount each target really took, in the order of m_targets
    public List<float> m_currAmount;
}

public class BattleEventDesc_BeginGainAction : BattleEventDesc
{
    public BattleEventDesc_BeginGainAction(Caster caster, float amount)
    {
        m_currAmount = amount;
    }

    public float m_currAmount;
}
