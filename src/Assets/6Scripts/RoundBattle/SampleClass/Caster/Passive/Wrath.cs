/*
 * Keeps one additive attack modifier on the owner that applies only to Sorcery objects and starts
 * at zero. Each life change on the owner that lowers life through damage or loss raises the bonus
 * by FloorToInt(100 × multiplier) and refreshes the affected targets. The bonus therefore keeps
 * growing until deactivation drops the modifier. The displayed unit is the accumulated bonus, not
 * the per-hit step.
 */
using System;

/*
 
    分析：
    1. 愤怒：受到伤害时，魔法手牌的攻击力提升nn。
*/

/// <summary>
/// 愤怒
/// </summary>
public class Wrath : CasterPassive
{ 
    private Modifier_Add m_modifier;

    public Wrath()
    {
    }

    protected override void OnActivated()
    {
        m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcAttack, this, 0);
        m_modifier.m_checkDelegate = CheckSorcery;
        m_modifier.SetTarget(m_target);

        // 监听生命积分事件
        this.GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, new EventHandler(OnLifeChange), m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier.m_checkDelegate = null;
        m_modifier = null;

        // 取消监听生命积分事件
        this.GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this, m_target);
    }

    private bool CheckSorcery(BattleObject bo, ModifierType type)
    {
        return bo is Sorcery;
    }

    private Response OnLifeChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange e = (BattleEventDesc_LifeChange)eventDesc;
        var type = Macro.GetCompareNumericType(e.m_type);
        // A negative amount means life went down, so healing and gains are ignored.
        if (e.m_currAmount < 0)
        {
            // 损失生命、受到伤害的情况
            if (type == NumericType.NT_Damage || type == NumericType.NT_Lose)
            {
                // A multiplier of 0.1 adds 10 per hit, so three hits give an attack bonus of 30.
                m_modifier.AddNumber += GetAdditionalValue();
                m_modifier.InvalidateTargetsStatus();
            }
        }
        return Response.R_OK;
    }

    private int GetAdditionalValue()
    {
        return Utils.FloorToInt(m_multiplier * 100.0f);
    }

    public override object[] GetInsteadUnits()
    {
        // Reads the live modifier, so the value reflects the stacks gathered so far.
        return new object[] { m_modifier.AddNumber };
    }
}
