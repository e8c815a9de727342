/*
 * Creature card with an empty constructor and no members of its own.
 */
using UnityEngine;

//城隍
public class Chenghuang : Creature
{
	public Chenghuang()
	{
	}
}
