/*
 * AntiMagicShieldEffect watches life changes on a caster. The first time a sorcery card would deal
 * damage to it, the effect replaces the amount with 120 and disposes itself. Targets that are not
 * casters dispose the effect at once. AntiMagicShield puts the effect on its own caster for two
 * turns. The AI values it as average sorcery damage plus 120 in life terms.
 */
using UnityEngine;
using System;

public class AntiMagicShieldEffect : Effect {
    public AntiMagicShieldEffect(BattleObject source):base(source){}

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if(attachedTarget is Caster){
            EventHandler eventHandler = CheckSorceryAttack;
            GetHandler().RegisterEvent(
                BattleEventType.BE_PreLifeChange,
                this,
                eventHandler,
                attachedTarget);
        } else {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
    }

    private Response CheckSorceryAttack(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Check if sorcery

        BattleEventDesc_LifeChange d = eventDesc as BattleEventDesc_LifeChange;
        if(d != null){
            Card card = d.m_modder as Card;
            if(card != null
                && card.GetProperty().m_type == CardType.CT_Sorcery
                && d.m_currAmount < 0
                && Macro.IsNumericType(d.m_type, NumericType.NT_Damage))
            {
                d.m_currAmount = 120;
                if(m_source is Card){
                    // The source is recorded as an affecter only when it is a card.
                    d.AddAffecter(m_source, Response.R_OK);
                }

                // Disposing after the first match makes the shield single-use.
                Dispose();
            }
        }
        
        return Response.R_OK;
    }
}

public class AntiMagicShield : Sorcery {
    public AntiMagicShield():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();

        CardType[] types = { CardType.CT_Sorcery };
        // The expected life swing is the average sorcery damage, which no longer lands, plus the
        // 120 it is turned into.
        float gain = ai.GetAssumeAverageNumber(NumericType.NT_Damage, types);
        gain += 120;
        gain = ai.GetLifeInfluence(gain);
        gain = ai.ManaLifeTransfer(gain, GetCaster().m_aiWatcher.m_manaLifeTransferRate);

        gainValue += gain;

        return 0;
    }

    protected override void CastImpl()
    {
        AntiMagicShieldEffect effect = new AntiMagicShieldEffect(this);
        effect.SetTarget(GetCaster());
        effect.SetTurnLimit(2);

        base.CastImpl();
    }
}
