/*
 * Creature with two healing abilities that, after dying, goes straight to the nether.
 */
using UnityEngine;

public class AshWalker : Creature
{
    public AshWalker()
	{
		_SetAbility(CardAbility.CA_NatureHealing_II | CardAbility.CA_FireHealing_II);
	}
   
	protected override Response ToPlaceAfterDead()
	{
		return ToNetherDirectly(this);
	}
}
