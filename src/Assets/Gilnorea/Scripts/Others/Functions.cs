/*
 * Static helpers used across the game. Extension methods total a deck's elemental capacity and
 * sell price from card table data, and fill board zones with new card instances. Other helpers
 * convert elements, types, rarities, prices and scores into display text. Deck totals look each
 * card ID up in DB_Card and scale a per-rarity value from DB_Curve by the copy count. Passive
 * skill text is built by scaling a per-skill base value by an efficiency factor and substituting
 * it into the skill's explanation.
 */
using System;
using UnityEngine;

using Utils = EldaLia.Utils;

public static class Functions
{
    /// <summary>
    /// m_cardIDMap pairs a card ID with its copy count; each card's capacity is multiplied by that
    /// count before summing.
    /// </summary>
    public static Elemental GetElementalCapacity(this DeckData deckData)
    {
        var e = Elemental.zero;
        foreach (var data in deckData.m_cardIDMap)
        {
            var field = DB_Card.GetPropertyFieldByID(data.Key);
            e += GetElementalCapacity(field.m_rarity, field.m_element) * data.Value;
        }
        return e;
    }

    /// <summary>
    /// A card adds its rarity's full capacity to every element it carries. A Fire and Earth card
    /// with capacity 3 gives fire 3 and earth 3, so two copies give 6 and 6.
    /// </summary>
    public static Elemental GetElementalCapacity(CardRarity rarity, CardElement element)
    {
        short capacity = DB_Curve.GetCapacity(rarity);
        Elemental e = Elemental.zero;
        if ((element & CardElement.CE_Nature) != 0) { e.m_nature += capacity; }
        if ((element & CardElement.CE_Fire) != 0) { e.m_fire += capacity; }
        if ((element & CardElement.CE_Earth) != 0) { e.m_earth += capacity; }
        if ((element & CardElement.CE_Water) != 0) { e.m_water += capacity; }
        if ((element & CardElement.CE_Dark) != 0) { e.m_dark += capacity; }
        return e;
    }

    public static int GetSellPrice(this DeckData deckData)
    {
        int price = 0;
        foreach (var data in deckData.m_cardIDMap)
        {
            var field = DB_Card.GetPropertyFieldByID(data.Key);
            // Same walk as the capacity total: the rarity's sell price times the number of copies.
            price += DB_Curve.GetSellPrice(field.m_rarity) * data.Value;
        }
        return price;
    }

    public static void InitializeFromDeck(this Place place, DeckData deck)
    {
        var ids = deck.GetIDList();
        foreach (int id in ids)
        {
            // Each ID becomes a new card instance appended in list order, and the card is then
            // told which place holds it.
            var card = DB_Card.CreateCardInstanceByID<Card>(id);
            place.m_cards.AddLast(card);
            card.Init_SetPlace(place);
        }
    }

    /// <summary>
    /// Fills the caster's five zones in a fixed order: library, hand, ground, pile and nether, each
    /// from its own ID list. Cards are appended, so any cards already in a zone stay in front.
    /// </summary>
    public static void InitializeFromListDeck(this Caster caster, DeckListData deck)
    {
        Place place = caster.m_library;
        foreach (var id in deck.m_libraryList)
        {
            var card = DB_Card.CreateCardInstanceByID<Card>(id);
            place.m_cards.AddLast(card);
            card.Init_SetPlace(place);
        }

        place = caster.m_hand;
        foreach (var id in deck.m_handList)
        {
            var card = DB_Card.CreateCardInstanceByID<Card>(id);
            place.m_cards.AddLast(card);
            card.Init_SetPlace(place);
        }

        place = caster.m_ground;
        foreach (var id in deck.m_groundList)
        {
            var card = DB_Card.CreateCardInstanceByID<Card>(id);
            place.m_cards.AddLast(card);
            card.Init_SetPlace(place);
        }

        place = caster.m_pile;
        foreach (var id in deck.m_pileList)
        {
            var card = DB_Card.CreateCardInstanceByID<Card>(id);
            place.m_cards.AddLast(card);
            card.Init_SetPlace(place);
        }

        place = caster.m_nether;
        foreach (var id in deck.m_netherList)
        {
            var card = DB_Card.CreateCardInstanceByID<Card>(id);
            place.m_cards.AddLast(card);
            card.Init_SetPlace(place);
        }
    }

