/*
 * After the base cast, Spark picks one random card from all grounds and attaches an IgniteEffect
 * unless that card already has one. IgniteEffect registers its listeners once. At each turn start
 * it deals 50 damage to every card it holds and drops its listeners once no targets remain. When
 * an ignited card is about to die, the effect spreads to up to two other random ground cards that
 * are not yet ignited. One IgniteEffect instance can therefore hold many targets.
 */
using System;
using System.Collections.Generic;

public class IgniteEffect : Effect
{
	/// <summary>
	/// Guards against registering twice as more targets attach; m_handler keeps the handler that
	/// RemoveListen unregisters from.
	/// </summary>
	private bool m_hasListen;
	private BattleHandler m_handler;

	public IgniteEffect(BattleObject source) : base(source)
	{
	}

	protected override void EffectOnImpl(BattleObject attachedTarget)
	{
		if (!m_hasListen)
		{
			m_hasListen = true;

			GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, LetItBurn);
			GetHandler().RegisterEvent(BattleEventType.BE_BeforeDead, this, CheckDeathOnFire);
			m_handler = GetHandler();
		}
	}

	private void RemoveListen()
	{
		m_handler.UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
		m_handler.UnregisterEvent(BattleEventType.BE_BeforeDead, this);
		m_handler = null;
		m_hasListen = false;
	}

	protected override void EffectOffImpl(BattleObject attachedTarget)
	{
	}

	private Response CheckDeathOnFire(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		Card card = invoker as Card;
		if (card != null)
		{
			if (card.GetAttachment<IgniteEffect>() != null)
			{
				List<Card> cards = new List<Card>();

				List<Caster> casters = new List<Caster>();
				m_handler.m_battle.GetDescendantOfType(ref casters);
				foreach (Caster each in casters)
				{
					cards.AddRange(each.m_ground.m_cards);
				}
				// At most two transfers and never more than the other cards, e.g. 5 cards give 2,
				// 2 give 1 and 1 gives none.
				int transfer = Math.Min(cards.Count - 1, 2);
				if (transfer > 0)
				{
					cards.Shuffle(m_handler.m_battleController.GetRNG());
					for (int i = 0; i < transfer; i++)
					{
						Card rnd = cards[i];
						if(rnd != card)
						{
							if (rnd.GetAttachment<IgniteEffect>() == null)
							{
								SetTarget(rnd);
							}
						}
						else
						{
							// Drawing the dying card extends the loop by one, so up to the planned
							// number of other cards are still tried.
							transfer++;
						}
					}
				}
			}
		}
		return Response.R_OK;
	}

	private Response LetItBurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		if (m_targets.Count == 0)
		{
			RemoveListen();
			return Response.R_OK;
		}
		// The loop runs over a copy, since damage can detach targets; the count check after the
		// loop relies on that.
		foreach (Card victim in m_targets.ToArray())
		{
			victim.DamageLifeBy(this, 50);
		}

		if (m_targets.Count == 0)
		{
			RemoveListen();
		}
		return Response.R_OK;
	}
}
public class Spark : Sorcery
{
	public Spark()
	{
	}

	protected override void CastImpl()
	{
		base.CastImpl();

		List<Card> cards = new List<Card>();

		BattleHandler handler = GetHandler();

		foreach (Team team in handler.m_battle.m_teams)
		{
			foreach (Caster caster in team.m_casters)
			{
				cards.AddRange(caster.m_ground.m_cards);
			}
		}

		int amount = cards.Count;
		if (amount > 0)
		{
			int rnd = handler.m_battleController.GetRNG().Next(amount);
			BattleObject burnTarget = cards[rnd];

			if(burnTarget.GetAttachment<IgniteEffect>() == null)
			{
				IgniteEffect ignite = new IgniteEffect(this);
				ignite.SetTarget(burnTarget);
			}
		}
	}
}
