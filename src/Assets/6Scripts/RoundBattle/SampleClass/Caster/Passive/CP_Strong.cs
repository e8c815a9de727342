/*
 * Cancels small damage to the owner by rewriting the pending life change before it is applied; the
 * threshold is taken from the first parameter.
 */
using System;

/*
 
    分析：
    1. 麻痹：受到小于nn的伤害时，伤害变为0
*/

/// <summary>
/// 麻痹
/// </summary>
public class CP_Strong : CasterPassive
{
    public CP_Strong()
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
        // Damage arrives as a negative amount, so it is negated for the test. With a threshold of
        // 50, a change of -30 becomes 0, while -50 or -80 pass unchanged. The passive registers
        // itself as an affecter only when it acts.
        if (((e.m_type & NumericType.NT_Damage) != 0) && (-e.m_currAmount < m_param01))
        {
            e.m_currAmount = 0;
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
        return new object[] { m_param01 };
    }
}
