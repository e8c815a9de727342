/*
 * Plain creature that adds no behaviour beyond the base creature.
 */
using UnityEngine;

public class Boar : Creature
{
    public Boar()
	{
	}
}
