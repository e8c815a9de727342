/*
 
    分析：
    1. 怠惰：当敌方获得行动时，使其受到nn伤害。
*/

/// <summary>
/// 怠惰
/// </summary>
public class Sloth : CasterPassive
{
    public Sloth()
    {
    }

    protected override void OnActivated()
    {
        // 监听行动变化事件
        this.GetHandler().RegisterEvent(BattleEventType.BE_OnActionChange, this, OnActionChange);
    }

    protected override void OnDeactivated()
    {
        // 取消监听行动变化事件
        this.GetHandler().UnregisterEvent(BattleEventType.BE_OnActionChange, this);
    }

    private Response OnActionChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_ActionChange e = (BattleEventDesc_ActionChange)eventDesc;
        // Only casters on a different team from the owner are hit, and only when the change is
        // positive and flagged as a gain. The invoker is cast directly to Caster.
        if ((m_target.m_team.m_teamID != ((Caster)invoker).m_team.m_teamID) && (e.m_currAmount > 0.0f) && Macro.IsNumericType(e.m_type, NumericType.NT_Gain))
        {
            ((Caster)invoker).DamageLifeBy(this, GetAdditionalValue());
        }
        return Response.R_OK;
    }

    private int GetAdditionalValue()
    {
        // A multiplier of 0.3 gives FloorToInt(30) = 30 damage for each gain.
        return Utils.FloorToInt(m_multiplier * 100.0f);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}
