/// <summary>
/// Sorcery with no overrides; casting it runs only Sorcery's Attack.
/// </summary>
public class EssenceOfNature : Sorcery
{
    public EssenceOfNature()
    {
    }
}
