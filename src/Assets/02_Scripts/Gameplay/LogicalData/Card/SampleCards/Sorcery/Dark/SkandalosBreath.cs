/*
 * Implements an attack sorcery that freezes each caster it hits for one turn. GetAttackTarget
 * first looks for a non-resilient creature on the caster's own ground. If it finds one, it
 * destroys it and attacks the normal attack target; otherwise the caster picks the target itself.
 * The AI estimate follows the same split. With a creature, the freeze counts as gain and the
 * creature's spend as cost. Without one, the card's attack is treated as life the caster may lose,
 * and the harmful-of-no-use priority is added.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkandalosBreath : Sorcery {
    public SkandalosBreath():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = caster.m_aiWatcher;

        List<BattleObject> listObject = new List<BattleObject>();
        listObject.Add(caster);

        // The freeze value is evaluated for one turn on a list holding only the casting caster.
        float basicGain = ai.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), 1, listObject);
        // A value of -1 marks that no sacrificable creature was found.
        float lifeCost = -1;
        float actionGain = 0;

        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty().m_type == CardType.CT_Creature &&
                (card.CalcAbility() & CardAbility.CA_Resilience) == 0) {

                lifeCost = ai.GetBasicCastSpend(card.GetProperty());
                break;
            }
        }

        if(lifeCost == -1){
            actionGain = CalcAttack();
            otherCost += (ai.ManaLifeTransfer(ai.GetLifeInfluence(actionGain), watcher.m_manaLifeTransferRate) + basicGain);
        } else {
            gainValue += basicGain;
            otherCost += lifeCost;
        }

        int result = 0;

        // actionGain is set only in the no-creature branch, so the extra priority applies there
        // alone.
        if(actionGain > 0){
            result = watcher.CheckAllowLoseLife(actionGain)
               ? 0
               : ai.SPELL_LIFEDANGER_PRIORITY;
            result += ai.SPELL_OFNOUSE_HARMFUL_PRIORITY;
        }

        return result;
    }

    public override List<BattleObject> GetAttackTarget()
    {
        List<BattleObject> list = new List<BattleObject>(1);
        Caster caster = GetCaster();

        Card theTrap = null;

        // This uses the same selection as the AI estimate, so both agree on which creature is
        // consumed.
        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty().m_type == CardType.CT_Creature &&
                (card.CalcAbility() & CardAbility.CA_Resilience) == 0) {

                theTrap = card;
                break;
            }
        }

        BattleObject t = null;

        if(theTrap == null){
            t = caster.TargetCaster(this, TargetType.TT_Attack);
        } else {
            theTrap.DestroyDirectly(this);

            t = GetTarget(TargetType.TT_Attack);
        }

        list.Add(t);

        return list;
    }

    protected override void AttackImpl(List<BattleObject> targets)
    {
        // The base attack resolves first, and the freeze is applied afterwards to each target that
        // is a caster.
        base.AttackImpl(targets);

        foreach (BattleObject target in targets) {
            if(target is Caster){
                (target as Caster).AddStatus(this, CasterStatus.CS_FREEZE, 1);
            }
        }
    }
}
