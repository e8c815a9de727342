/*
 
    分析：
    1. 活力：每回合行动获取量增加1
*/

/// <summary>
/// 活力
/// </summary>
public class Vigorous : CasterPassive
{
    public Vigorous()
    {
    }

    /// <summary>
    /// Raises the owner's per-turn action gain once at setup, so activation does nothing; a
    /// multiplier of 0.5 adds Floor(50) = 50.
    /// </summary>
    public override void Setup(Caster target, float multiplier, int param01, int param02)
    {
        m_multiplier = multiplier;
        target.ModifyActionGain(this, Utils.Floor(100 * multiplier));
    }

    protected override void OnActivated()
    {
    }

    protected override void OnDeactivated()
    {
    }
}
