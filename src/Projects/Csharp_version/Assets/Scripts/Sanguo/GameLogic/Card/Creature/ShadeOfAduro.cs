/*
 * Creature whose attack takes the first attackable sorcery from its caster's pile, deals that
 * sorcery's attack as damage and sends it to the nether. When no such sorcery exists, it sends
 * itself to the nether instead. While active, it puts a gain-value modifier on its caster's hand,
 * so attackable sorceries there are valued higher by their transferred attack. The AI cast
 * estimate sums the attack of the sorceries it expects to fetch.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadeOfAduro : Creature
{
	private Modifier_Add m_modGainValue;

    public ShadeOfAduro()
	{
		_SetAbility(CardAbility.CA_Immortal | CardAbility.CA_Resilience);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		Caster caster = GetCaster();
		float life = ai.GetLifeCycle(this, 3);
		float mana = 0;
		foreach (Card card in caster.m_pile.m_cards)
		{
			if (card.GetProperty().m_type == CardType.CT_Sorcery)
			{
				// A life cycle of 3 counts the first three sorceries. A starting value of zero or
				// less never equals zero here, so every sorcery in the pile is counted.
				life--;
				mana += card.GetAttack();
				if (life == 0)
				{
					break;
				}
			}
		}
		mana = ai.ManaLifeTransfer(mana, caster.m_aiWatcher.m_manaLifeTransferRate, true);
		gainValue += mana;

		return 0;
	}

	protected override void OnActivated()
	{
		base.OnActivated();

		Caster caster = GetCaster();
		m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, 0);
		m_modGainValue.m_checkDelegate = CheckSorcery;
		m_modGainValue.SetTarget(caster.m_hand);
	}

	protected override void OnDeactivated()
	{
		base.OnDeactivated();

		Caster caster = GetCaster();
		m_modGainValue.DetachFromTarget(caster.m_hand);
		m_modGainValue.m_checkDelegate = null;
		m_modGainValue = null;
	}

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();

		Caster caster = GetCaster();
		m_modGainValue.Dispose();
		m_modGainValue.SetTarget(caster.m_hand);
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);
		Caster caster = GetCaster();

		Card sorcery = null;
		foreach (Card card in caster.m_pile.m_cards)
		{
			if (card.GetProperty().m_type == CardType.CT_Sorcery
				&& card.GetProperty().m_attackable)
			{
				sorcery = card;
				break;
			}
		}

		if (sorcery != null)
		{
			caster.ViewCards(new List<Card>() { sorcery });
			AttachObject(sorcery);
			BattleObject target = GetTarget(TargetType.TT_Damage, null, null);
			DealDamageTo(target, sorcery.CalcAttack());
			sorcery.PlaceNether();
			DetachObject(sorcery);
		}
		else
		{
			ToNetherDirectly(this);
		}
	}

	bool CheckSorcery(BattleObject bo, ModifierType type)
	{
		Card card = bo as Card;
		if (card.GetProperty().m_type == CardType.CT_Sorcery
			&& card.GetProperty().m_attackable)
		{
			AI_Parameter ai = AI_Parameter.GetInstance();
			float addValue = ai.ManaLifeTransfer(card.CalcAttack(),
				card.GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
			// The one modifier's amount is rewritten on each check, so it carries the value of the
			// card just checked. A sorcery with attack 40 sets it to 40 after the transfer.
			m_modGainValue.AddNumber = addValue;
			return true;
		}
		else
		{
			return false;
		}
	}
}
