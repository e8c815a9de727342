/*
 * A ritual whose cycle action costs the caster 150 life and adds 50 stacks to a PowerOfDemonEffect
 * on the caster, creating the effect if it is missing. Each positive stack change on a
 * PowerOfDemonEffect of this caster advances the ritual by 5 per stack, and triggering summons
 * card 10001. OnCastCalculate values it through card 10001 and cards 177 to 181. OnCycleCalculate
 * weighs the demon power gain against the life loss and returns SPELL_LIFEDANGER_PRIORITY when
 * that loss is not allowed.
 */
using UnityEngine;

public class RitualOfChaos : Ritual
{
	public RitualOfChaos() 
	{
		// 基础为回复力，不会出现经验够了还去攻击对手为自己增加仪式进度
		_SetAbility (CardAbility.CA_Resilience);
	}
	
	public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		AI_Parameter AI = AI_Parameter.GetInstance();
		AICasterWatcher watcher = caster.m_aiWatcher;
		// 把自己因子算上
		int poszoneCountNum = 0;
		// Copies of this card and copies of card 10001 already on the ground are counted together.
		foreach (Card card in caster.m_ground.m_cards)
		{
			if(card.GetProperty().m_id == GetProperty().m_id || card.GetProperty().m_id == 10001)
			{
				poszoneCountNum ++;
			}
		}
		// 每50点生命算一回合，最长不超过终局回合数
		float poszoneCycle = Mathf.Min(DB_Card.GetPropertyFieldByID(10001).m_life / 50.0f, watcher.m_currentTerminalRound);
		CardType[] cardTypes = new CardType[1]{CardType.CT_Sorcery};
		float meleeValue = AI.GetAssumeAverageNumber(NumericType.NT_Damage, cardTypes);
		gainValue += meleeValue * poszoneCycle;
		
		float poszoneValue = 0.0f;
		// This takes the average basic cast spend over the five cards 177 to 181.
		for(int i = 177 ; i < 182 ; i++)
		{
			poszoneValue += AI.GetBasicCastSpend(DB_Card.GetPropertyFieldByID(i));
		}
		poszoneValue /= 5.0f;
		
		float poszoneEffectValue = poszoneCycle * poszoneValue;
		// With none on the ground, the effect value counts as gain. Otherwise it is added as cost
		// once per counted card; for example, 2 × 60 = 120.
		if(poszoneCountNum == 0)
		{
			// 没有装置时，对下一单位的伤害加成，这个是指对手那边的消费
			gainValue += poszoneEffectValue;
		}
		else
		{
			// 场上有就直接算自己的了，这是自己的消费
			otherCost += poszoneCountNum * poszoneEffectValue;
		}
		
		return 0;
	}
	
	public override int OnCycleCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter AI = AI_Parameter.GetInstance ();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		
		float demonValue = AI.GetPowerOfDemonValue (50, watcher.m_total_averageAttack, watcher.m_assumeEndTargetRound * watcher.m_castTimesPR );
		// A negative demon value is moved to the cost side as a positive amount.
		if(demonValue > 0.0f)
		{
			gainValue += demonValue;
		}
		else
		{
			otherCost -= demonValue;
		}
		// The 150 life lost in CycleImpl is always charged as cost, converted into mana terms.
		otherCost += AI.ManaLifeTransfer( AI.GetLifeInfluence( 150.0f, true ), watcher.m_manaLifeTransferRate, true );
		
		// 因子与怒血1对立一下
		if(!watcher.CheckAllowLoseLife(150.0f, 0.0f, false))
		{
			return AI.SPELL_LIFEDANGER_PRIORITY;
		}
		
		return 0;
	}
	
	protected override void CycleImpl ()
	{
		base.CycleImpl ();
		
		Caster caster = GetCaster ();
		caster.LoseLifeBy (this, 150.0f);
		// Reusing the attached effect keeps one stack counter per caster. If the stack change is
		// raised as BE_Effect_OnStackChange with an amount of 50, CheckDemonPower adds 250
		// progress.
		PowerOfDemonEffect grow = caster.GetAttachment<PowerOfDemonEffect> ();
		if (grow == null) {
			grow = new PowerOfDemonEffect(this);
			caster.AttachObject (grow);
		}
		grow.AddStack (50);
	}
	
	protected override void RegisterCondition ()
	{
		EventHandler eventHandler = new EventHandler ( CheckDemonPower );
		GetHandler().RegisterEvent ( BattleEventType.BE_Effect_OnStackChange, this, eventHandler);
	}
	
	protected override void UnregisterCondition ()
	{
		GetHandler().UnregisterEvent ( BattleEventType.BE_Effect_OnStackChange, this );
	}
	
	private Response CheckDemonPower (BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
	{
		PowerOfDemonEffect grow = invoker as PowerOfDemonEffect;
		BattleEventDesc_EffectChangeStack desc = eventDesc as BattleEventDesc_EffectChangeStack;
		// Only increases on this caster's effect count; decreases and other casters' effects are
		// ignored.
		if (grow != null && grow.GetCaster () == GetCaster () && desc != null && desc.m_changeAmount > 0)
		{
			ModProgress (desc.m_changeAmount * 5, this);
		}
		
		return Response.R_OK;
	}
	
	protected override void TriggerImpl ()
	{
		base.TriggerImpl ();
		// 召唤虚空石像
		GetHandler().SummonPermanent(GetCaster(), 10001, this);
	}
}
