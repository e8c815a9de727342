/// <summary>
/// Sorcery that, after the base cast, gives the caster mana equal to its attack measured before
/// base.CastImpl runs; the AI counts that attack as gain.
/// </summary>
public class InnerFire : Sorcery
{
	public InnerFire()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		gainValue += CalcAttack();
		return 0;
	}
	protected override void CastImpl()
	{
		float amount = CalcAttack();
		base.CastImpl();
		GetCaster().GainManaBy(this, amount);
	}
}
