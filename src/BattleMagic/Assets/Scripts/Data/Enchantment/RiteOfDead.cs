/*
 * A ritual that gains 20 progress for each creature card used in a BE_AfterCast raised by its
 * caster, and summons card 123 for the caster when it triggers. Its listener follows activation
 * through OnActivated and OnDeactivated, because RegisterCondition and UnregisterCondition are
 * overridden empty. After triggering, its progress is reset. For the AI it is worth the basic cast
 * spend of card 123, and its trigger timing comes from how often the caster casts creatures.
 */
using UnityEngine;

public class RiteOfDead : Ritual
{
	public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		// 施放获得一个亡灵
		AI_Parameter AI = AI_Parameter.GetInstance ();
		float demonValue = AI.GetBasicCastSpend ( DB_Card.GetPropertyFieldByID(123) );
		gainValue += demonValue;
		
		return 0;
	}
	
	public override float GetCastTriggerOpportunity ()
	{
		AI_Parameter AI = AI_Parameter.GetInstance();
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		
		float creatureSum = watcher.GetTypeAmount (CardType.CT_Creature);
		// For example, 2 casts per round with 10 creatures in 40 cards gives 20 × 2 × 0.25 = 10
		// progress per round.
		float cycleProgress = 20 * watcher.m_castTimesPR * (creatureSum / watcher.m_totalCardAmount);
		// A zero rate is returned as 0 rounds instead of being divided by.
		float ritualRound = cycleProgress > 0?(GetProperty().m_goal - m_progress) / cycleProgress : cycleProgress;
		return AI.GetRitualRoundOpportunity(watcher.m_currentTerminalRound, ritualRound, true);
	}
	
	// 变更仪式目标需要在注册监听
	protected override void OnActivated() 
	{
		base.OnActivated ();
		
		Caster caster = GetCaster();
		GetHandler().RegisterEvent ( BattleEventType.BE_AfterCast, this, new EventHandler(CheckPlay), caster);
	}
	
	protected override void OnDeactivated() 
	{
		base.OnDeactivated ();
		GetHandler().UnregisterEvent ( BattleEventType.BE_AfterCast, this );
	}
	
	protected override void OnChangeCaster ()
	{
		base.OnChangeCaster ();
		
		// 重新注册事件保证发送源被修改过来
		Caster caster = GetCaster();
		// Removing first keeps a single BE_AfterCast handler for this card.
		GetHandler().UnregisterEvent ( BattleEventType.BE_AfterCast, this );
		GetHandler().RegisterEvent ( BattleEventType.BE_AfterCast, this, new EventHandler(CheckPlay), caster);
	}

	protected override void ToPlaceAfterTriggered ()
	{
		// 亡灵仪式不可重新开始
		ResetProgress(null);
	}
	
	// 重写禁止使用注册事件
	protected override void RegisterCondition (){}
	protected override void UnregisterCondition (){}
	
	private Response CheckPlay (BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
	{
		Card card = (eventDesc as BattleEventDesc_CardUsing) != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
		if (card != null && card.GetProperty().m_type == CardType.CT_Creature)
		{
			ModProgress(20, this);
		}
		return Response.R_OK;
	}
	
	protected override void TriggerImpl ()
	{
		base.TriggerImpl ();
		GetHandler().SummonPermanent(GetCaster(), 123, this);
	}
}
