/// <summary>
/// No overrides: cast and after-cast placement both come from Sorcery.
/// </summary>
public class ShockLight : Sorcery
{
    public ShockLight()
    {
    }
}
