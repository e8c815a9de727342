/*
 * Creature with CA_Unblockable and CA_Resilience that, while active, zeroes damage from cards and
 * summons a random permanent after each attack. On activation, if AI_Parameter.CheckOnlyList
 * returns more than one card, GoDeath is called on each. Its AI value adds assumed sorcery damage
 * and the average basic cast spend of five card IDs, each scaled by a life cycle.
 */
using UnityEngine;
using System.Collections.Generic;

// Card Name: 	 	ChaosBringerRagnarek					# Card name should be same with the prototype name, and continuous with digit if it is the same card name.
// Card Type: 	 	CT_Creature							    # Card Type.
// Card Ability: 	CA_Unblockable | CA_Resilience           # Card Ability.

/// <summary>
/// Card Script: 	ChaosBringerRagnarek					# Card name should be same with script name.
/// </summary>
public class ChaosBringerRagnarek : Creature
{
    #region Card Ability

    public ChaosBringerRagnarek()
    {
        _SetAbility(CardAbility.CA_Unblockable | CardAbility.CA_Resilience);
    }

    public override int OnCastCalculate(ref float manaCost,
                ref float actionCost, ref float otherCost,
                ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();

        float cycle = ai.GetLifeCycle(this, 3);
        CardType[] attack_and_acceleric = { CardType.CT_Sorcery };
        float damage = ai.GetAssumeAverageNumber(NumericType.NT_Damage,
            attack_and_acceleric);
        // gainValue grows by the assumed sorcery damage times the cycle GetLifeCycle gives for 3.
        gainValue += damage * cycle;

        float basicGain = 0.0f;
        int mainID = 177;
        int maxID = 182;
        // The loop reads IDs 177 to 181, five in all, which is why the sum is divided by 182 -
        // 177; changing either bound means changing the divisor too.
        for (; mainID < maxID; mainID++)
        {
            basicGain += ai.GetBasicCastSpend(DB_Card.GetPropertyFieldByID(mainID));
        }
        basicGain /= (182 - 177);
        gainValue += cycle * basicGain;
        return 0;
    }
    #endregion

    #region Event Receiver

    protected override void OnActivated()
    {
        base.OnActivated();
        // OnDeactivated unregisters this handler, so the damage shield lasts only while the card
        // is active.
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, CheckDamage, this, null);

        CheckOnly();
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this, null);
    }

    private void CheckOnly()
    {
        List<Card> retList = AI_Parameter.GetInstance().CheckOnlyList(this);
        // A single listed card leaves everything untouched; with two or more, each of them is sent
        // to GoDeath.
        if (retList.Count > 1)
        {
            foreach (Card card in retList)
            {
                card.GoDeath();
            }
        }
    }

    private Response CheckDamage(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange modDesc = eventDesc as BattleEventDesc_LifeChange;
        // Only a loss is cancelled: a negative amount typed as damage whose modder is a Card;
        // damage from other sources still passes through.
        if (modDesc != null && modDesc.m_currAmount < 0 && Macro.IsNumericType(modDesc.m_type, NumericType.NT_Damage)
            && modDesc.m_modder is Card)
        {
            modDesc.m_currAmount = 0;
            modDesc.AddAffecter(this, Response.R_OK);
        }
        return Response.R_OK;
    }
    #endregion

    #region Command Line
    protected override void AttackImpl(List<BattleObject> targets)
    {
        base.AttackImpl(targets);

        int[] ragnareks = { 177, 178, 179, 180, 181 };
        BattleHandler handler = GetHandler();
        // Next(5) yields 0 to 4, one index per entry, so a roll of 2 summons ID 179.
        int randValue = handler.m_battleController.GetRNG().Next(5);
        handler.SummonPermanent(GetCaster(), ragnareks[randValue], this);
    }
    #endregion
}
