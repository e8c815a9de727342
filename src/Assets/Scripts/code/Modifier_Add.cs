/// <summary>
/// Adds a fixed amount to the running number and ignores the original value, so current 10 with
/// AddNumber 3 gives 13. The two-argument constructor starts the amount at 0, and AddNumber can
/// change it later.
/// </summary>
public class Modifier_Add : Modifier
{
    private float m_addNumber;
    public Modifier_Add(ModifierType type, BattleObject parent, float addNumber) : base(type, parent)
    {
        m_addNumber = addNumber;
    }
    public Modifier_Add(ModifierType type, BattleObject parent) : this(type, parent, 0f)
    {
    }


    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return currNumber + m_addNumber;
    }

    public float AddNumber
    {
        get { return m_addNumber; }
        set { m_addNumber = value; }
    }
}
