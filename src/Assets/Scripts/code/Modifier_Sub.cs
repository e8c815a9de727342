/// <summary>
/// Subtracts a fixed amount from the running number and clamps the result at a floor. Current 3
/// minus 5 with the default floor of 0 gives 0, while current 8 minus 5 gives 3. Only the amount
/// has a setter, so the floor is fixed at construction.
/// </summary>
public class Modifier_Sub : Modifier
{
    private float m_subNumber;
    private float m_minimum;
    public Modifier_Sub(ModifierType type, BattleObject parent, float subNumber, float minimum)
        : base(type, parent)
    {
        m_subNumber = subNumber;
        m_minimum = minimum;
    }
    public Modifier_Sub(ModifierType type, BattleObject parent, float subNumber)
        : base(type, parent)
    {
        m_subNumber = subNumber;
        m_minimum = 0.0f;
    }

    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return System.Math.Max(currNumber - m_subNumber, m_minimum);
    }

    public float SubNumber
    {
        get { return m_subNumber; }
        set { m_subNumber = value; }
    }
}
