using UnityEngine;
using System.Collections.Generic;

public abstract class Creature : Card
{
    public float m_lifeCost { get; private set; }

    public Creature()
    {

    }

    public override void Initialize(PropertyField field)
    {
        base.Initialize(field);
        // This is set after base.Initialize, so every creature's life cost is 50 regardless of the
        // property field.
        m_lifeCost = 50.0f;
    }

    protected override void AttackImpl(List<BattleObject> targets)
    {
        //notice that all creatures have costs attack action in the end.
        base.AttackImpl(targets);
        // The creature itself is the source of its own life loss, and that loss is applied after
        // the base attack resolves.
        LoseLifeBy(this, m_lifeCost);
    }
}
