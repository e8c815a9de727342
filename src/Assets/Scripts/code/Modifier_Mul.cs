/// <summary>
/// Multiplies the running number by MulNumber and ignores the original value. Current 12 with 1.5
/// gives 18, and a factor of 0 makes the result 0.
/// </summary>
public class Modifier_Mul : Modifier
{
    private float m_mulNumber;
    public Modifier_Mul(ModifierType type, BattleObject parent, float mulNumber) : base(type, parent)
    {
        m_mulNumber = mulNumber;
    }


    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return currNumber * m_mulNumber;
    }

    public float MulNumber
    {
        get { return m_mulNumber; }
        set { m_mulNumber = value; }
    }
}
