/// <summary>
/// A caster's place whose ID is set to BP_Hand.
/// </summary>
public class Hand : Place
{
	public Hand(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Hand;
	}
}
