/*
 
    分析：
    1. 魔力增幅：自己初始魔力增加nnn
*/

/// <summary>
/// 魔力增幅
/// </summary>
public class ManaAmp : CasterPassive
{
    public ManaAmp()
    {
    }

    /// <summary>
    /// Raises initial mana once at setup, and nothing is registered on activation; a multiplier of
    /// 0.5 adds Floor(350) = 350.
    /// </summary>
    public override void Setup(Caster target, float multiplier, int param01, int param02)
    {
        m_multiplier = multiplier;
        var amount = Utils.Floor(700 * multiplier);
        target.ModifyInitMana(this, amount);
    }

    protected override void OnActivated()
    {
    }

    protected override void OnDeactivated()
    {
    }
}
