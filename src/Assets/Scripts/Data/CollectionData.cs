/*
 * Stores a set of int keys as a bitmap, 32 keys per uint word, and grows the word list only as far
 * as the highest key added.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class CollectionData
{
    [JsonProperty]
    public List<uint> m_compressedSet = new List<uint>();

    public bool AddKey(int key)
    {
        int index = ToIndex(key);
        while (m_compressedSet.Count <= index)
        {
            m_compressedSet.Add(0);
        }

        uint field = m_compressedSet[index];

        // Key 37 lands in word 1, bit 5, mask 32. If that bit is already set, AddKey returns false
        // and changes nothing.
        uint valueBit = (uint)(1 << ToValueBit(key));
        if ((field & valueBit) != 0)
            return false;

        m_compressedSet[index] = (field | valueBit);

        return true;
    }

    public bool ContainsKey(int key)
    {
        int index = ToIndex(key);
        // Keys beyond the stored words count as absent, and the list is not grown.
        if (m_compressedSet.Count > index)
        {
            uint field = (uint)m_compressedSet[index];

            uint valueBit = (uint)(1 << ToValueBit(key));
            return ((field & valueBit) != 0);
        }
        return false;
    }

    private int ToIndex(int key)
    {
        return key / 32;
    }

    private int ToValueBit(int key)
    {
        return key % 32;
    }

    public CollectionData Clone()
    {
        return new CollectionData() { m_compressedSet = new List<uint>(m_compressedSet) };
    }
}