    public static string ConvertToElementBBCode(CardElement ce)
    {
        string str = string.Empty;
        // Flags are tested separately, so a combined element produces one tag per flag, always in
        // the order nature, fire, earth, water, dark.
        if ((ce & CardElement.CE_Nature) != 0) { str += "[nature]"; }
        if ((ce & CardElement.CE_Fire) != 0) { str += "[fire]"; }
        if ((ce & CardElement.CE_Earth) != 0) { str += "[earth]"; }
        if ((ce & CardElement.CE_Water) != 0) { str += "[water]"; }
        if ((ce & CardElement.CE_Dark) != 0) { str += "[dark]"; }
        return str;
    }

    public static string ConvertToElementString(CardElement ce)
    {
        // Matches the exact value only, so a combination not listed here returns an empty string.
        // Nature with Dark is named DarkNature.
        switch (ce)
        {
            case CardElement.CE_None: return "None";
            case CardElement.CE_Nature: return "Nature";
            case CardElement.CE_Fire: return "Fire";
            case CardElement.CE_Earth: return "Earth";
            case CardElement.CE_Water: return "Water";
            case CardElement.CE_Dark: return "Dark";
            case CardElement.CE_Nature | CardElement.CE_Fire: return "NatureFire";
            case CardElement.CE_Fire | CardElement.CE_Earth: return "FireEarth";
            case CardElement.CE_Earth | CardElement.CE_Water: return "EarthWater";
            case CardElement.CE_Water | CardElement.CE_Dark: return "WaterDark";
            case CardElement.CE_Nature | CardElement.CE_Dark: return "DarkNature";
            case CardElement.CE_All: return "AllElement";
        }
        return string.Empty;
    }

    public static string ConvertToTypeString(CardType ct)
    {
        switch (ct)
        {
            case CardType.CT_Creature: return "Creature";
            case CardType.CT_Sorcery: return "Sorcery";
            case CardType.CT_Enchantment: return "Enchantment";
            case CardType.CT_Trap: return "Trap";
            case CardType.CT_Ritual: return "Ritual";
        }
        return string.Empty;
    }

    public static string ConvertToRarityString(CardRarity cr)
    {
        switch (cr)
        {
            case CardRarity.CR_Common: return "Common";
            case CardRarity.CR_Rare: return "Rare";
            case CardRarity.CR_Miracle: return "Miracle";
            case CardRarity.CR_Legendary: return "Legendary";
        }
        return string.Empty;
    }

