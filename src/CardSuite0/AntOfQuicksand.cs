/*
 * Creature card with an empty constructor and no members of its own.
 */
using UnityEngine;

//流沙蚁
public class AntOfQuicksand : Creature
{
	public AntOfQuicksand()
	{
	}
}
