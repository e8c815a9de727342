/*
 * Plain creature with no behaviour beyond what the base creature provides.
 */
using UnityEngine;

public class Hound : Creature
{
    public Hound()
	{
	}
}
