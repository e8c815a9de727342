/*
 * Creature card that only sets one ability flag when constructed.
 */
using UnityEngine;

//酸火甲虫
public class AcidFlameBeetle : Creature
{
	public AcidFlameBeetle()
	{
		_SetAbility(CardAbility.CA_NatureHealing_II);
	}
}
