/*
 * A ritual that advances by 100 at each BE_OnBeginTurn of its caster. When it triggers, every
 * creature in the caster's nether goes onto the ground and every other nether card goes back into
 * the library at a random spot. While its condition is registered, a priority modifier on the
 * caster's hand adjusts the cycle priority of cards that cannot be cycled, through
 * CheckAddNotCycle. For the AI, OnCastCalculate sums the basic cast spend of non-cyclable
 * creatures in library and hand, plus every creature in the nether.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PortalOfNether : Ritual
{
	Modifier_AddInt m_modPriority;

	public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter AI = AI_Parameter.GetInstance();
		
		// 场上已经存在，那么算枯萎判定，否则算手上判定
		if (!AI.CheckSelfInGround (this))
		{
			Caster caster = GetCaster();

			List<Card> allCards = new List<Card>();
			allCards.AddRange(caster.m_library.m_cards);
			allCards.AddRange(caster.m_hand.m_cards);

			float allValue = 0.0f;
			foreach(Card card in allCards)
			{
				if(card.GetProperty ().m_type == CardType.CT_Creature && !card.IsCyclable())
				{
					allValue += AI.GetBasicCastSpend(card.GetProperty());
				}
			}

			foreach(Card card in caster.m_nether.m_cards)
			{
				if(card.GetProperty().m_type == CardType.CT_Creature)
				{
					allValue += AI.GetBasicCastSpend(card.GetProperty());
				}
			}

			if(allValue > 0.0f)
			{
				gainValue += allValue;
			}
		}
		
		return 0;
	}

	public override float GetCastTriggerOpportunity ()
	{
		AI_Parameter AI = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;

		// Progress moves by 100 each turn, so a goal of 300 with 100 done leaves 2 rounds.
		float ritualRound = (GetProperty().m_goal - m_progress) / 100.0f;
		return AI.GetRitualRoundOpportunity(watcher.m_currentTerminalRound, ritualRound);
	}

	protected override void RegisterCondition ()
	{
		Caster caster = GetCaster();

		GetHandler ().RegisterEvent (BattleEventType.BE_OnBeginTurn, this, new EventHandler(CheckBeginTurn), caster);

		m_modPriority = new Modifier_AddInt( ModifierType.MT_Card_CalcCyclePriority, this );
		// The delegate both picks target cards and sets AddNumber for each one, so the amount
		// added is worked out per card.
		m_modPriority.m_checkDelegate = CheckAddNotCycle;
		m_modPriority.SetTarget (caster.m_hand);
	}

	protected override void UnregisterCondition ()
	{
		GetHandler().UnregisterEvent (BattleEventType.BE_OnBeginTurn, this);
		if (m_modPriority != null) {
			m_modPriority.m_checkDelegate = null;
			m_modPriority = null;
		}
	}

	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster ();

		// 重新注册事件保证发送源被修改过来
		Caster caster = GetCaster();
		// Removing the old registration first keeps a single handler while moving the source
		// filter to the new caster.
		GetHandler().UnregisterEvent (BattleEventType.BE_OnBeginTurn, this);
		GetHandler().RegisterEvent (BattleEventType.BE_OnBeginTurn, this, new EventHandler(CheckBeginTurn), caster);

		// Dispose followed by SetTarget moves the priority modifier onto the new caster's hand.
		m_modPriority.Dispose ();
		m_modPriority.SetTarget (caster.m_hand);
	}

	bool CheckAddNotCycle( BattleObject bo, ModifierType type )
	{
		Card target = (Card)bo;

		if(!target.IsCyclable())
		{
			AI_Parameter AI = AI_Parameter.GetInstance ();
			// AddNumber is shared across cards and is rewritten for each accepted card: the cycle
			// priority limit is subtracted and the card's basic cast spend is added. For example,
			// a limit of 100 and a spend of 30 give -70.
			m_modPriority.AddNumber = (-1) * AI.GetLimitActPriority( PriorityType.PT_CYCLE ) + (int)AI.GetBasicCastSpend(target.GetProperty());
			return true;
		}
		
		return false;
	}
	
	private Response CheckBeginTurn (BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
	{
		// 跟着回合推进就好的感觉
		ModProgress(100, this);
		return Response.R_OK;
	}
	
	protected override void TriggerImpl ()
	{
		base.TriggerImpl ();

		List<Card> cards = new List<Card>();
		// The nether is copied first, so PlaceGround and PlaceLibraryRandomly do not run inside
		// the loop over the nether's own list.
		cards.AddRange(GetCaster().m_nether.m_cards);
		foreach(Card card in cards)
		{
			if(card.GetProperty().m_type == CardType.CT_Creature)
			{
				card.PlaceGround();
			}
			else
			{
				card.PlaceLibraryRandomly();
			}
		}
	}
}
