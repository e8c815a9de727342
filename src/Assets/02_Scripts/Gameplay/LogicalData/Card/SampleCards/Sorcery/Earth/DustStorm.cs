/*
 * DustStormEffect grants the block ability to every card it targets through one shared joining
 * modifier, and disposes itself if set on something that is not a card. DustStorm sets a single
 * effect instance on every card on the grounds of the casters from Macro.TraverseCaster, for one
 * turn. The AI sums, for each teammate whose life is in danger, the damage that blocking would
 * absorb.
 */
using UnityEngine;
using System.Collections.Generic;

public class DustStormEffect : Effect
{
    /// <summary>
    /// One modifier is shared by all targets and is created on the first card attach.
    /// </summary>
    private Modifier_Join m_modifier = null;

    public DustStormEffect(BattleObject source) : base(source) { }
    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if(attachedTarget is Card){
            if (m_modifier == null)
            {
                m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this, CardAbility.CA_Block);
            }

            m_modifier.SetTarget(attachedTarget);
        } else {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        m_modifier.DetachFromTarget(attachedTarget);

        // When only one target is still recorded, the shared modifier is dropped so a later attach
        // builds a fresh one.
        if(m_targets.Count == 1) {
            m_modifier = null;
        }
    }
}

public class DustStorm : Sorcery {
    public DustStorm():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster c = GetCaster();
        AICasterWatcher watcher = c.m_aiWatcher;
        Team forceTeam = c.m_team;

        float lifePointTotal = 0;
        float daPointTotal = 0;
        float currentLifePoint = 0;

        foreach (Caster caster in forceTeam.m_casters) {
            if (ai.CheckInDangerLifeRate(caster) && caster.m_ground.m_cards.Count > 0) {
                currentLifePoint = 0;
                daPointTotal = 0;

                foreach (Card card in caster.m_ground.m_cards) {
                    currentLifePoint += card.GetCurrentLife();
                }

                foreach (Caster target in caster.m_aiWatcher.m_currentTargetOnMe) {
                    foreach (Card card in target.m_ground.m_cards) {
                        if(card is Creature && card.GetProperty().m_attackable) {
                            daPointTotal += card.CalcAttack();
                        }
                    }
                }

                // Absorbed damage is the smaller of the cards' total life and the incoming attack.
                // For example, cards with 300 life facing 180 attack count 180.
                if(currentLifePoint > daPointTotal){
                    lifePointTotal += daPointTotal;
                } else {
                    lifePointTotal += currentLifePoint;
                }
            }
        }

        float gainValue1 = ai.ManaLifeTransfer(ai.GetLifeInfluence(lifePointTotal), watcher.m_manaLifeTransferRate);
        gainValue += gainValue1;

        return 0;
    }

    protected override void CastImpl()
    {
        DustStormEffect effect = new DustStormEffect(this);

        // Cards are gathered first, and then the same effect instance is set on each of them.
        List<Card> allCards = new List<Card>();

        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster())) {
            if(caster.m_ground.m_cards.Count > 0){ 
                allCards.AddRange(caster.m_ground.m_cards);
            }
        }

        foreach (Card card in allCards) {
            effect.SetTarget(card);
        }

        effect.SetTurnLimit(1);

        base.CastImpl();
    }
}
