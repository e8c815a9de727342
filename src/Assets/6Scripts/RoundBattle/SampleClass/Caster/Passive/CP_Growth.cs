/*
 * At the owner's first turn start this creates one enrage effect on the owner, and at each later
 * turn start it raises that same effect's multiplier instead of adding new effects, so the
 * strength grows linearly with the turns seen.
 */
using System;

/*
 
    分析：
    1. 成长：每个回合开始时，永久获得激怒
*/

/// <summary>
/// 成长
/// </summary>
public class CP_Growth : CasterPassive
{
    private EnrageEffect m_effect;

    /// <summary>
    /// Counts the turn starts seen since the effect was created; it is reset to 1 only when the
    /// effect is first built.
    /// </summary>
    private float m_turns;

    public CP_Growth()
    {
    }

    protected override void OnActivated()
    {
        EventHandler handler = OnBeginTurn;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, m_target);
    }

    private Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (null != m_target)
        {
            if (null == m_effect)
            {
                m_turns = 1;

                m_effect = new EnrageEffect(this, m_multiplier);
                m_effect.SetTarget(m_target);
            }
            else
            {
                m_turns += 1;

                // On turn three the multiplier becomes three times the base. The UI status is
                // refreshed because the existing effect is changed in place.
                m_effect.Multiplier = m_multiplier * m_turns;
                m_target.InvalidateUIStatus();
            }
        }
        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.FloorToInt(m_multiplier * 100) };
    }
}
