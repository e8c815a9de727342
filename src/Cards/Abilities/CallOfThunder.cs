/*
 * Uncounterable sorcery that destroys at most two non-Resilience cards from the grounds of the
 * target team's casters, taking traps first. The AI gain is twice the average basic cast spend of
 * those cards.
 */
using System;
using System.Collections.Generic;

public class CallOfThunder : Sorcery
{
    public CallOfThunder()
        : base()
    {
        _SetAbility(CardAbility.CA_Uncounterable);
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        Caster target = GetTarget();
        float finalCost = 0; 
        float totalCost = 0;
        foreach (Caster caster in target.m_team.m_casters)
        {
            foreach (Card card in caster.m_ground.m_cards)
            {
                if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
                {
                    totalCost += aiParam.GetBasicCastSpend(card.GetProperty());
                    // finalCost holds the number of counted cards; their spend goes into
                    // totalCost.
                    finalCost++;
                }
            }
        }
        // Guards the division; e.g. cards with spend 40 and 60 give 100 / 2 = 50, doubled to a
        // gain of 100.
        if (totalCost > 0)
        {
            totalCost /= finalCost;
            totalCost *= 2;
            gainValue += totalCost;
        }
        return 0;
    }

    protected override void CastImpl()
    {
        List<Card> ogTraps = new List<Card>();
        List<Card> ogCards = new List<Card>();
        Caster target = GetTarget();
        foreach (Caster caster in target.m_team.m_casters)
        {
            foreach (Card card in caster.m_ground.m_cards)
            {
                if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
                { 
                    if (card.GetProperty().m_type == CardType.CT_Trap)
                        ogTraps.Add(card);
                    else
                        ogCards.Add(card);
                }
            }
        }
        int totalTrapCount = ogTraps.Count;
        if (totalTrapCount != 0 || ogCards.Count != 0)
        {
            int trapAmount = 2;
            System.Random rng = GetHandler().m_battleController.GetRNG();
            // More than two traps: two random traps are destroyed. Exactly two: both go, in order.
            // Zero or one: shuffled other cards are appended after the trap, so the trap goes
            // first and random others fill the rest; one trap and three others destroys the trap
            // plus one random other.
            if (totalTrapCount > trapAmount)
                ogTraps.Shuffle(rng);
            else if (totalTrapCount != trapAmount)
            {
                ogCards.Shuffle(rng);
                ogTraps.AddRange(ogCards);
            }
            // Caps the count at what exists, so a single eligible card destroys only that one.
            trapAmount = Math.Min(ogTraps.Count, trapAmount);
            if (trapAmount > 0)
            {
                for (int i = 0; i < trapAmount; ++i)
                {
                    ogTraps[i].DestroyDirectly(this);
                }
            }
        }
        base.CastImpl();
    }
}
