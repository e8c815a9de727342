/*
 * Creature that, while active, adds 100 attack to every sorcery in the battle. It also makes a
 * caster using an attackable sorcery first pay 100 life, and the handler returns failed and
 * interrupted when that payment fails. Activation registers the pre-cast handler and attaches the
 * filtered attack modifier to the battle, and deactivation undoes both. Each cycle adds 20 stacks
 * of a demon-power effect on its caster. The AI estimates weigh each caster's extra sorcery damage
 * against the life paid, and value the cycle stacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class SammaelTheWrath : Creature
{
	private Modifier_Add m_modifier;

    public SammaelTheWrath()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher casterWatcher = caster.m_aiWatcher;
		float lifeCycle = ai.GetLifeCycle(this, 3);

		float gainValue_total = 0;
		float otherCost_total = 0;

		float gainValue_single;
		CardType[] sorceryType = new CardType[]{ CardType.CT_Sorcery };
		List<Caster> casters = new List<Caster>();
		GetHandler().m_battle.GetDescendantOfType(ref casters);
		foreach (Caster c in casters)
		{
			if (c.m_dead)
			{
				continue;
			}
			if (c.m_aiWatcher.m_manaLifeTransferRate >= 1)
			{
				continue;
			}
			// For each caster, the value is the transferred 100, times casts per round, times the
			// sorcery share (enemy rate or own amount), times the life cycle, minus the 100 life
			// paid. If that product is 150, the net is 50.
			gainValue_single = ai.ManaLifeTransfer(100, c.m_aiWatcher.m_manaLifeTransferRate, true)
				* c.m_aiWatcher.m_castTimesPR;
			gainValue_single *= (c != caster ?
					ai.GetEnemyTypeContainRate(sorceryType)
					:
					casterWatcher.GetTypeAmount(CardType.CT_Sorcery));
			gainValue_single *= lifeCycle;
			gainValue_single = gainValue_single - 100;
			// The caster shares its own team, so its own value and its allies' land in otherCost
			// while enemies' land in gainValue.
			if (c.m_team == caster.m_team)
			{
				otherCost_total += gainValue_single;
			}
			else
			{
				gainValue_total += gainValue_single;
			}
		}

		gainValue += gainValue_total;
		otherCost += otherCost_total;

		return 0;
	}
	public override int OnCycleCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		AICasterWatcher casterWatcher = GetCaster().m_aiWatcher;
		float powerValue = ai.GetPowerOfDemonValue(20, casterWatcher.m_total_averageAttack,
			casterWatcher.m_assumeEndTargetRound * casterWatcher.m_castTimesPR);

		// A negative power value becomes a positive other cost rather than a negative gain.
		if (powerValue > 0)
		{
			gainValue += powerValue;
		}
		else
		{
			otherCost -= powerValue;
		}
		return 0;
	}

	protected override void CycleImpl()
	{
		base.CycleImpl();

		Caster caster = GetCaster();
		PowerOfDemonEffect effect = caster.GetAttachment<PowerOfDemonEffect>();
		if (effect == null)
		{
			// The effect is created once per caster and reused, so repeated cycles accumulate
			// stacks: two cycles give 40.
			effect = new PowerOfDemonEffect(this);
			caster.AttachObject(effect);
		}
		effect.AddStack(20);
	}

	protected override void OnActivated()
	{
		base.OnActivated();

		BattleHandler handler = GetHandler();
		handler.RegisterEvent(BattleEventType.BE_PreCast, this, CastSorcery, null, null);

		m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcAttack, this, 100);
		m_modifier.m_checkDelegate = CheckSorcery;
		m_modifier.SetTarget(handler.m_battle);
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();

		BattleHandler handler = GetHandler();
        handler.UnregisterEvent(BattleEventType.BE_PreCast, this, null);

		m_modifier.DetachFromTarget(GetHandler().m_battle);
		m_modifier.m_checkDelegate = null;
		m_modifier = null;
	}

	private bool CheckSorcery(BattleObject bo, ModifierType type)
	{
		return bo is Sorcery;
	}

	private Response CastSorcery(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		Card card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
		// Only attackable sorceries carried by a card-using event cost life. Other events pass
		// with OK.
		if (card != null && card.GetProperty().m_type == CardType.CT_Sorcery
			&& card.GetProperty().m_attackable)
		{
			Caster caster = invoker as Caster;
			Response r = caster.SpendLifeBy(this, 100);
            if (!Macro.IsResponseOK(r))
            {
                return Response.R_FAILED | Response.R_INTERRUPTTED;
            }
        }
        return Response.R_OK;
    }
}
