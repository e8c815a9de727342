/// <summary>
/// A caster's place whose ID is set to BP_Pile.
/// </summary>
public class Pile : Place
{
	public Pile(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Pile;
	}
}
