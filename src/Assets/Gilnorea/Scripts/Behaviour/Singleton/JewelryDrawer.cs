/*
 * Draws jewelry keys from a single weighted list, without rarity tiers. A constructor builds the
 * list and its total weight once, optionally filtering and reweighting entries through a special
 * setup. Draw then rolls for an optional bonus item and fills the bag with weighted picks, each
 * converted to a key at level 1. Clear resets the shared state.
 */
using System;
using System.Collections.Generic;

using Utils = EldaLia.Utils;
using MyRandom = System.Random;

public class JewelryDrawer
{
    private MyRandom m_rng;
    private List<JewelryField> m_rawData;
    private JewelryBagField.SpecialSetup m_sepcialSetup;
    /// <summary>
    /// Created with the field so it exists before the build methods clear and fill it, and it
    /// survives Clear as an empty list.
    /// </summary>
    private List<IDProp> m_listIDProp = new List<IDProp>();
    private int m_totalProbability;

    public JewelryDrawer(List<JewelryField> cardList)
    {
        m_rng = new MyRandom();
        m_rawData = cardList;
        m_sepcialSetup = null;
        _BuildList();
    }

    public JewelryDrawer(List<JewelryField> cardList, JewelryBagField.SpecialSetup specialSetup)
    {
        m_rng = new MyRandom();
        m_rawData = cardList;
        m_sepcialSetup = specialSetup;
        _BuildListWithSpecialSetup();
    }

    private void _BuildList()
    {
        m_listIDProp.Clear();
        m_totalProbability = 0;
        foreach (var field in m_rawData)
        {
            m_listIDProp.Add(new IDProp(field.m_id, field.m_probability));
            m_totalProbability += field.m_probability;
        }
    }

    private void _BuildListWithSpecialSetup()
    {
        m_listIDProp.Clear();
        m_totalProbability = 0;
        foreach (var field in m_rawData)
        {
            // Same filter as the card drawer: a negative m_beginID disables the inclusive ID
            // range, and the mask must share a bit with the element.
            if (m_sepcialSetup.m_beginID >= 0 && (field.m_id < m_sepcialSetup.m_beginID || field.m_id > m_sepcialSetup.m_endID)) { continue; }
            if ((m_sepcialSetup.m_mask & field.m_element) == 0) { continue; }
            {
                short prob = field.m_probability;
                if (m_sepcialSetup.m_bonusModifier.ContainsKey((int)field.m_id))
                {
                    prob += m_sepcialSetup.m_bonusModifier[(int)field.m_id];
                }
                m_listIDProp.Add(new IDProp(field.m_id, prob));
                m_totalProbability += prob;
            }
        }
    }

    public List<int> Draw(JewelryBagField bagField, DateTime time)
    {
        var results = new List<int>();
        var rngVal = 0.0;

        // The bonus roll works like Drawer.Draw: one NextDouble is checked against consecutive
        // slices of [0, 1). A won bonus key is added as it is, without the level conversion.
        if (bagField.m_specialSetup != null && bagField.m_specialSetup.Available(time) && bagField.m_specialSetup.m_bonusCard.Count > 0)
        {
            rngVal = m_rng.NextDouble();
            foreach (var bc in bagField.m_specialSetup.m_bonusCard)
            {
                if (rngVal < bc.Value) { results.Add(bc.Key); break; }
                rngVal -= bc.Value;
            }
        }

        // Regular picks continue until the bag holds five entries, counting any bonus item.
        while (results.Count < 5)
        {
            var rngProb = m_rng.Next(0, m_totalProbability);
            var current = 0;
            foreach (var x in m_listIDProp)
            {
                current += x.m_probability;
                if (current > rngProb)
                {
                    // Picked IDs become keys at level 1 through JewelryData. For example, a
                    // weighted walk over weights 2, 2 and 6 with rngProb 5 reaches totals 2, 4 and
                    // 10, and returns the third entry.
                    results.Add(JewelryData.GetKeyFromIDLevel(x.m_id, 1));
                    break;
                }
            }
        }
        return results;
    }

    /// <summary>
    /// m_rawData is the caller's list, so clearing it empties that list too.
    /// </summary>
    public void Clear()
    {
        m_rng = null;
        m_rawData.Clear();
        m_rawData = null;
        m_sepcialSetup = null;
        m_listIDProp.Clear();
        m_totalProbability = 0;
    }

    private struct IDProp
    {
        public short m_id;
        public short m_probability;
        public IDProp(short id, short probability)
        {
            m_id = id;
            m_probability = probability;
        }
    }
}
