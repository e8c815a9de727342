/// <summary>
/// A caster's place whose ID is set to BP_Nether.
/// </summary>
public class Nether : Place
{
	public Nether(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Nether;
	}
}
