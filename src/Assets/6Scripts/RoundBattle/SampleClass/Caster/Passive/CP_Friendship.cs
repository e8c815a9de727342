/*
 * When the owner's before-death event fires, this passive gives an enrage effect to the first
 * living teammate found in the team's caster list. The effect's strength is ten times the
 * multiplier, and its duration comes from the first parameter. GetInsteadUnits reports the
 * multiplier scaled by 1000 together with that duration, so a multiplier of 0.02 shows 20 and
 * gives an enrage strength of 0.2.
 */
using System;

/*
 
    分析：
    1. 交情：有其他成员死亡时，使另一个成员获得激怒
*/

/// <summary>
/// 交情
/// </summary>
public class CP_Friendship : CasterPassive
{
    public CP_Friendship()
    {
    }

    protected override void OnActivated()
    {
        EventHandler handler = OnDead;
        GetHandler().RegisterEvent(BattleEventType.BE_BeforeDead, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_BeforeDead, this, m_target);
    }

    private Response OnDead(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (null != m_target)
        {
            Caster other = null;
            // Teammates are checked in list order and only the first match is used; if every
            // teammate is dead or the owner has none, nothing is applied.
            foreach (Caster bo in m_target.m_team.m_casters)
            {
                if (bo != m_target && !bo.m_dead)
                {
                    other = bo;
                    break;
                }
            }

            if (null != other)
            {
                // 给另外的仆人挂上激怒
                EnrageEffect enrage = new EnrageEffect(this, (m_multiplier * 10.0f));
                enrage.SetTarget(other);
                enrage.SetTurnLimit(m_param01);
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
        return new object[] { Utils.FloorToInt(m_multiplier * 1000), m_param01 };
    }
}
