/*
 * A ritual that gains progress when cards of race 3 or race 5 are played (25 and 50 per card).
 * When it triggers, it moves every creature in its caster's pile to the nether and summons card
 * 123 once for each creature moved. For the AI, OnCastCalculate values the card by the number of
 * creatures in the pile, but only while no copy is on the ground. GetCastTriggerOpportunity turns
 * the same per-play rates into a number of rounds until it triggers. CheckPlay only runs between
 * RegisterCondition and UnregisterCondition, which add and remove it on BE_PostPlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CallOfDead : Ritual
{
	public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		// When a copy is already on the ground, nothing is added and gainValue comes back
		// unchanged.
		AI_Parameter AI = AI_Parameter.GetInstance();
		
		// 场上已经存在，那么算枯萎判定，否则算手上判定
		if (!AI.CheckSelfInGround (this))
		{
			Caster caster = GetCaster();
			
			// 墓地里的生物都算上
			float creatureAmount = 0;
			foreach(Card card in caster.m_pile.m_cards)
			{
				if(card.GetProperty ().m_type == CardType.CT_Creature)
				{
					creatureAmount ++;
				}
			}
			
			// 只有单牌的话就别算了，不破环计算结果
			if(creatureAmount > 1)
			{
				// 那么枯萎算法标准就是，场上有值增加值
				float spendValue = AI.GetBasicCastSpend(DB_Card.GetPropertyFieldByID(123));
				// A single creature adds nothing. With 3 creatures in the pile, the basic cast
				// spend of card 123 is multiplied by 3 and added to gainValue.
				spendValue *= creatureAmount;
				gainValue += spendValue;
			}
		}
		
		return 0;
	}
	
	public override float GetCastTriggerOpportunity ()
	{
		AI_Parameter AI = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		
		// 恶魔在场转靶速度+25%，乌鸦在场转靶速度+50% 
		float timeSpeed = (25.0f * watcher.GetRaceAmount(3) + 50.0f * watcher.GetRaceAmount(5)) / watcher.m_totalCardAmount;
		// With no race-3 or race-5 cards the speed is 0, and that 0 is passed on as the round
		// count instead of being divided by.
		float ritualRound = timeSpeed > 0 ? (GetProperty().m_goal - m_progress) / timeSpeed : timeSpeed;
		return AI.GetRitualRoundOpportunity(watcher.m_currentTerminalRound, ritualRound, true);
	}
	
	protected override void RegisterCondition ()
	{
		EventHandler eventHandler = new EventHandler ( CheckPlay);
		GetHandler().RegisterEvent ( BattleEventType.BE_PostPlay, this, eventHandler);
	}
	
	protected override void UnregisterCondition ()
	{
		GetHandler().UnregisterEvent ( BattleEventType.BE_PostPlay, this );
	}
	
	
	private Response CheckPlay (BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
	{
		// Events whose descriptor is not a card-using descriptor give null and change nothing.
		Card card = (eventDesc as BattleEventDesc_CardUsing) != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
		if(card != null)
		{
			if(card.GetProperty().m_raceID == 3)
			{
				ModProgress(25, this);
			}
			else if(card.GetProperty().m_raceID == 5)
			{
				ModProgress(50, this);
			}
		}
		
		return Response.R_OK;
	}
	
	protected override void TriggerImpl ()
	{
		base.TriggerImpl ();
		
		// Creatures are gathered into a separate list before any of them is moved, so the moves
		// below do not run inside the loop over the pile.
		List<Card> creatures = new List<Card>();
		Caster caster = GetCaster();
		foreach(Card card in caster.m_pile.m_cards)
		{
			if(card.GetProperty ().m_type == CardType.CT_Creature)
			{
				creatures.Add (card);
			}
		}
		
		if(creatures.Count > 0)
		{
			// 发动时把墓地中所有生物移入冥界，每移走一个就召唤一个
			BattleHandler battleHandler = GetHandler();
			foreach(Card card in creatures)
			{
				card.ToNetherDirectly(this);
				// 生物变骷髅兵
				battleHandler.SummonPermanent(caster, 123, this);
			}
		}
	}
}
