/// <summary>
/// Forces a flag to the stored value and ignores both incoming flags. The Flag property can change
/// that value later.
/// </summary>
public class Modifier_Flag : Modifier
{
    private bool m_flag;
    public Modifier_Flag(ModifierType type, BattleObject parent, bool flag)
        : base(type, parent)
    {
        m_flag = flag;
    }

    protected override bool ModifyFlagImpl(bool origFlag, bool currFlag)
    {
        return m_flag;
    }

    public bool Flag
    {
        get { return m_flag; }
        set { m_flag = value; }
    }
}
