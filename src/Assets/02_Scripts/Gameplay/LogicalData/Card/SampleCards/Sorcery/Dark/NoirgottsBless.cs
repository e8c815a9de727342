/*
 * Adds 150 progress to every ritual on the caster's ground when cast. The AI values each ritual's
 * share as its cast spend per point of goal, times the progress actually usable: the remaining
 * progress capped at 150.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoirgottsBless : Sorcery {
    public NoirgottsBless():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster caster = GetCaster();

        float gainPoint = 0;
        float healthPoint = 0;

        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty().m_type == CardType.CT_Ritual) {
                healthPoint = card.GetProperty().m_goal - (card as Ritual).m_progress;
                // For example, spend 300, goal 600 and progress 500 leave 100 remaining, which
                // gives 300 / 600 × 100 = 50.
                gainPoint += ai.GetBasicCastSpend(card.GetProperty()) / card.GetProperty().m_goal * Utils.Min(healthPoint, 150);
            }
        }

        gainValue += gainPoint;

        return 0;
    }

    protected override void CastImpl()
    {
        // Iterating a copy keeps the loop independent of any ground changes that ModProgress
        // causes.
        List<Card> allRitual = new List<Card>();
        allRitual.AddRange(GetCaster().m_ground.m_cards);
        Ritual realCard = null;

        foreach (Card card in allRitual) {
            realCard = card as Ritual;

            if (realCard != null) {
                realCard.ModProgress(150, this);
            }
        }

        base.CastImpl();
    }
}
