/// <summary>
/// Adds m_addNumber to the running integer and ignores the original, so current 7 with 2 gives 9.
/// Built with two arguments, the amount starts at 0 until AddNumber is set.
/// </summary>
public class Modifier_AddInt : Modifier
{
    private int m_addNumber;
    public Modifier_AddInt(ModifierType type, BattleObject parent, int addNumber) : base(type, parent)
    {
        m_addNumber = addNumber;
    }
    public Modifier_AddInt(ModifierType type, BattleObject parent) : this(type, parent, 0)
    {
    }


    protected override int ModifyIntegerImpl(int origNumber, int currNumber)
    {
        return currNumber + m_addNumber;
    }

    public int AddNumber
    {
        get { return m_addNumber; }
        set { m_addNumber = value; }
    }
}
