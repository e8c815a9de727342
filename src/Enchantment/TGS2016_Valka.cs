/*
 * Enchantment with empty effect on and effect off hooks.
 */
using UnityEngine;

public class TGS2016_Valka : Enchantment
{
    public TGS2016_Valka()
    {
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}
