/// <summary>
/// Replaces the running number with AssignNumber when it lies past CompareNumber, and otherwise
/// passes it through unchanged. With m_isLessThan set, values strictly below the threshold are
/// replaced; otherwise values strictly above it are. With compare 5 and assign 0 in less-than mode,
/// 3 becomes 0 while 5 and 7 stay. The direction is fixed at construction, while both numbers have
/// setters.
/// </summary>
public class Modifier_Assign : Modifier
{
    private float m_assignNumber;
    private float m_compareNumber;
    private bool m_isLessThan;
    public Modifier_Assign(ModifierType type, BattleObject parent, float assignNumber, float compareNumber, bool isLessThan)
        : base(type, parent)
    {
        m_assignNumber = assignNumber;
        m_compareNumber = compareNumber;
        m_isLessThan = isLessThan;
    }

    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        if (m_isLessThan)
        {
            return currNumber < m_compareNumber ? m_assignNumber : currNumber;
        }
        else
        {
            return currNumber > m_compareNumber ? m_assignNumber : currNumber;
        }
    }

    public float AssignNumber
    {
        get { return m_assignNumber; }
        set { m_assignNumber = value; }
    }
    public float CompareNumber
    {
        get { return m_compareNumber; }
        set { m_compareNumber = value; }
    }
}
