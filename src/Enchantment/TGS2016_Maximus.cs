/*
 * Enchantment with empty effect on and effect off hooks.
 */
using UnityEngine;

public class TGS2016_Maximus : Enchantment
{
    public TGS2016_Maximus()
    {
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}
