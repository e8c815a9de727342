/// <summary>
/// Shuffles library, ground and pile of each living caster the traversal yields, then runs the base
/// attack.
/// </summary>
public class WildWind : Sorcery
{
	public WildWind()
	{
	}

	protected override void CastImpl()
	{
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
		{
			if(!caster.m_dead)
			{
				caster.m_library.Shuffle();
				caster.m_ground.Shuffle();
				caster.m_pile.Shuffle();
			}
		}

		base.CastImpl();
	}
}
