/*
 * Shrinks each pending life loss of the owner by a fraction equal to the multiplier, and shows
 * that fraction as a whole percentage.
 */
using System;

/*
 
    分析：
    1. 意志：损失生命时，损失的量减少
*/

/// <summary>
/// 意志
/// </summary>
public class CP_Willpower : CasterPassive
{
    public CP_Willpower()
    {
    }

    protected override void OnActivated()
    {
        EventHandler handler = OnDamaged;
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this, m_target);
    }

    private Response OnDamaged(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange e = eventDesc as BattleEventDesc_LifeChange;
        // Only changes flagged as loss are scaled. With a multiplier of 0.2, a change of -100
        // becomes -80, and a multiplier of 1 zeroes it. The passive records itself as an affecter
        // of the event.
        if ((e.m_type & NumericType.NT_Lose) != 0)
        {
            e.m_currAmount *= 1.0f - m_multiplier;
            e.AddAffecter(this, Response.R_OK);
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
