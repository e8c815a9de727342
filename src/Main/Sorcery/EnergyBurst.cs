/*
 * Casting EnergyBurst attaches EnergyBurstEffect to the caster. A Modifier_Mul then doubles the
 * attack calculation for Sorcery objects in the caster's hand. After each play (BE_AfterPlay) the
 * effect disposes itself unless the played card is its own source, so the doubling lasts until
 * another card is played. The AI hook counts a gain only while the caster already carries the
 * effect, using the average attack of the sorceries in hand.
 */
using System;

public class EnergyBurstEffect : Effect
{
	private Modifier_Mul m_modifier;

	public EnergyBurstEffect(BattleObject source) : base(source)
	{
	}

	protected override void EffectOnImpl(BattleObject attachedTarget)
	{
		if (attachedTarget is Caster)
		{
			EventHandler handler = new EventHandler(BeforePlay);
			GetHandler().RegisterEvent(BattleEventType.BE_AfterPlay, this, handler, attachedTarget);

			m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcAttack, this, 2);
			m_modifier.m_checkDelegate = CheckSorcery;
			m_modifier.SetTarget(((Caster)attachedTarget).m_hand);
		}
		else
		{
			Dispose();
		}
	}

	/// <summary>
	/// The null check makes removal do nothing when the effect never attached to a caster.
	/// </summary>
	protected override void EffectOffImpl(BattleObject detachedTarget)
	{
		if (m_modifier != null)
		{
			GetHandler().UnregisterEvent(BattleEventType.BE_AfterPlay, this);

			m_modifier.Dispose();
			m_modifier.m_checkDelegate = null;
			m_modifier = null;
		}
	}

	private bool CheckSorcery(BattleObject bo, ModifierType type)
	{
		return bo is Sorcery;
	}

	/// <summary>
	/// The handler is taken from the first target and is null while the effect has no targets.
	/// </summary>
	public override BattleHandler GetHandler()
	{
		return m_targets.Count > 0 ? m_targets[0].GetHandler() : null;
	}

	private Response BeforePlay(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		BattleEventDesc_CardUsing desc = (BattleEventDesc_CardUsing)eventDesc;
		Card usedCard = desc.m_usedCard;
		if (usedCard != m_source)
		{
			Dispose();
		}
		return Response.R_OK;
	}
}
public class EnergyBurst : Sorcery
{
	public EnergyBurst()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		if (caster.GetAttachment<EnergyBurstEffect>() != null)
		{
			float attack = 0;
			float amount = 0;
			foreach (Card each in caster.m_hand.m_cards)
			{
				if (each.GetProperty().m_type == CardType.CT_Sorcery)
				{
					amount++;
					attack += each.CalcAttack();
				}
			}
			// Average sorcery attack in hand, e.g. attacks 40 and 60 give 50, before conversion to
			// a gain value.
			attack /= amount;
			attack = AI_Parameter.GetInstance().ManaLifeTransfer(attack, caster.m_aiWatcher.m_manaLifeTransferRate, true);
			gainValue += attack;
		}
		return 0;
	}

	protected override void CastImpl()
	{
		EnergyBurstEffect effect = new EnergyBurstEffect(this);
		effect.SetTarget(GetCaster());
		base.CastImpl();
	}
}
