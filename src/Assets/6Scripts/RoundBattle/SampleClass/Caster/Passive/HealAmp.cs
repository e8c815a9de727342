/*
 * At each turn start this heals, by Floor(100 × multiplier), the battle member that has lost the
 * most life, measured as initial life minus current life.
 */
using System;

/*
 
    分析：
    1. 治疗增幅：每个回合开始，令损失生命的成员恢复nnn生命
*/

/// <summary>
/// 治疗增幅
/// </summary>
public class HealAmp : CasterPassive
{
    public HealAmp()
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
        float amount = GetAdditionalValue();
        BattleController battle = GetHandler().m_battleController;
        // The owner is the default recipient, so the owner is healed when no member has lost
        // strictly more.
        float losed = m_target.m_initLife - m_target.m_life;
        Caster recipient = m_target;
        for (int i = 0, icnt = battle.GetMemberCount(); i < icnt; ++i)
        {
            Caster caster = battle.GetMember(i);
            float tmp = caster.m_initLife - caster.m_life;
            // The strict comparison keeps the earlier member on ties: if the members at index 1
            // and 2 have both lost 300 while the owner lost 100, index 1 is healed. GainLifeBy is
            // still called when nobody has lost life.
            if (tmp > losed)
            {
                recipient = caster;
                losed = tmp;
            }
        }
        recipient.GainLifeBy(this, amount);
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        return Utils.Floor(100 * m_multiplier);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}
