/*
 * An enchantment that gives its caster 50 mana on each BE_OnBeginTurn raised by that caster; the
 * AI values it at 50 for each round of its expected lifetime.
 */
using UnityEngine;

// 魔法结晶 
// 每回合开始时，玩家获得50法力

public class ManaCrystal : Enchantment
{
	public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter AI = AI_Parameter.GetInstance ();
		
		// +(法力结晶能产生的价值) 
		float manaGain = AI.GetLifeCycle(this, (int)CardAbility.CA_Duration) * 50.0f;
		// An expected lifetime of 4 rounds adds 200 to gainValue.
		gainValue += manaGain;
		
		return 0;
	}

	protected override void EffectOnImpl (){
		EventHandler eventHandler = new EventHandler (CheckGainMana);
		GetHandler ().RegisterEvent (BattleEventType.BE_OnBeginTurn, this, eventHandler, GetCaster());
	}

	protected override void EffectOffImpl (){
		GetHandler ().UnregisterEvent (BattleEventType.BE_OnBeginTurn, this);
	}

	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster ();

		// 重新注册事件保证发送源被修改过来
		EffectOffImpl ();
		EffectOnImpl ();
	}

	/// <summary>
	/// The mana goes to the caster held at this moment, whatever invoker is passed in.
	/// </summary>
	private Response CheckGainMana (BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
	{
		// 此时的invoker为caster
		this.GetCaster ().GainManaBy (this, 50.0f);
		return Response.R_OK;
	}
}
