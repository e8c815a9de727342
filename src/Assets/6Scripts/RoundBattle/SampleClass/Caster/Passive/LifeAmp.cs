/*
 
    分析：
    1. 生命增幅：自己初始生命增加nnn
*/

/// <summary>
/// 生命增幅
/// </summary>
public class LifeAmp : CasterPassive
{
    public LifeAmp()
    {
    }

    /// <summary>
    /// Raises initial life once at setup, so the activation hooks do nothing; a multiplier of 0.25
    /// adds Floor(250) = 250.
    /// </summary>
    public override void Setup(Caster target, float multiplier, int param01, int param02)
    {
        m_multiplier = multiplier;
        var amount = Utils.Floor(1000 * multiplier);
        target.ModifyInitLife(this, amount);
    }

    protected override void OnActivated()
    {
    }

    protected override void OnDeactivated()
    {
    }
}
