/*
 * Gives the block ability to the enchantment with the highest current life on the caster's ground.
 * No effect or turn limit is attached to it here. The AI adds the join-ability value of block only
 * when the caster has at least one enchantment.
 */
using UnityEngine;

public class GroundBreaking : Sorcery {
    public GroundBreaking():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster caster = GetCaster();

        bool flag = false;

        foreach (Card card in caster.m_ground.m_cards) {
            if(card is Enchantment){
                flag = true;
                break;
            }
        }

        if (flag) {
            gainValue += ai.GetJoinAbilityGainValue(this, CardAbility.CA_Block, 1);
        }

        return 0;
    }

    protected override void CastImpl()
    {
        Caster caster = GetCaster();

        if (caster.m_ground.m_cards.Count > 0) {

            Card maxLifeCard = null;
            float currentLife = 0;
            float maxLife = float.MinValue;

            foreach (Card card in caster.m_ground.m_cards) {
                if(card is Enchantment){
                    currentLife = card.GetCurrentLife();

                    // A strict comparison means the earliest card in ground order wins ties.
                    if (currentLife > maxLife) {
                        maxLife = currentLife;
                        maxLifeCard = card;
                    }
                }
            }

            if(maxLifeCard != null){
                // The modifier has a null source and is not stored anywhere in this class.
                Modifier_Join modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, null, CardAbility.CA_Block);
                modifier.SetTarget(maxLifeCard);
            }
        }

        base.CastImpl();
    }
}
