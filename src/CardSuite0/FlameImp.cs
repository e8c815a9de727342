/*
 * Creature card with an empty constructor and no members of its own.
 */
using UnityEngine;

//火小鬼
public class FlameImp : Creature
{
	public FlameImp()
	{

	}
}
