/*
 * Destroys up to two non-resilient cards on the target's ground, or three if the caster's ground
 * holds a card of race 8. It then shows the target the same number of top library cards. The
 * target draws that many cards, and each draw that lets the process continue has its card placed
 * to the card's owner pile. The AI values the cast as the cast spend of the cards it would
 * destroy, taken in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Earthquake : Sorcery{
    public Earthquake():base() {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster caster = GetCaster();
        Caster target = GetTarget();

        // This count rule is repeated in CastImpl, so the estimate and the effect use the same
        // limit.
        int count = 2;

        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty().m_raceID == 8) {
                count = 3;
                break;
            }
        }

        int number = 0;
        float costValue = 0;

        foreach (Card card in target.m_ground.m_cards) {
            if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0) {
                number++;
                costValue += ai.GetBasicCastSpend(card.GetProperty());

                if (number == count) {
                    break;
                }
            }
        }

        gainValue += costValue;

        return 0;
    }

    protected override void CastImpl()
    {
        Caster caster = GetCaster();
        Caster target = GetTarget();

        int count = 2;
        
        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty().m_raceID == 8) {
                count = 3;
                break;
            }
        }

        // A copy is iterated because DestroyDirectly changes the target's ground.
        List<Card> cards = new List<Card>(target.m_ground.m_cards);

        int num = 0;

        foreach (Card card in cards) {
            if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0) {
                num++;

                card.DestroyDirectly(this);

                if (num == count) {
                    break;
                }
            }
        }

        List<Card> theCards = target.SelectMultipleHeadCards(count, BattlePlace.BP_Library);
        if (theCards != null) {
            target.ViewCards(theCards);
        }

        Response re = Response.R_OK;
        Card card1 = null;

        for (int i = 0; i < count; i++) {
            // Responses are OR-ed together, so each check sees the combined result of every draw
            // so far, not only the current one.
            re |= target.DrawCard(out card1);
            if (Macro.IsProcessContinue(re)) {
                card1.PlaceTo(card1.GetOwnerPile());
            }
        }

        base.CastImpl();
    }
}
