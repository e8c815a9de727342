/*
 * An enchantment that cancels up to three life losses from card damage against its caster and
 * destroys itself after the third. For the AI, OnCastCalculate values it as three average creature
 * or sorcery hits turned into life influence. When the target has no creature on the ground, that
 * value is averaged with the value of a freeze. If the card dies while still available with
 * charges left, DeadImpl puts CS_FREEZE on its target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IceBlock : Enchantment {
	public int m_defenseTimes;

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter AI = AI_Parameter.GetInstance();
		Caster caster = GetTarget();

		bool hasCreature = false;
		foreach(Card c in caster.m_ground.m_cards)
		{
			if(c.GetProperty().m_type == CardType.CT_Creature)
			{
				hasCreature = true;
				break;
			}
		}

		// This is average creature or sorcery damage times the three blocks; an average of 40
		// gives 120 before GetLifeInfluence.
		CardType[] cardTypes = new CardType[2]{CardType.CT_Creature , CardType.CT_Sorcery};
		float singleValue = AI.GetAssumeAverageNumber(NumericType.NT_Damage, cardTypes) * 3.0f;
		singleValue = AI.GetLifeInfluence(singleValue, true);
		if(hasCreature)
		{
			gainValue += singleValue;
		}
		else
		{
			List<BattleObject> curse = new List<BattleObject>();
			curse.Add(caster);
			float selfWillCurseValue = AI.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), 1.0f, curse, 0);

			// With no creature, the gain is the mean of the block value and the freeze value; for
			// example, (120 + 20) / 2 = 70.
			gainValue += (singleValue + selfWillCurseValue) / 2.0f;
		}

		return 0;
	}

	public int DefenseTimes 
	{
		get{ 
			return m_defenseTimes;
		}
	}

	protected override void EffectOnImpl ()
	{
		// Every activation, including the re-registration in OnChangeCaster, resets the charges to
		// 3.
		m_defenseTimes = 3;

		Caster caster = GetCaster ();

		EventHandler eventHandler = new EventHandler(CheckHurt);
		GetHandler().RegisterEvent( BattleEventType.BE_PreLifeChange, this, eventHandler, caster);
	}

	protected override void EffectOffImpl ()
	{
		GetHandler ().UnregisterEvent (BattleEventType.BE_PreLifeChange, this);
	}

	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster ();

		// 重新注册事件保证发送源被修改过来
		int defenseTimes = m_defenseTimes;
		// EffectOnImpl resets the charges to 3, so the remaining count is saved before and
		// restored after the re-registration.
		EffectOffImpl();
		EffectOnImpl();
		m_defenseTimes = defenseTimes;
	}
	
	protected override void DeadImpl ()
	{
		base.DeadImpl ();
		// 牌自己死了，等于没用。
		if(IsAvailable() && m_defenseTimes > 0)
		{
			GetTarget().AddStatus(this,CasterStatus.CS_FREEZE);
		}
	}

	Response CheckHurt( BattleObject invoker, BattleEventDesc eventDesc, System.Object data )
	{
		BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;

		// Only damage that lowers life and comes from a card counts. Heals, zero changes and
		// non-card damage pass untouched and use no charge.
		if(	desc != null && Macro.IsNumericType( desc.m_type, NumericType.NT_Damage ) && 
		    desc.m_modder is Card && desc.m_currAmount < 0.0f )
		{
			desc.m_currAmount = 0;
			desc.AddAffecter( this, Response.R_OK );
			m_defenseTimes --;
			
			if(m_defenseTimes == 0)
			{
				// 次数耗尽自毁
				DestroyDirectly( this );
			}
		}

		return Response.R_OK;
	}
}
