/// <summary>
/// Sorcery that attacks twice per cast, so its AI attack gain is doubled.
/// </summary>
public class FlameBreath : Sorcery
{
	public FlameBreath()
	{
	}

	public override void OnGainValueCalculate(ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
	{
		gainAttack *= 2;
	}

	protected override void CastImpl()
	{
		Attack();
		Attack();
	}
}
