/*
 * Sorcery that seals the first three cards of the target's ground for one turn under a single
 * SealEffect; the AI gain is one turn of seal on those same cards.
 */
using System.Collections.Generic;
public class FrostShock : Sorcery
{
    public FrostShock()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster target = GetTarget();
        List<BattleObject> temp = new List<BattleObject>();
        int tempNum = 4;
        foreach (Card card in target.m_ground.m_cards)
        {
            // Pre-decrement lets 4 -> 3, 2, 1 pass and stops on the fourth card at 0, so at most
            // three cards are taken.
            if (--tempNum > 0)
                temp.Add(card);
            else
                break;
        }
        if (temp.Count > 0)
        {
            float result = AI_Parameter.GetInstance().GetEffectGainValue(typeof(SealEffect).Name, 1, temp);
            gainValue += result;
        }
        return 0;
    }

    protected override void CastImpl()
    {
        Caster target = GetTarget();
        List<Card> temp = new List<Card>();
        int tempNum = 4;
        foreach (Card card in target.m_ground.m_cards)
        {   
            if (--tempNum > 0)
                temp.Add(card);
            else
                break;
        }
        // An empty ground creates no SealEffect; the base attack still runs.
        if (temp.Count > 0)
        {
            SealEffect se = new SealEffect(this);
            foreach (Card card in temp)
            {
                se.SetTarget(card);
            }
            se.SetTurnLimit(1);
        }
        base.CastImpl();
    }
}
