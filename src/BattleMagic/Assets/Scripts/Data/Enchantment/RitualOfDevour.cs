/*
 * A ritual that, when it triggers, takes half of its target's current life, capped at 500, and
 * gives the same amount to its caster. Progress rises by 50 when a caster raises BE_PostCast with
 * a card of race 1, 5, 14 or 15, and falls by 100 for race 6. OnCastCalculate estimates the drain
 * for the AI and shrinks it for each copy already on the ground. GetCastTriggerOpportunity turns
 * the deck's race mix into a progress rate.
 */
using UnityEngine;

public class RitualOfDevour : Ritual
{
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		AI_Parameter AI = AI_Parameter.GetInstance ();
		Caster target = GetTarget ();
		AICasterWatcher watcher = GetCaster ().m_aiWatcher;
		
		float devourLifePercent = 0.5f; // 每回合吸取50%的生命值
		// Each copy compounds the halving. With one copy already on the ground the share is 0.5² =
		// 0.25, so a target with 1200 life gives 300.
		float thisCount = AI.CountSelfInGround (this) + 1; // 场上的本牌计算在内
		devourLifePercent = Utils.Pow (devourLifePercent, thisCount);
		float devourLife = target.m_life * devourLifePercent;
		// 每回合最大吞噬的生命值为500
		if (devourLife > 500)
		{
			devourLife = 500;
		}

		// 累计的收益
		devourLife = AI.GetLifeInfluence (devourLife, true);
		devourLife = AI.ManaLifeTransfer (devourLife, watcher.m_manaLifeTransferRate, true);
		gainValue += devourLife;
		return 0;
	}
	
	public override float GetCastTriggerOpportunity()
	{
		AICasterWatcher watcher = GetCaster().m_aiWatcher;
		AI_Parameter AI = AI_Parameter.GetInstance();
		
		// This is the share of speeding cards minus the share of slowing cards; 8 and 2 cards in
		// 40 give 0.2 − 0.05 = 0.15.
		float timeSpeedUp = watcher.GetRaceAmount(1) + watcher.GetRaceAmount(5) + watcher.GetRaceAmount(14) + watcher.GetRaceAmount(15);
		timeSpeedUp /= watcher.m_totalCardAmount;
		float timeSpeedDown = watcher.GetRaceAmount(6) / watcher.m_totalCardAmount;
		timeSpeedUp -= timeSpeedDown;
		// A zero or negative rate falls back to 1, so the division below stays finite.
		if(timeSpeedUp <= 0.0f)
		{
			// 转动速度没有的时候按默认计算
			timeSpeedUp = 1.0f;
		}
		
		float ritualCycle = (GetProperty().m_goal - m_progress + timeSpeedDown) / timeSpeedUp;
		return AI.GetRitualRoundOpportunity(watcher.m_currentTerminalRound, ritualCycle);
	}
	
	protected override void RegisterCondition(){
		EventHandler eventHandler = new EventHandler (CheckSpell);
		GetHandler().RegisterEvent ( BattleEventType.BE_PostCast, this, eventHandler);
	}
	
	protected override void UnregisterCondition (){
		GetHandler().UnregisterEvent ( BattleEventType.BE_PostCast, this );
	}
	
	private Response CheckSpell (BattleObject invoker, BattleEventDesc eventDesc, System.Object data){
		Card card = (eventDesc as BattleEventDesc_CardUsing) != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
		Caster caster = invoker as Caster;
		if(card != null && caster != null)
		{
			int raceID = card.GetProperty().m_raceID;
			if(raceID == 1 || raceID == 5 || raceID == 14 || raceID == 15)
			{
				ModProgress(50.0f, this);
			}
			else if(card.GetProperty().m_raceID == 6)
			{
				ModProgress(-100.0f, this);
			}
		}
		
		return Response.R_OK;
	}
	
	protected override void TriggerImpl ()
	{
		base.TriggerImpl ();
		
		Caster target = GetTarget ();
		
		// 每回合伤害=当前生命的50%，单回合伤害上限=500
		float devourLife = target.m_life * 0.5f;
		if (devourLife > 500) {
			devourLife = 500;
		}
		
		// GainLifeBy receives this same computed amount, whatever LoseLifeBy ends up applying.
		target.LoseLifeBy (this, devourLife);
		GetCaster().GainLifeBy (this, devourLife);
	}
}
