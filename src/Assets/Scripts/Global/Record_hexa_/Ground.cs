/// <summary>
/// A caster's place whose ID is set to BP_Ground.
/// </summary>
public class Ground : Place
{
	public Ground(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Ground;
	}
}
