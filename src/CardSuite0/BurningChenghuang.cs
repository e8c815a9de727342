/*
 * Creature with Block. When cast, it deals 50 damage to every card on the ground of each living
 * caster the traversal yields. Its AI estimate weighs cards on opposing grounds as gain against
 * cards on its own team's ground as cost.
 */
using UnityEngine;
using System.Collections.Generic;

//燃烧的城隍
/*
 * 使用场景:
 *		重复出牌的机率非常小；先手很可能赢，如果一直不打，就会一直烧；后手才有出的机会。
 *		作为防守型牌不错,非防守型要等到双方场上都至少有一个傻逼再出防止留人头.
 *		与棺材的区别: 一张是永久,一张是临时.
 * AI: 防守型,成长型,最多只能同时决定一方,不优先攻击.
 */
public class BurningChenghuang : Creature
{
	public BurningChenghuang()
	{
		_SetAbility(CardAbility.CA_Block);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		//AI:
		//先手 以自身生存为主，防止被赢的太快. 先手一般不出
		//后手 看情况, 如果对方下一回还是施法者，则出,	否则不出
		//回合获得
		Caster caster = GetCaster();
		BattleHandler handler = GetHandler();
		AI_Parameter ai = AI_Parameter.GetInstance();
		float targetGroundThingValue = 0.0f;
		float targetCasterGroundThingValue = 0.0f;
		float casterGround = 0.0f;
		// For each team, ground cards are counted across all its casters, dead ones included. The
		// total goes to opponent gain or own-side cost, and the per-team counter is reset before
		// the next team.
		foreach (Team t in handler.m_battle.m_teams)
		{
			foreach (Caster c in t.m_casters)
				targetGroundThingValue += c.m_ground.m_cards.Count;
			if (t != caster.m_team)
				targetCasterGroundThingValue += targetGroundThingValue;
			else
				casterGround += targetGroundThingValue;
			targetGroundThingValue = 0.0f;
		}
		//非线性
		targetCasterGroundThingValue = ai.GetLifeInfluence(targetCasterGroundThingValue * 50, false);
		casterGround = ai.GetLifeInfluence(casterGround * 50, false);
		targetCasterGroundThingValue = ai.ManaLifeTransfer(targetCasterGroundThingValue, caster.m_aiWatcher.m_manaLifeTransferRate);
		casterGround = ai.ManaLifeTransfer(casterGround, caster.m_aiWatcher.m_manaLifeTransferRate);
		gainValue += targetCasterGroundThingValue;
		otherCost += casterGround;
		return 0;
	}

	protected override void CastImpl()
	{
		BattleHandler handler = GetHandler();
		List<BattleObject> victims = new List<BattleObject>();
		foreach (Caster c in Macro.TraverseCaster(handler, GetCaster()))
		{
			if (c.m_dead == false)
			{
				foreach (Card i in c.m_ground.m_cards)
					victims.Add(i);
			}
		}
		ModTargetsLife(victims, -50, NumericType.NT_Damage);
		base.CastImpl();
	}
}
