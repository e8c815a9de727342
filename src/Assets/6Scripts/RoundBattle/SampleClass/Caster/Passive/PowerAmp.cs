/*
 
    分析：
    1. 每个回合开始时，魔力增加100
*/

/// <summary>
/// 魔力增幅
/// </summary>
public class PowerAmp : CasterPassive
{
    public PowerAmp()
    {
    }

    protected override void OnActivated()
    {
        EventHandler handler = OnBeginTurn;
        // The handler stays registered until deactivation, so it runs on every turn-start event
        // delivered for the owner.
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, m_target);
    }

    /// <summary>
    /// Adds Floor(100 × multiplier) mana to the owner, so a multiplier of 0.75 gives 75. The
    /// display units use the same formula, and no AI gain value is overridden here.
    /// </summary>
    private Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        float amount = GetAdditionalValue();
        m_target.GainManaBy(this, amount);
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
