/*
 * Defines small value types and parameter holders shared by the battle code. CharacterAttribute
 * holds a character's stats and equipment slot counts as shorts and maps them to derived values
 * such as life, actions per turn and elemental capacity. Currency pairs gold with stones, and its
 * comparisons require both parts to agree. The two event parameter classes bundle an event's
 * invoker, description, data and delegate, with a Response only in the silent variant, and are
 * read-only after construction.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Each derived value maps straight to a single stat, so changing a mapping here changes every
/// caller's life, action or capacity.
/// </summary>
public struct CharacterAttribute
{
    public short m_strength;
    public short m_vitality;

    public short m_dexterity;

    public short m_naturePower;
    public short m_firePower;
    public short m_earthPower;
    public short m_waterPower;
    public short m_darkPower;

    /// <summary>
    /// Counts of usable equipment slots per slot type, read by GetSlotEquipLimit.
    /// </summary>
    public short m_ring;
    public short m_bracer;
    public short m_necklace;

    public CharacterAttribute(short str, short vit, short dex, short nature, short fire, short earth, short water, short dark, short ring, short bracer, short necklace)
    {
        m_strength = str; m_vitality = vit; m_dexterity = dex; m_naturePower = nature; m_firePower = fire; m_earthPower = earth; m_waterPower = water; m_darkPower = dark; m_ring = ring; m_bracer = bracer; m_necklace = necklace;
    }

    public bool EqualTo(CharacterAttribute a)
    {
        // Compares all eleven fields, including the slot counts.
        return m_strength == a.m_strength && m_vitality == a.m_vitality && m_dexterity == a.m_dexterity && m_naturePower == a.m_naturePower && m_firePower == a.m_firePower && m_earthPower == a.m_earthPower && m_waterPower == a.m_waterPower && m_darkPower == a.m_darkPower && m_ring == a.m_ring && m_bracer == a.m_bracer && m_necklace == a.m_necklace;
    }

    public int GetTotalAttribute()
    {
        // Sums only the eight stats; ring, bracer and necklace counts are left out.
        return m_strength + m_vitality + m_dexterity + m_naturePower + m_firePower + m_earthPower + m_waterPower + m_darkPower;
    }

    public short GetCarryLimit()
    {
        return m_strength;
    }

    public float GetLife()
    {
        return m_vitality;
    }

    public float GetActionPerTurn()
    {
        return m_dexterity;
    }

    public float GetInitMana()
    {
        return 0f;
    }

    public int GetNatureCapacity()
    {
        return m_naturePower;
    }

    public int GetFireCapacity()
    {
        return m_firePower;
    }

    public int GetEarthCapacity()
    {
        return m_earthPower;
    }

    public int GetWaterCapacity()
    {
        return m_waterPower;
    }

    public int GetDarkCapacity()
    {
        return m_darkPower;
    }

    /// <summary>
    /// Only a single exact element matches a case; a combined flag value or CE_None returns 0.
    /// </summary>
    public int GetElementalCapacity(CardElement cardElement)
    {
        switch (cardElement)
        {
            case CardElement.CE_Nature: return GetNatureCapacity();
            case CardElement.CE_Fire: return GetFireCapacity();
            case CardElement.CE_Earth: return GetEarthCapacity();
            case CardElement.CE_Water: return GetWaterCapacity();
            case CardElement.CE_Dark: return GetDarkCapacity();
            default: return 0;
        }
    }

    public Elemental GetElementalCapacity()
    {
        return new Elemental(m_naturePower, m_firePower, m_earthPower, m_waterPower, m_darkPower);
    }

    public short GetSlotEquipLimit(PassiveSlot slot)
    {
        switch (slot)
        {
            case PassiveSlot.PS_Ring: return m_ring;
            case PassiveSlot.PS_Bracer: return m_bracer;
            case PassiveSlot.PS_Necklace: return m_necklace;
            default: return 0;
        }
    }

    public bool GetSlotAvailable(PassiveSlot slot, int index)
    {
        // Slots are zero-based. With a limit of 2 rings, indices 0 and 1 are available and index 2
        // is not.
        return index < GetSlotEquipLimit(slot);
    }

    public static CharacterAttribute operator +(CharacterAttribute a1, CharacterAttribute a2)
    {
        // Each sum is computed as an int and then cast back to short; in C#'s default unchecked
        // context, a total above 32767 wraps to a negative number.
        return new CharacterAttribute((short)(a1.m_strength + a2.m_strength), (short)(a1.m_vitality + a2.m_vitality), (short)(a1.m_dexterity + a2.m_dexterity), (short)(a1.m_naturePower + a2.m_naturePower), (short)(a1.m_firePower + a2.m_firePower), (short)(a1.m_earthPower + a2.m_earthPower), (short)(a1.m_waterPower + a2.m_waterPower), (short)(a1.m_darkPower + a2.m_darkPower), (short)(a1.m_ring + a2.m_ring), (short)(a1.m_bracer + a2.m_bracer), (short)(a1.m_necklace + a2.m_necklace));
    }

    public static CharacterAttribute operator -(CharacterAttribute a1, CharacterAttribute a2)
    {
        // Works field by field like the addition operator, so results can go negative, and they
        // wrap on short overflow.
        return new CharacterAttribute((short)(a1.m_strength - a2.m_strength), (short)(a1.m_vitality - a2.m_vitality), (short)(a1.m_dexterity - a2.m_dexterity), (short)(a1.m_naturePower - a2.m_naturePower), (short)(a1.m_firePower - a2.m_firePower), (short)(a1.m_earthPower - a2.m_earthPower), (short)(a1.m_waterPower - a2.m_waterPower), (short)(a1.m_darkPower - a2.m_darkPower), (short)(a1.m_ring - a2.m_ring), (short)(a1.m_bracer - a2.m_bracer), (short)(a1.m_necklace - a2.m_necklace));
    }
}

/// <summary>
/// An amount made of gold and stones, added, subtracted and compared as a pair.
/// </summary>
public struct Currency
{
    public long m_gold;
    public int m_stone;
    public Currency(long gold, int stone)
    {
        m_gold = gold; m_stone = stone;
    }

    public bool EqualTo(Currency c)
    {
        return m_gold == c.m_gold && m_stone == c.m_stone;
    }

    public bool LessThan(Currency c)
    {
        // Both parts must be strictly less. For example, (5, 1) against (10, 3) is less, but (5,
        // 4) against (10, 3) is neither less nor greater.
        return m_gold < c.m_gold && m_stone < c.m_stone;
    }

    public bool LessOrEqualThan(Currency c)
    {
        return m_gold <= c.m_gold && m_stone <= c.m_stone;
    }

    public bool GreaterThan(Currency c)
    {
        return m_gold > c.m_gold && m_stone > c.m_stone;
    }

    public bool GreaterOrEqualThan(Currency c)
    {
        // Both parts must be at least as large; a mixed pair such as (10, 1) against (5, 3) fails
        // every comparison except inequality.
        return m_gold >= c.m_gold && m_stone >= c.m_stone;
    }

    public static Currency operator +(Currency c1, Currency c2)
    {
        // Adds each part separately, with no limit and no check for going below zero.
        return new Currency() { m_gold = c1.m_gold + c2.m_gold, m_stone = c1.m_stone + c2.m_stone };
    }

    public static Currency operator -(Currency c1, Currency c2)
    {
        return new Currency() { m_gold = c1.m_gold - c2.m_gold, m_stone = c1.m_stone - c2.m_stone };
    }

}

/// <summary>
/// Holds everything needed to run a silent event later. Each property is set only by the
/// constructor, so it cannot change once built.
/// </summary>
public class SilenctEventParam
{
    public SilenctEventParam(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data, SilentEventDelegate eventDelegate)
    {
        this.m_invoker = invoker;
        this.m_eventDesc = eventDesc;
        this.m_response = response;
        this.m_data = data;
        this.m_eventDelegate = eventDelegate;
    }

    public BattleObject m_invoker { get; private set; }
    public BattleEventDesc m_eventDesc { get; private set; }
    public Response m_response { get; private set; }
    public object m_data { get; private set; }
    public SilentEventDelegate m_eventDelegate { get; private set; }
}

/// <summary>
/// Same bundle as the silent variant, but with no Response; it pairs with NonSilentEventDelegate
/// instead.
/// </summary>
public class NonSilenctEventParam
{
    public NonSilenctEventParam(BattleObject invoker, BattleEventDesc eventDesc, object data, NonSilentEventDelegate eventDelegate)
    {
        this.m_invoker = invoker;
        this.m_eventDesc = eventDesc;
        this.m_data = data;
        this.m_eventDelegate = eventDelegate;
    }

    public BattleObject m_invoker { get; private set; }
    public BattleEventDesc m_eventDesc { get; private set; }
    public object m_data { get; private set; }
    public NonSilentEventDelegate m_eventDelegate { get; private set; }
}
