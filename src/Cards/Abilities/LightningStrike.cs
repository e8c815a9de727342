/// <summary>
/// Plain Sorcery subclass; its cast just runs the inherited Attack.
/// </summary>
public class LightningStrike : Sorcery
{
    public LightningStrike()
    {
    }
}
