/*
 * Creature card that sets two combined ability flags at construction.
 */
using UnityEngine;

//甲兽
public class Myrmidon : Creature
{
	public Myrmidon()
	{
		_SetAbility(CardAbility.CA_Block | CardAbility.CA_EarthHealing_I);
	}
}
