/*
 * Holds one card's table data, from stats and element to draw weight and text, and builds its full
 * explanation text from referenced IDs.
 */
using System;
using System.Collections.Generic;

public class PropertyField
{
    public int m_id;
    public int m_raceID;
    public string m_name;
    public string m_race;
    public float m_attack;
    public float m_cost;
    public float m_value;
    public float m_life;
    public float m_goal;
    public CardElement m_element;
    public CardType m_type;
    public CardRarity m_rarity;
    public bool m_castable;
    public bool m_cyclable;
    public bool m_attackable;
    /// <summary>
    /// This is the draw weight that Drawer reads when it builds its weighted lists.
    /// </summary>
    public Int16 m_probability;
    public string m_description;
    public string m_condition;
    public string m_className;
    public List<int> m_explanationIDList;
    public string m_story;

    public PropertyField() { }

    /// <summary>
    /// Looks each ID up in DB_Explanation and silently skips unknown ones. Every found entry ends
    /// with two newlines, so a non-empty result has a trailing blank line.
    /// </summary>
    public string GetFullExplanation()
    {
        var str = string.Empty;
        foreach (var id in m_explanationIDList)
        {
            string eStr;
            if (DB_Explanation.ExplanationTable.TryGetValue(id, out eStr))
            {
                str += eStr + "\n\n";
            }
        }
        return str;
    }
}
