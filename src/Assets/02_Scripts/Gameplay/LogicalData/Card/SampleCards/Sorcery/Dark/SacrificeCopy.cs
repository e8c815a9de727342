/*
 * Sacrifices up to five non-resilient dark cards from the caster's ground. Each of the five
 * sacrifices that cannot be made costs 200 life instead. Each remaining water card then gives
 * every living teammate 100 mana, and each remaining nature card gives every living teammate 100
 * action. The AI estimate walks the ground in the same order. It books the cast spend of
 * sacrificed cards and any leftover life loss as costs, and counts water and nature cards as mana
 * gain per ally.
 */
using UnityEngine;
using System.Collections.Generic;

public class SacrificeCopy : Sorcery {
    public SacrificeCopy():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();
        AICasterWatcher watcher = caster.m_aiWatcher;
        AI_Parameter ai = AI_Parameter.GetInstance();

        float manaGain = 0;
        // 1000 equals five sacrifices at 200 life each, and each sacrificed card deducts 200. For
        // example, 2 dark cards leave 600 life to lose.
        float checkLife = 1000;
        float sacrificeCost = 0;
        CardElement currentType;

        foreach (Card card in caster.m_ground.m_cards) {
            currentType = card.CalcElement();

            if (checkLife > 0 && (currentType & CardElement.CE_Dark) != 0 
                && (card.CalcAbility() & CardAbility.CA_Resilience) == 0) {

                checkLife -= 200;
                sacrificeCost += ai.GetBasicCastSpend(card.GetProperty());
            } else {
                if ((currentType & CardElement.CE_Water) != 0) {
                    manaGain += 100;
                }
                if ((currentType & CardElement.CE_Nature) != 0) {
                    manaGain += 100;
                }
            }
        }

        if (manaGain > 0){
            manaGain *= watcher.m_currentAllyAmount;
            gainValue += manaGain;
        }

        otherCost += sacrificeCost;

        // When all five sacrifices are covered, no life is lost and there is no life-danger check.
        if(checkLife <= 0){
            return 0;
        }

        float sacrificeLifeCost = ai.GetLifeInfluence(checkLife);
        float convertCost = ai.ManaLifeTransfer(sacrificeLifeCost, watcher.m_manaLifeTransferRate);
        otherCost += convertCost;

        int priority = watcher.CheckAllowLoseLife(checkLife)
               ? 0
               : ai.SPELL_LIFEDANGER_PRIORITY;
        return priority;
    }

    protected override void CastImpl()
    {
        Caster caster = GetCaster();
        Team team = caster.m_team;
        
        int healthPoint = 5;
        // A copy is iterated because DestroyDirectly changes the ground during the loop.
        List<Card> allCards = new List<Card>(caster.m_ground.m_cards);

        foreach (Card card in allCards) {
            if((card.CalcElement() & CardElement.CE_Dark) != 0 && (card.CalcAbility() & CardAbility.CA_Resilience) == 0){
                healthPoint--;
                card.DestroyDirectly(this);

                if(healthPoint == 0){
                    break;
                }
            }
        }

        if(healthPoint > 0){
            // Each sacrifice short of five costs 200 life; for example, 2 sacrificed cards cost 3
            // × 200 = 600.
            caster.LoseLifeBy(this, healthPoint * 200);
        }

        float manaGain = 0;
        float actionGain = 0;
        BattleHandler handler = GetHandler();
        CardElement currentType = CardElement.CE_None;

        // Counting happens on the live ground after destruction, so sacrificed cards add no mana
        // or action.
        foreach (Card card in caster.m_ground.m_cards) {
            currentType = card.CalcElement();
            if((currentType & CardElement.CE_Water) != 0){
                manaGain += 1;
            }
            if((currentType & CardElement.CE_Nature) != 0){
                actionGain += 1;
            }
        }

        manaGain *= 100;
        actionGain *= 100;

        if(manaGain > 0 || actionGain > 0){
            foreach (Team t in handler.m_battle.m_teams) {
                if(t == team){
                    foreach (Caster c in t.m_casters) {
                        if(!c.m_dead){
                            if(manaGain > 0){
                                c.GainManaBy(this, manaGain);
                            }
                            if(actionGain > 0){
                                c.GainActionBy(this, actionGain);
                            }
                        }
                    }
                }
            }
        }

        base.CastImpl();
    }
}
