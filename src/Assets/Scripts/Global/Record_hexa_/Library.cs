public class Library : Place
{
	public Library(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Library;
	}
}
