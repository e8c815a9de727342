/// <summary>
/// ORs fixed bits into the running integer, so bits already set stay set: current 0b0101 joined
/// with 0b0010 gives 0b0111. A CardAbility value is cast to its integer bits. The two-argument
/// constructor joins nothing until JoinNumber is set.
/// </summary>
public class Modifier_Join : Modifier
{
    private int m_joinNumber;
    public Modifier_Join(ModifierType type, BattleObject parent, int joinNumber) : base(type, parent)
    {
        m_joinNumber = joinNumber;
    }
    public Modifier_Join(ModifierType type, BattleObject parent, CardAbility joinAbility) : this(type, parent, (int)joinAbility)
    {
    }
    public Modifier_Join(ModifierType type, BattleObject parent) : this(type, parent, 0)
    {
    }


    protected override int ModifyIntegerImpl(int origNumber, int currNumber)
    {
        return currNumber | m_joinNumber;
    }

    public int JoinNumber
    {
        get { return m_joinNumber; }
        set { m_joinNumber = value; }
    }
}
