/*
 * Turns a card table into weighted draw lists grouped by rarity, then draws card IDs from them.
 * Each constructor builds the lists once, and the second one also filters and reweights cards
 * through a special setup. After that, DrawOne picks one ID determined entirely by a seed, while
 * Draw fills a bag with picks from the instance's own random generator. Both draws first choose a
 * rarity from cumulative thresholds, then walk that rarity's list, summing weights until the
 * running total passes a random value. Clear releases everything, after which the instance can no
 * longer draw.
 */
using System;
using System.Collections.Generic;

using Utils = EldaLia.Utils;
using MyRandom = System.Random;

public class Drawer
{
    private MyRandom m_rng;
    private List<PropertyField> m_rawData;
    private BagField.SpecialSetup m_sepcialSetup;
    /// <summary>
    /// Both maps are filled in the same loop, so every rarity key in one is also in the other; each
    /// total is the sum of the weights in the matching list.
    /// </summary>
    private Dictionary<CardRarity, List<IDProp>> m_listByRarity;
    private Dictionary<CardRarity, int> m_totalProbability;

    public Drawer(List<PropertyField> cardList)
    {
        m_rng = new MyRandom();
        // The list is kept by reference, not copied, so Clear later empties this same list object
        // the caller passed in.
        m_rawData = cardList;
        m_sepcialSetup = null;
        _BuildList();
    }

    public Drawer(List<PropertyField> cardList, BagField.SpecialSetup specialSetup)
    {
        m_rng = new MyRandom();
        m_rawData = cardList;
        m_sepcialSetup = specialSetup;
        _BuildListWithSpecialSetup();
    }

    private void _BuildList()
    {
        m_listByRarity = new Dictionary<CardRarity, List<IDProp>>();
        m_totalProbability = new Dictionary<CardRarity, int>();
        foreach (var field in m_rawData)
        {
            var rarity = field.m_rarity;
            if (!m_listByRarity.ContainsKey(rarity))
            {
                m_listByRarity.Add(rarity, new List<IDProp>());
            }
            if (!m_totalProbability.ContainsKey(rarity))
            {
                m_totalProbability.Add(rarity, 0);
            }
            m_listByRarity[rarity].Add(new IDProp(field.m_id, field.m_probability));
            m_totalProbability[rarity] += field.m_probability;
        }
    }

    private void _BuildListWithSpecialSetup()
    {
        m_listByRarity = new Dictionary<CardRarity, List<IDProp>>();
        m_totalProbability = new Dictionary<CardRarity, int>();
        foreach (var field in m_rawData)
        {
            // A negative m_beginID turns the ID range filter off; otherwise only IDs from
            // m_beginID through m_endID, both inclusive, are kept.
            if (m_sepcialSetup.m_beginID >= 0 && (field.m_id < m_sepcialSetup.m_beginID || field.m_id > m_sepcialSetup.m_endID)) { continue; }
            // A card is kept only when it shares at least one element bit with the mask.
            if ((m_sepcialSetup.m_mask & field.m_element) == 0) { continue; }
            {
                var rarity = field.m_rarity;
                if (!m_listByRarity.ContainsKey(rarity))
                {
                    m_listByRarity.Add(rarity, new List<IDProp>());
                }
                if (!m_totalProbability.ContainsKey(rarity))
                {
                    m_totalProbability.Add(rarity, 0);
                }
                short prob = field.m_probability;
                // Bonus weights are added on top of the table weight and are keyed by card ID.
                if (m_sepcialSetup.m_bonusModifier.ContainsKey((int)field.m_id))
                {
                    prob += m_sepcialSetup.m_bonusModifier[(int)field.m_id];
                }
                m_listByRarity[rarity].Add(new IDProp(field.m_id, prob));
                m_totalProbability[rarity] += prob;
            }
        }
    }

