/*
 * Creature whose only addition is the Eternal ability, set at construction.
 */
using UnityEngine;

public class ManaBeast : Creature
{
    public ManaBeast()
	{
		_SetAbility(CardAbility.CA_Eternal);
	}
}
