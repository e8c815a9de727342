/*
 * Adds a fixed amount like Modifier_Add, then caps the result at m_limit through Math.Min. Current
 * 8, add 5 and limit 10 give 10. Built without a limit, m_limit is 0, so any result above 0
 * becomes 0.
 */
using System;
using System.Linq;

public class Modifier_AddLimit : Modifier_Add
{
    private float m_limit;
    public Modifier_AddLimit(ModifierType type, BattleObject parent, float addNumber)
        : base(type, parent, addNumber)
    {
        m_limit = 0.0f;
    }
    public Modifier_AddLimit(ModifierType type, BattleObject parent, float addNumber, float limit)
        : base(type, parent, addNumber)
    {
        m_limit = limit;
    }

    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return Math.Min(currNumber + AddNumber, m_limit);
    }
}