    public int DrawOne(Probability prob, int seed)
    {
        var rarity = CardRarity.CR_Common;
        // Maps the seed into a fraction for the rarity roll; for example, seed 8388607 gives about
        // 0.5.
        double rngVal = (seed % 16777215) / 16777215.0;
        // The thresholds act as cumulative bounds, rarest first. With m_probL 0.01, m_probM 0.05
        // and m_probR 0.2, a value of 0.03 picks Miracle, 0.1 picks Rare and 0.5 falls through to
        // Common.
        if (rngVal < prob.m_probL) { rarity = CardRarity.CR_Legendary; }
        else if (rngVal < prob.m_probM) { rarity = CardRarity.CR_Miracle; }
        else if (rngVal < prob.m_probR) { rarity = CardRarity.CR_Rare; }
        // Returns -1 when the chosen rarity has no cards or no positive total weight.
        if (!m_listByRarity.ContainsKey(rarity) || m_totalProbability[rarity] <= 0) { return -1; }
        var listIP = m_listByRarity[rarity];
        var totalProb = m_totalProbability[rarity];
        // The same seed also drives the card pick through a hash, so one seed always yields the
        // same ID for the same table.
        var rngProb = MyHash.HashIntToInt(seed) % totalProb;
        var current = 0;
        // Weighted walk: with weights 3, 5 and 2 (total 10) and rngProb 4, the running total goes
        // 3 then 8, and since 8 > 4 the second entry is returned.
        foreach (var x in listIP)
        {
            current += x.m_probability;
            if (current > rngProb)
            {
                return x.m_id;
            }
        }
        return -1;
    }

    public List<int> Draw(BagField bagField, DateTime time)
    {
        var results = new List<int>();
        var rngVal = 0.0;

        // A single roll is spread across the bonus cards. Each bonus value is a slice of [0, 1),
        // and the roll wins the card whose slice it lands in, or none if it passes them all.
        if (bagField.m_specialSetup != null && bagField.m_specialSetup.Available(time) && bagField.m_specialSetup.m_bonusCard.Count > 0)
        {
            rngVal = m_rng.NextDouble();
            foreach (var bc in bagField.m_specialSetup.m_bonusCard)
            {
                if (rngVal < bc.Value) { results.Add(bc.Key); break; }
                rngVal -= bc.Value;
            }
        }

        // Starting at results.Count means a won bonus card takes the place of the first slot's
        // regular draw.
        for (int i = results.Count, I = bagField.m_probParams.Count; i < I; i++)
        {
            var prob = bagField.m_probParams[i];
            var rarity = CardRarity.CR_Common;
            rngVal = m_rng.NextDouble();
            if (rngVal < prob.m_probL) { rarity = CardRarity.CR_Legendary; }
            else if (rngVal < prob.m_probM) { rarity = CardRarity.CR_Miracle; }
            else if (rngVal < prob.m_probR) { rarity = CardRarity.CR_Rare; }
            // A rarity with no cards aborts the whole bag with null, discarding any picks made so
            // far.
            if (!m_listByRarity.ContainsKey(rarity)) { return null; }
            var listIP = m_listByRarity[rarity];
            var totalProb = m_totalProbability[rarity];
            // Next's upper bound is exclusive, so rngProb runs from 0 to totalProb - 1, and with
            // non-negative weights the walk ends on a listed card.
            var rngProb = m_rng.Next(0, totalProb);
            var current = 0;
            foreach (var x in listIP)
            {
                current += x.m_probability;
                if (current > rngProb)
                {
                    results.Add(x.m_id);
                    break;
                }
            }
        }
        return results;
    }

    /// <summary>
    /// Drops all references and empties the caller's list; a later call to DrawOne or Draw would
    /// dereference a null field.
    /// </summary>
    public void Clear()
    {
        m_rng = null;
        m_rawData.Clear();
        m_rawData = null;
        m_sepcialSetup = null;
        m_listByRarity.Clear();
        m_listByRarity = null;
        m_totalProbability.Clear();
        m_totalProbability = null;
    }

    /// <summary>
    /// Pairs a card ID with its draw weight after any bonus has been applied.
    /// </summary>
    private struct IDProp
    {
        public int m_id;
        public short m_probability;
        public IDProp(int id, short probability)
        {
            m_id = id;
            m_probability = probability;
        }
    }
}
