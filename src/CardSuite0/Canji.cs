/*
 * Creature that grows each time its caster casts a race-8 card: it gains +10 attack, +50 max life
 * and 50 life. A gain-value modifier on the caster's hand lets the AI value race-8 cards by the
 * growth they would give to copies of this card on the ground. The event and modifiers are set up
 * on activation, moved on caster change and removed on deactivation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//鸡姬
public class Canji : Creature
{
	/// <summary>
	/// Growth modifiers stay null until the first race-8 cast; after that the same pair is
	/// incremented rather than recreated.
	/// </summary>
	Modifier_Add m_modifierAtk;
	Modifier_Add m_modifierLife;
	Modifier_Add m_modGainValue;

	public Canji()
	{
	}
	public override void OnGainValueCalculate(ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
	{
		Caster caster = GetCaster();
		AICasterWatcher watcher = caster.m_aiWatcher;
		float value = 0;
		foreach (Card c in caster.m_hand.m_cards)
		{
			if (c.GetProperty().m_raceID == 8)
				value += 1.0f;
		}
		// Race-8 cards in hand count fully, and the rest of the race is scaled by its share of the
		// total. For example, 1 in hand with 4 of race 8 out of 20 gives (1 + 3/20) × casts per
		// round × lifeCycle.
		float targetInfluence = (value + (watcher.GetRaceAmount(8) - value) / watcher.m_totalCardAmount) * watcher.m_castTimesPR * lifeCycle;
		gainAttack += 10 * targetInfluence;
		gainLife += 50 * targetInfluence;
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		Caster caster = GetCaster();
		EventHandler func = new EventHandler(CheckBuffCondition);
		GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, func, caster);

		m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, 0);
		m_modGainValue.m_checkDelegate = new ModifierCheck(CheckRaceId);
		m_modGainValue.SetTarget(caster.m_hand);
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		Caster caster = GetCaster();
		GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this, caster);
		if (m_modifierAtk != null)
		{
			m_modifierAtk.DetachFromTarget(this);
			m_modifierAtk = null;
			m_modifierLife.DetachFromTarget(this);
			m_modifierLife = null;
		}
		m_modGainValue.DetachFromTarget(caster.m_hand);
		m_modGainValue.m_checkDelegate = null;
		m_modGainValue = null;
	}

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();

		Caster caster = GetCaster();
		// The old registration is dropped before this card registers again with the new caster as
		// the filter.
		GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this, null);
		EventHandler func = new EventHandler(CheckBuffCondition);
		GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, func, caster);

		m_modGainValue.Dispose();
		m_modGainValue.SetTarget(caster.m_hand);
	}

	Response CheckBuffCondition(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		BattleEventDesc_CardUsing desc = eventDesc as BattleEventDesc_CardUsing;
		Card c = desc.m_usedCard;
		if (c != null)
		{
			if (c.GetProperty().m_raceID == 8)
			{
				if (m_modifierAtk == null)
				{
					m_modifierAtk = new Modifier_Add(ModifierType.MT_Card_CalcAttack, null, 10);
					m_modifierAtk.SetTarget(this);

					m_modifierLife = new Modifier_Add(ModifierType.MT_Card_CalcMaxLife, null, 50);
					m_modifierLife.SetTarget(this);
				}
				else
				{
					m_modifierAtk.AddNumber += 10;
					m_modifierLife.AddNumber += 50;
				}
				// Besides the permanent modifiers, this card gains 50 life, with the cast card as
				// source.
				GainLifeBy(c, 50);
			}
		}
		return Response.R_OK;
	}

	/// <summary>
	/// Runs for each hand card. For race-8 cards it recomputes the modifier amount before returning
	/// true. The amount depends only on the ground, so every race-8 card gets the same value.
	/// </summary>
	bool CheckRaceId(BattleObject bo, ModifierType type)
	{
		Card c = bo as Card;
		if (c.GetProperty().m_raceID == 8)
		{
			float value = 0;
			System.Collections.Generic.LinkedList<Card> _list = c.GetCaster().m_ground.m_cards;
			if (_list.Count > 0)
			{
				AI_Parameter ai = AI_Parameter.GetInstance();
				int id = GetProperty().m_id;
				// Only ground cards sharing this card's own ID count. They are passed with the 50
				// life and 10 attack that each race-8 cast grants.
				List<Card> _synergies = new List<Card>();
				foreach (Card _c in _list)
				{
					if (_c.GetProperty().m_id == id)
						_synergies.Add(_c);
				}
				value = ai.GetCreaturePowerGainBySpell(_synergies, 50, 10);
				value = ai.ManaLifeTransfer(ai.GetLifeInfluence(value, true), GetCaster().m_aiWatcher.m_manaLifeTransferRate);
			}
			m_modGainValue.AddNumber = value;
			return true;
		}
		return false;
	}
}
