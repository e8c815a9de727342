/*
 * An enchantment that, while in effect, adds 100 to card cost calculation across the whole battle
 * and adds 100 to the cast gain value of cards in its caster's hand. It also gives 100 mana to any
 * caster that raises BE_AfterCast. Separately, it counts attached Modifier_Flag objects that clear
 * MT_Card_IsAvailable. When that count goes from 0 to 1, or back to 0, it asks the cost modifier
 * to re-evaluate its targets.
 */
using UnityEngine;

public class ErneuernEnergyStorm : Enchantment {
	Modifier_Add m_modifier;
	Modifier_Add m_modGainValue;

	/// <summary>
	/// This is the number of attached flags that clear availability. Only the changes from 0 to 1
	/// and from 1 to 0 cause a re-check.
	/// </summary>
	int m_sealCount;

	protected override void EffectOnImpl ()
	{
		EventHandler eventHandler = new EventHandler(CheckGainMana);
		// The handler is registered with no source filter, so it sees every invoker; CheckGainMana
		// then keeps only Caster invokers.
		GetHandler().RegisterEvent( BattleEventType.BE_AfterCast, this, eventHandler, null, null);
		
		m_modifier = new Modifier_Add( ModifierType.MT_Card_CalcCost, this, 100.0f );
		m_modifier.SetTarget( GetHandler().m_battle );
		m_modGainValue = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue, this, 100.0f );
		m_modGainValue.SetTarget( GetCaster().m_hand );
	}
	
	protected override void EffectOffImpl ()
	{
		GetHandler ().UnregisterEvent (BattleEventType.BE_AfterCast, this);
		
		m_modifier.DetachFromTarget( GetHandler().m_battle );
		m_modifier = null;
		m_modGainValue.DetachFromTarget( GetCaster().m_hand );
		m_modGainValue = null;
	}

	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster();
		m_modGainValue.Dispose();
		m_modGainValue.SetTarget( GetCaster().m_hand );
	}

	private Response CheckGainMana( BattleObject invoker, BattleEventDesc eventDesc, System.Object data )
	{
		Caster caster = invoker as Caster;
		if( caster != null )
		{
			caster.GainManaBy( this, 100.0f );
		}
		return Response.R_OK;
	}

	protected override void OnAttachToThis (BattleObject attachedObject)
	{
		base.OnAttachToThis (attachedObject);

		Modifier_Flag flagModifier = attachedObject as Modifier_Flag;
		if (flagModifier != null && (flagModifier.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flagModifier.Flag) {
			// 确实能起到除印的结果，这里查状态也包含了对同名印不叠加的结果
			m_sealCount ++;
			// The null check covers flags attached while the effect is off, when no cost modifier
			// exists; the count still changes in that case.
			if(m_modifier != null && m_sealCount == 1)
			{
				m_modifier.InvalidateTargetsStatus();
			}
		}
	}

	protected override void OnDetachFromThis (BattleObject detachedObject)
	{
		base.OnDetachFromThis (detachedObject);
		
		Modifier_Flag flagModifier = detachedObject as Modifier_Flag;
		if (flagModifier != null && (flagModifier.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flagModifier.Flag) {
			m_sealCount --;
			if(m_sealCount == 0 && m_modifier != null)
			{
				m_modifier.InvalidateTargetsStatus();
			}
		}
	}
}
