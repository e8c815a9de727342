/// <summary>
/// Sorcery that, when cast, attaches a CallOfNatureEffect to its own caster before the base attack;
/// its AI estimate adds nothing.
/// </summary>
public class CallOfNature : Sorcery
{
    public CallOfNature()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        return 0;
    }

    protected override void CastImpl()
    {
        CallOfNatureEffect of = new CallOfNatureEffect(this);
        of.SetTarget(GetCaster());
        base.CastImpl();
    }
}
