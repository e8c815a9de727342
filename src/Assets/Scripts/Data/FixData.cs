/*
 * Describes one combatant's battle setup: deck or fixed deck, name, portrait, step data, starting
 * life, mana and action, and the passive packs that come from jewelry. m_passiveEffective is a
 * derived list kept in the same order as m_passivePackList. It is not serialized and must be
 * rebuilt by RecomputePassiveEffective whenever the packs change, as Clone and
 * CharacterData.ConvertToFixData both do.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class FixData
{
    public struct PassivePack
    {
        public short m_passiveID;
        public int m_level;
        public int m_param01;
        public int m_param02;
    }

    public DeckData m_deck;
    public DeckListData m_fixDeck;
    public string m_name;
    public string m_portrait;

    public StepData m_steps;
    public float m_initLife;
    public float m_initMana;
    public float m_initAction;
    public float m_actionGainPerTurn;

    public List<PassivePack> m_passivePackList = new List<PassivePack>();
    [JsonIgnore]
    public List<float> m_passiveEffective = new List<float>();

    public FixData()
    {
        m_deck = new DeckData();
        // Defaults when nothing else is set: life 1000 and 100 action per turn, while mana and
        // starting action stay 0.
        m_initLife = 1000;
        m_actionGainPerTurn = 100;
        m_name = string.Empty;
        m_portrait = string.Empty;
    }

    public FixData Clone()
    {
        FixData fixData = new FixData();

        fixData.m_deck = m_deck.Clone();
        fixData.m_fixDeck = m_fixDeck == null ? null : m_fixDeck.Clone();
        fixData.m_steps = m_steps == null ? null : m_steps.Clone();
        fixData.m_initLife = m_initLife;
        fixData.m_initMana = m_initMana;
        fixData.m_initAction = m_initAction;
        fixData.m_actionGainPerTurn = m_actionGainPerTurn;
        fixData.m_name = string.Copy(m_name);
        fixData.m_portrait = string.Copy(m_portrait);
        foreach (var obj in m_passivePackList)
        {
            // PassivePack is a struct, so each entry is copied by value.
            fixData.m_passivePackList.Add(obj);
        }
        fixData.RecomputePassiveEffective();

        return fixData;
    }

    public static void ComputePassiveEffective(List<PassivePack> pack, ref List<float> effectiveList)
    {
        Dictionary<int, int> elemSlotCountMap = new Dictionary<int, int>();
        foreach (PassivePack packval in pack)
        {
            if (DB_Passive.PassiveMap.ContainsKey(packval.m_passiveID))
            {
                PassiveField passiveField = DB_Passive.PassiveMap[packval.m_passiveID];

                CardElement elem = passiveField.m_element;
                PassiveSlot slot = passiveField.m_slot;

                // Groups passives by slot and element, with the slot in the upper 16 bits and the
                // element in the lower ones.
                int key = (((int)slot << 16)) + (int)elem;

                if (elemSlotCountMap.ContainsKey(key))
                {
                    elemSlotCountMap[key] += packval.m_level;
                }
                else
                {
                    elemSlotCountMap.Add(key, packval.m_level);
                }
            }
        }

        effectiveList.Clear();
        foreach (PassivePack packval in pack)
        {
            if (DB_Passive.PassiveMap.ContainsKey(packval.m_passiveID))
            {
                PassiveField passiveField = DB_Passive.PassiveMap[packval.m_passiveID];

                CardElement elem = passiveField.m_element;
                PassiveSlot slot = passiveField.m_slot;
                int key = (((int)slot << 16)) + (int)elem;
                int totalLevelNumber = elemSlotCountMap[key];

                float originEffective = DB_Curve.GetPassiveMultiplierByLevel(totalLevelNumber, passiveField.m_multiplier, passiveField.m_decrementPower);
                // Each pack gets the share of its group's combined multiplier that matches its
                // share of the group's levels, kept to two decimals by Functions.Floor on a ×100
                // scale. With levels 1 and 3 and a curve value of 2.0 for total 4, the packs get
                // 0.5 and 1.5. Max(total,1) avoids dividing by zero when the levels sum to 0.
                float scaledEffective = Functions.Floor((originEffective + Settings.EPSILON) * packval.m_level / Utils.Max(totalLevelNumber, 1) * 100) / 100;

                effectiveList.Add(scaledEffective);
            }
            else
            {
                // Unknown passive ids still add a 0 so the indices stay aligned with the pack
                // list.
                effectiveList.Add(0);
            }
        }
    }

    public void RecomputePassiveEffective()
    {
        ComputePassiveEffective(m_passivePackList, ref m_passiveEffective);
    }
}
