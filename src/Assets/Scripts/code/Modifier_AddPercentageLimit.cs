/*
 * Adds a share of the original number like Modifier_AddPercentage, then takes the larger of that
 * sum and m_limit, so the result never drops below the limit. Original 10, current 5, percentage
 * -0.8 and limit 0 give max(-3, 0) = 0. Without a limit argument, the floor is 0.
 */
using System;
using System.Linq;

public class Modifier_AddPercentageLimit : Modifier_AddPercentage
{
    protected float m_limit;
    public Modifier_AddPercentageLimit(ModifierType type, BattleObject parent, float percentage) 
        : base(type, parent, percentage)
    { 
        m_limit = 0.0f;
    }
    public Modifier_AddPercentageLimit(ModifierType type, BattleObject parent, float percentage, float limit)
        : base(type, parent, percentage)
    {
        m_limit = limit;
    }

    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return Math.Max(currNumber + (origNumber * m_percentage), m_limit);
    }
}
