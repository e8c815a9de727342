/*
 * Enchantment whose effect on and off hooks both do nothing.
 */
using UnityEngine;

public class TGS2016_Thanks : Enchantment
{
    public TGS2016_Thanks()
    {
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}
