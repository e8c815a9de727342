/*
 * An enchantment that, while any race-2 card is on its caster's ground, stops damage to the
 * caster's own creatures and joins CA_Protector to non-race-2 creature cards. m_countProtector
 * holds that race-2 count. CheckGroundProtector recounts it from the ground, and CheckProtector
 * keeps it current as race-2 cards enter or leave the ground. Two gain-value modifiers on the hand
 * guide the AI. With no protector on the ground, race-2 cards gain the value of switching the
 * effect on; with one present, non-race-2 cards gain one average damage hit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProtectorsBlessing : Enchantment
{
	/// <summary>
	/// This counts race-2 cards on the caster's ground. The shield, the ability grant and the
	/// creature bonus need it above zero; GainProtector needs it at zero or below.
	/// </summary>
	private int m_countProtector;

	private Modifier_Join m_modifier;

	private Modifier_Add m_modGainValue;

	private Modifier_Add m_modGainCreature;

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		// 如果在战场中已经存在避风港，那么这个附魔的领域效果等于没有，那就当是普通休伤处理
		AI_Parameter AI = AI_Parameter.GetInstance();
		if (!AI.CheckSelfInGround(this))
		{
			float protectorAmount = 0.0f;
			float protectGain = CheckActivateGainValue(ref protectorAmount);
			// With no race-2 card on the ground or in hand, the blessing is worth nothing here.
			if (protectorAmount > 0.0f)
			{
				gainValue += protectGain;
			}
		}

		return 0;
	}

	protected override void EffectOnImpl ()
	{
		Caster caster = GetCaster();

		// 检查场上避风港数量的事件
		EventHandler eventHandler = new EventHandler (CheckProtector);
		GetHandler ().RegisterEvent (BattleEventType.BE_AfterChangePlace, this, eventHandler, null, null);

		// 检查战场上单位受到的伤害事件
		EventHandler eventHandler2 = new EventHandler (OnGroundUnitsHurt);
		GetHandler().RegisterEventFirst (BattleEventType.BE_PreLifeChange, this, eventHandler2, null, null);
		// The count is built from the ground before the modifiers below are attached, so their
		// check delegates read a current count from the start.
		CheckGroundProtector ();

		// 让手卡都增加守护属性
		m_modifier = new Modifier_Join (ModifierType.MT_Card_CalcAbility, this, (int)CardAbility.CA_Protector);
		m_modifier.m_checkDelegate = CheckCondition;
		m_modifier.SetTarget (caster );

		// 手卡中魔法对非守护的价值提升
		m_modGainValue = new Modifier_Add (ModifierType.MT_Card_CalcCastGainValue, this); 
		m_modGainValue.m_checkDelegate = GainProtector;
		m_modGainValue.SetTarget (caster.m_hand);

		// 手卡中生物对非守护的价值提升
		float gainCreatureValue = AI_Parameter.GetInstance().GetAssumeAverageNumber(NumericType.NT_Damage, null);
		m_modGainCreature = new Modifier_Add (ModifierType.MT_Card_CalcCastGainValue, this, gainCreatureValue);
		m_modGainCreature.m_checkDelegate = GainNotProtector;
		m_modGainCreature.SetTarget (caster.m_hand);
	}

	protected override void EffectOffImpl ()
	{
		GetHandler ().UnregisterEvent (BattleEventType.BE_AfterChangePlace, this);
		GetHandler ().UnregisterEvent (BattleEventType.BE_PreLifeChange, this);

		Caster caster = GetCaster();
		m_modifier.DetachFromTarget(caster);
		m_modifier.m_checkDelegate = null;
		m_modifier = null;

		m_modGainValue.DetachFromTarget(caster.m_hand);
		m_modGainValue.m_checkDelegate = null;
		m_modGainValue = null;

		m_modGainCreature.DetachFromTarget(caster.m_hand);
		m_modGainCreature.m_checkDelegate = null;
		m_modGainCreature = null;
	}

	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster ();

		// 旧的修改器要先保存施法者，否则释放以后就找不到了
		Caster caster = GetCaster();

		// The recount on the new caster's ground is needed because CheckProtector only tracks
		// later changes.
		CheckGroundProtector ();

		m_modifier.Dispose ();
		m_modifier.SetTarget (caster);

		m_modGainValue.Dispose ();
		m_modGainValue.SetTarget (caster.m_hand);

		m_modGainCreature.Dispose ();
		m_modGainCreature.SetTarget (caster.m_hand);
	}

	bool CheckCondition(BattleObject bo, ModifierType type) 
	{ 
		Card target = bo as Card;

		if(target != null && 
			target.GetProperty().m_type == CardType.CT_Creature && 
			target.GetProperty().m_raceID != 2 &&
			m_countProtector > 0)
		{
			return true;
		}

		return false;
	}

	bool GainProtector(BattleObject bo, ModifierType type) 
	{
		Card target = bo as Card;

		if (target != null && target.GetProperty().m_raceID == 2 && m_countProtector <= 0)
		{
			float protectorAmount = 0.0f;
			// AddNumber is recomputed for each accepted card, so it reflects the ground and hand
			// at the moment of the check.
			m_modGainValue.AddNumber = CheckActivateGainValue(ref protectorAmount);
			return true;
		}

		return false;
	}

	bool GainNotProtector(BattleObject bo, ModifierType type) 
	{
		Card target = bo as Card;

		if (target != null && target.GetProperty().m_raceID != 2 && m_countProtector > 0)
		{
			return true;
		}
		
		return false;
	}

	float CheckActivateGainValue(ref float protectorAmount)
	{
		Caster caster = GetCaster();
		AI_Parameter AI = AI_Parameter.GetInstance();
		List<Card> allCards = new List<Card>();
		allCards.AddRange(caster.m_ground.m_cards);
		allCards.AddRange(caster.m_hand.m_cards);
		float affectedValue = 0.0f;
		// Each non-race-2 card on the ground or in hand adds average damage times the shorter of
		// its own lifetime and this card's lifetime; for example, 40 × min(2, 3) = 80. Race-2
		// cards only raise protectorAmount.
		float baseCreatureValue = AI.GetAssumeAverageNumber(NumericType.NT_Damage);
		float activateCycle = AI.GetLifeCycle(this, (int)CardAbility.CA_Duration);
		float creatureAmount = 0.0f;
		foreach(Card card in allCards)
		{
			if(card.GetProperty().m_raceID != 2)
			{
				creatureAmount ++;
				affectedValue += baseCreatureValue * Math.Min(AI.GetLifeCycle(card, (int)CardAbility.CA_Duration), activateCycle);
			}
			else
			{
				protectorAmount += 1.0f;
			}
		}

		// The non-protector count is replaced by the value of joining CA_Immortal to that many
		// cards. It is then added to the damage total, which is converted through life influence
		// and the caster's mana-life rate.
		creatureAmount = AI_Parameter.GetInstance().GetJoinAbilityGainValue(this, CardAbility.CA_Immortal, creatureAmount);
		affectedValue = AI.ManaLifeTransfer(AI.GetLifeInfluence(affectedValue, false), caster.m_aiWatcher.m_manaLifeTransferRate, true);
		return affectedValue + creatureAmount;
	}

	void CheckGroundProtector()
	{
		Caster caster = GetCaster ();
		// The count is reset before counting, so repeated calls do not pile up.
		m_countProtector = 0;
		foreach(Card card in caster.m_ground .m_cards )
		{
			if(card.GetProperty().m_raceID == 2)
			{
				m_countProtector ++;
			}
		}
	}

	Response OnGroundUnitsHurt(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;

		Card card = invoker as Card;
		if (card != null && card.GetProperty ().m_type == CardType.CT_Creature && 
			desc.m_currAmount < 0.0f && card.GetCaster() == GetCaster() &&
			Macro.IsNumericType(desc.m_type, NumericType.NT_Damage) && m_countProtector > 0)
		{
			desc.m_currAmount = 0.0f;
			desc.AddAffecter (this, Response.R_OK);
		}

		return Response.R_OK;
	}

	Response CheckProtector( BattleObject invoker, BattleEventDesc eventDesc, System.Object data )
	{
		Card card = invoker as Card;
		BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;

		// Ignoring itself and moves within one place, a race-2 card entering the caster's ground
		// raises the count and one leaving it lowers it. Moves between other places change
		// nothing.
		if(card != null && desc != null && card != this && card.GetProperty ().m_raceID == 2 && desc.m_origPlace != desc.m_finalPlace)
		{
			Ground ground = GetCaster().m_ground;
			bool originOnGround = desc.m_origPlace == ground;
			bool finalOnGround = desc.m_finalPlace == ground;

			if(!originOnGround && finalOnGround)
			{
				m_countProtector ++;
			}
			else if(originOnGround && !finalOnGround)
			{
				m_countProtector --;
			}
		}

		return Response.R_OK;
	}
}
