/// <summary>
/// Sorcery that sends the first ritual on the target's ground to the nether and damages the target
/// caster by that ritual's calculated cost, which is read before the card leaves. The AI values
/// this as the ritual's basic cast spend plus its cost converted as caster life loss.
/// </summary>
public class VoidBlaze : Sorcery
{
	public VoidBlaze()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Card card = FindATarget();
		if (card != null)
		{
			AI_Parameter ai = AI_Parameter.GetInstance();
			float spend = ai.GetBasicCastSpend(card.GetProperty());
			float gain = ai.ManaLifeTransfer(ai.GetLifeInfluence(card.CalcCost(), true), GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
			gainValue += gain + spend;
		}
		return 0;
	}
	protected Card FindATarget()
	{
		Caster target = GetTarget();

		foreach (Card card in target.m_ground.m_cards)
		{
			if (card.GetProperty().m_type == CardType.CT_Ritual)
			{
				return card;
			}
		}
		return null;
	}
	protected override void CastImpl()
	{
		Card card = FindATarget();
		if (card != null)
		{
			float damage = card.CalcCost();
			card.ToNetherDirectly(this);
			DealDamageTo(GetTarget(), damage);
		}
		base.CastImpl();
	}
}
