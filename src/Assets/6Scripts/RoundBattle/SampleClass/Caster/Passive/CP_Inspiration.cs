/*
 * At each turn start this rolls the battle RNG and, on success, moves up to the first parameter's
 * number of cards from the front of the owner's pile through PlaceLibrary.
 */
using System;

/*
 
    分析：
    1. 灵感：每个回合开始时，有概率抽nn张牌
*/

/// <summary>
/// 灵感
/// </summary>
public class CP_Inspiration : CasterPassive
{
    public CP_Inspiration()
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
            double luckyVal = GetHandler().m_battleController.GetRNG().NextDouble();
            // NextDouble lies in [0, 1), so the multiplier acts as the chance: 0.3 succeeds 30% of
            // the time, 0 never succeeds, and 1 or more always succeeds.
            if (luckyVal < m_multiplier)
            {
                // Count is checked before each move, so the loop ends early once the pile is
                // empty.
                for (int index = 0; index < m_param01 && m_target.m_pile.m_cards.Count > 0; ++index)
                {
                    m_target.m_pile.m_cards.First.Value.PlaceLibrary();
                }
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
        return new object[] { Utils.FloorToInt(m_multiplier * 100), m_param01 };
    }
}
