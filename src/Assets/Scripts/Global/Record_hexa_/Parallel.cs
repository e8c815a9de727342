/// <summary>
/// A caster's place whose ID is set to BP_Parallel.
/// </summary>
public class Parallel : Place
{
	public Parallel(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Parallel;
	}
}
