/*
 * Creature with water healing that counts the other earth-element cards on its caster's ground and
 * gains Absorb while that count is positive. The count is rebuilt from the ground on activation
 * and caster change, and updated by place-change events. The Absorb modifier on itself and a
 * gain-value modifier on the hand both read the count through the same check.
 */
using UnityEngine;
using System;

//芝士菌姬
public class MistCanji : Creature
{
	/// <summary>
	/// Number of other ground cards with the earth bit. It goes up by 1 when such a card enters the
	/// ground and down by 1 when one leaves; this card is never counted.
	/// </summary>
	int m_countEarth;
	Modifier_Join m_modifierAbsorb;
	Modifier_Add m_modGainValueEarth;
	public MistCanji()
	{
		_SetAbility(CardAbility.CA_WaterHealing_I);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		AICasterWatcher watcher = caster.m_aiWatcher;
		AI_Parameter ai = AI_Parameter.GetInstance();
		float lifeCycle = ai.GetLifeCycle(this);
		float value = 0.0f;
		CardElement element;
		foreach (Card c in caster.m_ground.m_cards)
		{
			element = c.CalcElement();
			if ((element & CardElement.CE_Earth) != 0)
				value += 1.0f;
		}
		float targetInfluence = 1.0f;
		if (value > 0)
			targetInfluence = ((float)(watcher.GetElementsAmount(CardElement.CE_Earth) / watcher.m_totalCardAmount) * watcher.m_castTimesPR) * lifeCycle;
		value = ai.GetJoinAbilityGainValue(this, CardAbility.CA_Absorb) * targetInfluence;
		gainValue += value;
		return 0;
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		EventHandler func = new EventHandler(CheckGroundElement);
		GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, func);
		Caster caster = GetCaster();
		m_modifierAbsorb = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this, CardAbility.CA_Absorb);
		m_modifierAbsorb.m_checkDelegate = new ModifierCheck(CheckEarth);
		m_modifierAbsorb.SetTarget(this);
		// The count must be built before CalcAbility runs, so the Absorb check sees the current
		// ground.
		CheckGroundPartner();
		if (m_countEarth > 0)
			CalcAbility();
		AI_Parameter ai = AI_Parameter.GetInstance();
		m_modGainValueEarth = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, ai.GetJoinAbilityGainValue(this, CardAbility.CA_Absorb));
		m_modGainValueEarth.m_checkDelegate = new ModifierCheck(CheckEarth);
		m_modGainValueEarth.SetTarget(caster.m_hand);
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
		m_modifierAbsorb.DetachFromTarget(this);
		m_modifierAbsorb.m_checkDelegate = null;
		m_modifierAbsorb = null;
		Caster caster = GetCaster();
		m_modGainValueEarth.DetachFromTarget(caster.m_hand);
		m_modGainValueEarth.m_checkDelegate = null;
		m_modGainValueEarth = null;
	}

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();
		CheckGroundPartner();
		CalcAbility();
		Caster caster = GetCaster();
		m_modifierAbsorb.Dispose();
		m_modifierAbsorb.SetTarget(this);
		m_modGainValueEarth.Dispose();
		m_modGainValueEarth.SetTarget(caster.m_hand);
	}

	void CheckGroundPartner()
	{
		Caster caster = GetCaster();
		m_countEarth = 0;
		foreach (Card c in caster.m_ground.m_cards)
		{
			CheckElements(c, 1);
		}
	}

	void CheckElements(Card card, int value)
	{
		if (card == this)
			return;
		if ((card.CalcElement() & CardElement.CE_Earth) != 0)
			m_countEarth += value;
	}

	bool CheckEarth(BattleObject bo, ModifierType type)
	{
		return m_countEarth > 0;
	}

	Response CheckGroundElement(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		Card card = invoker as Card;
		Caster caster = GetCaster();
		BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
		if (card != null && card != this
			&& desc != null)
		{
			// Only moves into or out of this caster's ground matter. For example, a card arriving
			// from the hand adds 1, a card leaving the ground subtracts 1, and other moves are
			// ignored.
			bool orig = (desc.m_origPlace == caster.m_ground);
			bool final = (desc.m_finalPlace == caster.m_ground);
			if (desc.m_origPlace != desc.m_finalPlace)
			{
				if (orig || final)
				{
					if (!orig && final)
						CheckElements(card, 1);
					else if (orig && !final)
						CheckElements(card, -1);
					// Abilities are recalculated after each counted move, so Absorb appears or
					// drops as the count crosses zero.
					CalcAbility();
				}
			}
		}
		return Response.R_OK;
	}
}
