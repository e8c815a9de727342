/*
 * Keeps two weighted lists, jewelry and cards, plus flat gold, diamond, experience and optional
 * activity-coin bonuses, and rolls drops from the lists with a System.Random the caller supplies.
 * m_grouped switches both rolls between picking at most one entry by cumulative probability and
 * testing every entry on its own. Clone can copy into an existing table, replacing its lists.
 */
using System.Collections.Generic;

public class LootTable
{
    public struct TableElement
    {
        public int m_id;
        public float m_probability;
    }

    public bool m_grouped = false;
    public short m_additionGold = 0;
    public short m_additionDiamond = 0;
    public short m_additionExperience = 0;
    public ActivityCoin m_activityCoin = null;

    public List<TableElement> m_jewelryTable = new List<TableElement>();
    public List<TableElement> m_cardTable = new List<TableElement>();

    public LootTable()
    {
    }

    public void AddJewelry(int id, float probability)
    {
        var element = new TableElement();
        element.m_id = id;
        element.m_probability = probability;
        m_jewelryTable.Add(element);
    }

    public void AddCard(int id, float probability)
    {
        var element = new TableElement();
        element.m_id = id;
        element.m_probability = probability;
        m_cardTable.Add(element);
    }

    public void RemoveJewelryAt(int index)
    {
        // An index at or beyond the count is ignored.
        if (m_jewelryTable.Count > index)
            m_jewelryTable.RemoveAt(index);
    }

    public void RemoveCardAt(int index)
    {
        if (m_cardTable.Count > index)
            m_cardTable.RemoveAt(index);
    }

    public List<int> RollJewelry(System.Random rng)
    {
        var result = new List<int>();

        if (m_grouped)
        {
            // Grouped mode walks a running sum against one draw. With probabilities 0.2 and 0.3, a
            // draw of 0.4 picks the second entry and a draw of 0.7 picks nothing, so a sum below 1
            // leaves room for no drop.
            double probability = rng.NextDouble();
            double current = 0.0;
            foreach (var e in m_jewelryTable)
            {
                current += e.m_probability;
                if (current >= probability)
                {
                    result.Add(e.m_id);
                    break;
                }
            }
            return result;
        }

        foreach (var e in m_jewelryTable)
        {
            // Ungrouped mode draws once per entry, so any number of entries, including none, can
            // drop.
            if (rng.NextDouble() < e.m_probability)
                result.Add(e.m_id);
        }

        return result;
    }

    public List<int> RollCard(System.Random rng, bool safeRoll = false)
    {
        var result = new List<int>();

        if (m_grouped)
        {
            double probability = rng.NextDouble();
            double current = 0.0;
            foreach (var e in m_cardTable)
            {
                current += e.m_probability;
                if (current >= probability)
                {
                    // With safeRoll, an ID of 10000 or more is left out; in grouped mode the loop
                    // still stops, so that roll yields nothing.
                    if (!safeRoll || e.m_id < 10000)
                        result.Add(e.m_id);
                    break;
                }
            }
            return result;
        }

        foreach (var e in m_cardTable)
        {
            float chance = (float)rng.NextDouble();
            if (chance < e.m_probability)
            {
                if (!safeRoll || e.m_id < 10000)
                    result.Add(e.m_id);
            }
        }

        return result;
    }

    public LootTable Clone(LootTable cloned = null)
    {
        if (cloned == null)
            cloned = new LootTable();
        else
        {
            // Reusing a target clears its lists first; TableElement is a struct, so entries are
            // copied by value.
            cloned.m_jewelryTable.Clear();
            cloned.m_cardTable.Clear();
        }

        foreach (var e in m_jewelryTable)
            cloned.m_jewelryTable.Add(e);
        foreach (var e in m_cardTable)
            cloned.m_cardTable.Add(e);

        cloned.m_grouped = m_grouped;
        cloned.m_additionGold = m_additionGold;
        cloned.m_additionDiamond = m_additionDiamond;
        cloned.m_additionExperience = m_additionExperience;

        cloned.m_activityCoin = m_activityCoin == null ? null : m_activityCoin.Clone();

        return cloned;
    }
}
