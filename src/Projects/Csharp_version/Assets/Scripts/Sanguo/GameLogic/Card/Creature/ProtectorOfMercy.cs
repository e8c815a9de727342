/*
 * Creature that, while active, gives the Regenerate ability to its caster's non-Faerie creatures
 * through a join modifier filtered by CheckNotProtector. Activation attaches the modifier to the
 * caster, deactivation detaches it and a caster change moves it. The AI estimate values the
 * creatures that would regenerate.
 */
using UnityEngine;

public class ProtectorOfMercy : Creature
{
    private Modifier_Join m_modifier;

    public ProtectorOfMercy()
	{
		_SetAbility(CardAbility.CA_Immortal);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();

		// No gain is added when the AI check reports this card already on the ground.
		if (!ai.CheckSelfInGround(this))
		{
			AICasterWatcher casterWatcher = GetCaster().m_aiWatcher;

			Caster caster = GetCaster();
			float crtInGround = 0;
			foreach (Card card in caster.m_ground.m_cards)
			{
				if (card.GetProperty().m_raceID != (int)RaceType.RT_Faerie
					&& card.GetProperty().m_type == CardType.CT_Creature)
				{
					crtInGround++;
				}
			}
			// The argument adds a ratio to a count. For example, 8 matching cards out of 40 gives
			// 0.2, plus 3 non-Faerie creatures on the ground, so 3.2 is passed.
			float regenRate = casterWatcher.GetMixedAmount(false, (int)RaceType.RT_Faerie,
				true, CardType.CT_Creature) / casterWatcher.m_totalCardAmount;
			float gainValue_temp = ai.GetJoinAbilityGainValue(this, CardAbility.CA_Regenerate,
				regenRate + crtInGround);

			gainValue += gainValue_temp;
		}

		return 0;
	}

	protected override void OnActivated()
    {
        base.OnActivated();

        m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this,
            (int)CardAbility.CA_Regenerate);
        m_modifier.m_checkDelegate = CheckNotProtector;
        m_modifier.SetTarget(GetCaster());
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();

        m_modifier.DetachFromTarget(GetCaster());
        m_modifier = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        m_modifier.Dispose();
        m_modifier.SetTarget(GetCaster());
    }

    /// <summary>
    /// Non-card objects, non-creatures and Faerie creatures are excluded.
    /// </summary>
    bool CheckNotProtector(BattleObject bo, ModifierType type)
    {
        Card card = (bo as Card);
        if (card != null && card.GetProperty().m_type == CardType.CT_Creature
            && card.GetProperty().m_raceID != (int)RaceType.RT_Faerie)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
