/*
 * Enchantment whose effect on and off hooks both do nothing.
 */
using UnityEngine;

public class TGS2016_Stone : Enchantment
{
    public TGS2016_Stone()
    {
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}
