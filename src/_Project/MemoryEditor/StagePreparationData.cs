/// <summary>
/// Carries a single player slot index and has no other state or logic.
/// </summary>
public class StagePreparationData
{
    public int m_playerSlot;

    public StagePreparationData()
    {
    }
}
