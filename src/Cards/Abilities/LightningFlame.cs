/// <summary>
/// Adds nothing to Sorcery, so its cast is the base Attack.
/// </summary>
public class LightningFlame : Sorcery
{
    public LightningFlame()
    {
    }
}
