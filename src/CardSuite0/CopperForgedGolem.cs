/*
 * Creature with fire healing. At the start of each of its caster's turns, it picks one ground card
 * whose ID is not 2, at random if there are several. That card gets a +50 max life modifier and 50
 * life. The AI estimate credits this only when such a card exists, scaled by this card's life
 * cycle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//冶铜魔像
public class CopperForgedGolem : Creature
{
	public CopperForgedGolem()
	{
		_SetAbility(CardAbility.CA_FireHealing_I);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//使用场景:大概也只用于出现纪念物，但是太过于卡开局。并且被蚱蜢卷雪花一下就没了。
		AI_Parameter ai = AI_Parameter.GetInstance();
		Caster caster = GetCaster();
		AICasterWatcher watcher = caster.m_aiWatcher;
		bool extraSysProp = false;
		// One ground card with an ID other than 2 is enough, so the loop stops at the first one
		// found.
		foreach (Card c in caster.m_ground.m_cards)
		{
			if (c.GetProperty().m_id != 2)
			{
				extraSysProp = true;
				break;
			}
		}
		if (extraSysProp)
		{
			float efValue = ai.GetLifeCycle(this);
			efValue *= ai.GetLifeInfluence(50, false);
			gainValue += efValue;
		}
		return 0;
	}

	protected override void OnActivated()
	{
		base.OnActivated();
		GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, new EventHandler(CheckRound), GetCaster());
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();
		GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
	}

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();
		GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
		// Re-registers so the turn event is filtered on the new caster.
		GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, new EventHandler(CheckRound), GetCaster());
	}

	Response CheckRound(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		Caster caster = GetCaster();
		if (caster.m_ground.m_cards.Count > 0)
		{
			List<Card> availCards = new List<Card>();
			foreach (Card c in caster.m_ground.m_cards)
			{
				if (c.GetProperty().m_id != 2)
					availCards.Add(c);
			}
			if (availCards.Count > 0)
			{
				// The RNG is drawn only when there is a real choice, so a single candidate
				// consumes no random number.
				Card selCard = (availCards.Count > 1) ? availCards[GetHandler().m_battleController.GetRNG().Next(availCards.Count)] : availCards[0];
				// The modifier is not kept in a field, so this card never detaches it; each turn
				// adds another +50.
				Modifier_Add modVital = new Modifier_Add(ModifierType.MT_Card_CalcMaxLife, null, 50);
				modVital.SetTarget(selCard);
				selCard.GainLifeBy(this, 50);
			}
		}
		return Response.R_OK;
	}
}
