/*
 * Enchantment whose effect on and off hooks both do nothing.
 */
using UnityEngine;

public class TGS2016_Gold : Enchantment
{
    public TGS2016_Gold()
    {
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}
