/*
 
    分析：
   1. 伤害：自己每个回合开始时，受到伤害
*/

/// <summary>
/// 伤害
/// </summary>
public class Damage : CasterPassive
{
    public Damage()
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

    /// <summary>
    /// At each turn start this deals Floor(60 × multiplier) damage to whatever TargetCaster picks
    /// for TT_Damage; the pick may be a caster or a card, and any other result receives nothing.
    /// </summary>
    private Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        float amount = GetAdditionalValue();
        // GetTarget resolves the side to aim at from the owner, and TargetCaster then lets that
        // side choose the actual receiver.
        var target = GetHandler().m_battleController.GetTarget(m_target);
        var to = target.TargetCaster(this, TargetType.TT_Damage);
        if (to is Caster)
        {
            ((Caster)to).DamageLifeBy(this, amount);
        }
        else if (to is Card)
        {
            ((Card)to).DamageLifeBy(this, amount);
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 1.5 gives 90. GetInsteadUnits repeats the same formula for display, and
        // GetGainValue reports nothing.
        return Utils.Floor(60 * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 60) };
    }
}
