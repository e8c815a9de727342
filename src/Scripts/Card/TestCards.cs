/// <summary>
/// Minimal card subclasses, one for each kind: creature, enchantment, ritual, sorcery and trap.
/// Their hooks are empty and they add no behaviour of their own, except that TestEnchantment gives
/// itself the CA_Absorb ability in its constructor.
/// </summary>
public class TestCreature : Creature
{
    public TestCreature()
        : base()
    {
    }
}

public class TestEnchantment : Enchantment
{
    public TestEnchantment()
        : base()
    {
        _SetAbility(CardAbility.CA_Absorb);
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}

public class TestRitual : Ritual
{
    public TestRitual()
        : base()
    {
    }

    protected override void RegisterCondition()
    {

    }

    protected override void UnregisterCondition()
    {

    }
}

public class TestSorcery : Sorcery
{
    public TestSorcery()
        : base()
    {

    }
}

public class TestTrap : Trap
{
    public TestTrap()
        : base()
    {
    }

    protected override void RegisterCondition()
    {

    }

    protected override void UnregisterCondition()
    {

    }
}
