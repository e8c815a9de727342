/*
 
    分析：
    1. 急袭：每回合行动获取量增加nn%
*/

/// <summary>
/// 急袭
/// </summary>
public class Assault : CasterPassive
{
    public Assault()
    {
    }

    public override void Setup(Caster target, float multiplier, int param01, int param02)
    {
        m_multiplier = multiplier;
        // Applied once at setup, not on activation; multiplier 0.25 adds 100 initial action.
        target.ModifyInitAction(this, Utils.Floor(400 * multiplier));
    }

    protected override void OnActivated()
    {
    }

    protected override void OnDeactivated()
    {
    }
}
