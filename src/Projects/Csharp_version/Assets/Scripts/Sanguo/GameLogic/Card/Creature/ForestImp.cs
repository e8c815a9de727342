/*
 * Creature whose only addition is the Immortal ability, set at construction.
 */
using UnityEngine;

public class ForestImp : Creature
{
    public ForestImp()
	{
        _SetAbility(CardAbility.CA_Immortal);
	}

}
