/*
 * Stores talent levels by node index row*3+column, so each row holds three nodes; row 2, column 1
 * is index 7. Nodes that are absent count as level 0.
 */
using System.Collections.Generic;

public class TalentData
{
    public Dictionary<short, short> m_treeMap = new Dictionary<short, short>();

    public static short ConvertToIndex(int row, int column)
    {
        return (short)(row * 3 + column);
    }

    public short GetLevel(short index)
    {
        short level = 0;
        m_treeMap.TryGetValue(index, out level);
        return level;
    }

    public void AddLevel(short index)
    {
        short level = 0;
        if (m_treeMap.TryGetValue(index, out level))
        {
            // No maximum level is enforced here.
            m_treeMap[index] = (short)(level + 1);
        }
        else
        {
            m_treeMap.Add(index, 1);
        }
    }

    public bool GreaterOrEqualThan(TalentData talentData)
    {
        // Nodes present only in this instance are ignored, and an empty argument always passes.
        foreach (var e in talentData.m_treeMap)
        {
            if (e.Value > GetLevel(e.Key))
            {
                return false;
            }
        }
        return true;
    }

    public int GetTotalPoints()
    {
        int ret = 0;
        foreach (var e in m_treeMap)
        {
            ret += e.Value;
        }
        return ret;
    }

    public TalentData Clone()
    {
        return new TalentData()
        {
            m_treeMap = new Dictionary<short, short>(m_treeMap),
        };
    }

    public void CloneFrom(TalentData source)
    {
        // A new dictionary is built, so later edits to either copy don't affect the other.
        m_treeMap = new Dictionary<short, short>(source.m_treeMap);
    }
}
