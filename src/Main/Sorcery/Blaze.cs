/// <summary>
/// Sorcery with no overrides; it behaves exactly as the Sorcery base.
/// </summary>
public class Blaze : Sorcery
{
	public Blaze()
	{
	}
}