    /// <summary>
    /// Each skill scales its own base number by efficiency and floors it. For example, Charge at
    /// efficiency 1.3 gives 130, while a skill not listed leaves an empty value.
    /// </summary>
    public static string GetPassiveString(PassiveField field, float efficiency)
    {
        string effectVal = string.Empty;
        switch (field.m_id)
        {
            case PassiveSkill.PS_AngelBlessing:
            case PassiveSkill.PS_DemonBlessing:
            case PassiveSkill.PS_FortuneFavor:
            case PassiveSkill.PS_Gratitude:
                effectVal = Utils.FloorToInt(50f * efficiency).ToString();
                break;

            case PassiveSkill.PS_FindWeaknessOn:
                // Clamped to at least 1: efficiency 0.1 gives floor(0.5) = 0, which is shown as 1.
                effectVal = Math.Max(Utils.FloorToInt(5f * efficiency), 1).ToString();
                break;

            case PassiveSkill.PS_Concentrate:
            case PassiveSkill.PS_DrawSkill:
            case PassiveSkill.PS_Evasion:
            case PassiveSkill.PS_GodfireBlessing:
                effectVal = Utils.FloorToInt(50f * efficiency).ToString();
                break;

            case PassiveSkill.PS_BrokenFateApart:
                // Shown with one decimal: efficiency 1.1 gives floor(55) × 0.1 = 5.5. A whole
                // result such as 5 prints without a decimal part, and values under 1 print without
                // a leading zero, as the # format allows.
                effectVal = string.Format("{0:##.#}", Utils.Floor(50f * efficiency) * 0.1f);
                break;

            case PassiveSkill.PS_Charge:
                effectVal = Utils.FloorToInt(100f * efficiency).ToString();
                break;

            case PassiveSkill.PS_DoubleSkill:
                effectVal = Utils.FloorToInt(700f * efficiency).ToString();
                break;
            case PassiveSkill.PS_SoulExtraction:
                effectVal = Utils.FloorToInt(1000f * efficiency).ToString();
                break;

            case PassiveSkill.PS_ChainPray:
            case PassiveSkill.PS_PowerMend:
                effectVal = Utils.FloorToInt(100f * efficiency).ToString();
                break;

            case PassiveSkill.PS_ForceSkill:
                effectVal = Utils.FloorToInt(400f * efficiency).ToString();
                break;

            case PassiveSkill.PS_ReStart:
                effectVal = Utils.FloorToInt(60f * efficiency).ToString();
                break;

            case PassiveSkill.PS_Cover:
            case PassiveSkill.PS_FortuneMind:
                effectVal = Utils.FloorToInt(20f * efficiency).ToString();
                break;

            case PassiveSkill.PS_DispossessOwner:
                effectVal = Utils.FloorToInt(15f * efficiency).ToString();
                break;

            case PassiveSkill.PS_BreathingDrain:
            case PassiveSkill.PS_FortuneDarkness:
                effectVal = Utils.FloorToInt(50f * efficiency).ToString();
                break;

            case PassiveSkill.PS_ActiveConcentrate:
                effectVal = Utils.FloorToInt(20f * efficiency).ToString();
                break;

            case PassiveSkill.PS_ChangeMind:
                effectVal = Utils.FloorToInt(25f * efficiency).ToString();
                break;

            case PassiveSkill.PS_EnchantFactory:
                effectVal = Math.Max(Utils.FloorToInt(10f * efficiency), 1).ToString();
                break;
            case PassiveSkill.PS_PowerStolen:
            case PassiveSkill.PS_ReStoration:
                effectVal = Utils.FloorToInt(50f * efficiency).ToString();
                break;

            case PassiveSkill.PS_DancingMagicStone:
                effectVal = Utils.FloorToInt(60f * efficiency).ToString();
                break;
        }
        // Replace touches only the literal {0}, so other braces in the explanation text are left
        // alone rather than breaking a format call.
        return field.m_explain.Replace("{0}", effectVal);
    }

    public static float Floor(float value)
    {
        return Utils.Floor(value);
    }

    /// <summary>
    /// Formats originString with the arguments. On any exception, such as a placeholder index with
    /// no matching argument, it returns originString unchanged.
    /// </summary>
    public static string GetMixString(string originString, params object[] instead)
    {
        string str = string.Empty;
        try
        {
            str = string.Format(originString, instead);
        }
        catch
        {
            str = originString;
        }
        return str;
    }

    public static string PriceToString(this GoodsData field)
    {
        string result = string.Empty;
        // Each positive price adds its tag and amount in a fixed order, so a mixed price reads as
        // one string such as [gold]100[stone]5. The activity coin amount is followed by a fixed
        // suffix text.
        if (field.m_priceGold > 0) { result += "[gold]" + field.m_priceGold; }
        if (field.m_priceStone > 0) { result += "[stone]" + field.m_priceStone; }
        if (field.m_priceHonor > 0) { result += "[honor]" + field.m_priceHonor; }
        if (field.m_priceMoney > 0) { result += "[money]" + field.m_priceMoney; }
        if (field.m_activityCoin != null && field.m_activityCoin.m_amount > 0) { result += field.m_activityCoin.m_amount.ToString() + "枚印記"; }
        // When no price is positive, the goods are labelled Free.
        if (result == string.Empty) { result = "Free"; }
        return result;
    }

    /// <summary>
    /// Thirteen titles in 1000-point bands starting at 500. Below 500, including negative scores,
    /// gets the first title; 4700 falls in the sixth band (4500 to 5499); 11500 or more gets the
    /// last.
    /// </summary>
    public static string GetTitleFromScore(int score)
    {
        if (score < 500) { return "雜魚"; }
        if (score < 1500) { return "新兵"; }
        if (score < 2500) { return "士兵"; }
        if (score < 3500) { return "挑戰者"; }
        if (score < 4500) { return "戰士"; }
        if (score < 5500) { return "鬥士"; }
        if (score < 6500) { return "精英鬥士"; }
        if (score < 7500) { return "騎士"; }
        if (score < 8500) { return "神風騎士"; }
        if (score < 9500) { return "領主"; }
        if (score < 10500) { return "聖光領主"; }
        if (score < 11500) { return "戰神"; }
        return "無畏戰神";
    }
}
