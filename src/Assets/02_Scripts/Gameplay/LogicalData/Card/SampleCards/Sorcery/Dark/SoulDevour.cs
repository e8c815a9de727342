/*
 * Converts every creature whose race ID is not 3 into permanent 124. The conversion covers the
 * grounds of the casters that Macro.TraverseCaster yields. The AI walks every team's casters. Each
 * such creature adds the difference between card 124's spend and its own spend, to gain on the
 * caster's team and to cost on other teams. An eroding bonus is then added per caster that has
 * converted creatures, weighted by that caster's creature count and assumed end round.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulDevour : Sorcery {
    public SoulDevour():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        BattleHandler h = GetHandler();
        Team team = GetCaster().m_team;
        PropertyField convertData = DB_Card.GetPropertyFieldByID(124);
        float basic = ai.GetBasicCastSpend(convertData);
        // adv is card 124's life divided by 50.
        float adv = convertData.m_life / 50f;

        int count = 0;
        int enchantCount = 0;
        bool casterFlag = false;
        float teamValue = 0;
        float otherValue = 0;
        float otherValueTemp = 0;
        // These dictionaries record, for each caster with convertible creatures, its assumed end
        // round and its creature count.
        Dictionary<Caster, int> casterListTemp = new Dictionary<Caster, int>();
        Dictionary<Caster, int> enchantListTemp = new Dictionary<Caster, int>();

        foreach (Team t in h.m_battle.m_teams) {
            foreach (Caster caster in t.m_casters) {
                foreach (Card card in caster.m_ground.m_cards) {
                    if (card.GetProperty().m_type == CardType.CT_Creature &&
                        card.GetProperty().m_raceID != 3) {

                        casterFlag = true;
                        count++;

                        // The difference can be negative. For example, with card 124 at spend 100,
                        // an enemy creature at spend 150 adds -50 to cost.
                        teamValue += (basic - ai.GetBasicCastSpend(card.GetProperty()));
                    }
                }

                if (casterFlag) {
                    casterListTemp.Add(caster, caster.m_aiWatcher.m_assumeEndTargetRound);
                    enchantListTemp.Add(caster, count);
                }

                // The flag and count are reset for each caster, and the team total is reset below
                // for each team.
                casterFlag = false;
                enchantCount += count;
                count = 0;
            }

            if (t == team) {
                otherValue += teamValue;
            } else {
                otherValueTemp += teamValue;
            }

            teamValue = 0;
        }

        // The eroding value is computed once for the total converted count over one round.
        float realResult = ai.GetErodingGainValue(enchantCount, 1);

        foreach (KeyValuePair<Caster, int> pair in casterListTemp) {
            // The shared value is scaled by adv, the caster's assumed end round and its own
            // converted count.
            basic = adv * realResult * pair.Value * enchantListTemp[pair.Key];

            if(pair.Key.m_team == team){
                otherValue += basic;
            } else {
                otherValueTemp += basic;
            }
        }

        gainValue += otherValue;
        otherCost += otherValueTemp;

        return 0;
    }

    protected override void CastImpl()
    {
        BattleHandler h = GetHandler();
        // Cards are collected before any transfer so the grounds are not changed while they are
        // being iterated.
        List<Card> convertCards = new List<Card>();

        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster())) {
            foreach (Card card in caster.m_ground.m_cards) {
                if (card.GetProperty().m_type == CardType.CT_Creature &&
                    card.GetProperty().m_raceID != 3) {

                    convertCards.Add(card);
                }
            }
        }

        foreach (Card card in convertCards) {
            h.TransferPermanent(124, new List<Card>() { card }, this);
        }

        base.CastImpl();
    }
}
