/*
 
    分析：
    1. 地质力场：回合结束时，召唤子被动
*/

/// <summary>
/// 地质力场
/// </summary>
public class StrataField : CasterPassive
{
    public StrataField()
    {
    }

    protected override void OnActivated()
    {
        // 监听回合结束事件
        EventHandler handler = OnEndTurn;
        this.GetHandler().RegisterEvent(BattleEventType.BE_OnEndTurn, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        // 取消监听回合结束事件
        this.GetHandler().UnregisterEvent(BattleEventType.BE_OnEndTurn, this, m_target);
    }

    /// <summary>
    /// At each end-of-turn event for the owner, this summons a permanent through the handler with
    /// id 163 and this passive as the source, so one summon happens per turn end.
    /// </summary>
    private Response OnEndTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // The null check skips the summon when the passive has no owner.
        if (null != m_target)
        {
            GetHandler().SummonPermanent(m_target, 163, this);
        }
        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // Reports no AI gain for any card or priority type.
        return 0.0f;
    }
}
