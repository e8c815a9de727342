/// <summary>
/// Adds a share of the original number to the running one. Original 10, current 15 and percentage
/// 0.2 give 15 + 2 = 17. The fraction can be changed through Percentage.
/// </summary>
public class Modifier_AddPercentage : Modifier
{
    protected float m_percentage;
    public Modifier_AddPercentage(ModifierType type, BattleObject parent, float percentage)
        : base(type, parent)
    {
        m_percentage = percentage;
    }

    protected override float ModifyNumberImpl(float origNumber, float currNumber)
    {
        return currNumber + (origNumber * m_percentage);
    }

    public float Percentage
    {
        get { return m_percentage; }
        set { m_percentage = value; }
    }
}
