/*
 * Enchantment with empty effect on and effect off hooks.
 */
using UnityEngine;

public class TGS2016_TShirt : Enchantment
{
    public TGS2016_TShirt()
    {
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}
