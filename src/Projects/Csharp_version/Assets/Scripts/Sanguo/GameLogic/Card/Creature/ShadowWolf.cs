/*
 * Creature whose activation and deactivation overrides only call the base creature behaviour.
 */
using UnityEngine;

public class ShadowWolf : Creature
{
    public ShadowWolf()
	{
	}

    protected override void OnActivated()
    {
        base.OnActivated();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
    }
}
