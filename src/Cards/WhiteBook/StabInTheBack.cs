/*
 * Trap that triggers when a creature's attack lists the trap's caster among its targets: it
 * interrupts and fails the attack and destroys the attacker. The AI values destroying the first
 * card on the target's ground, or an average creature when that ground is empty. It rates the
 * trigger chance by whether any enemy creature is on the ground.
 */
using System.Collections.Generic;
using System;
using System.Linq;
public class StabInTheBack : Trap
{
    public StabInTheBack()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        LinkedListNode<Card> node = GetTarget().m_ground.m_cards.First;
        Card card = node != null ? node.Value : null;
        float finalGain = 0f;
        // With an empty ground the value uses the assumed average creature damage and the
        // parameterless basic cast spend.
        if (node == null)
        {
            finalGain = aiParam.GetLifeInfluence(aiParam.GetAssumeAverageNumber(NumericType.NT_Damage, new CardType[] { CardType.CT_Creature})) + aiParam.GetBasicCastSpend();
        }
        else
            finalGain = aiParam.GetLifeInfluence(card.CalcAttack()) + aiParam.GetBasicCastSpend(card.GetProperty());
        gainValue += finalGain;
        return 0;
    }

    public override float GetCastTriggerOpportunity()
    {
        BattleHandler battleHandler = GetHandler();
        Caster self = GetCaster();
        float creatureNumber = 0f;
        foreach (Team team in battleHandler.m_battle.m_teams)
        {
            if (team != self.m_team)
            {
                foreach (Caster caster in team.m_casters)
                {
                    foreach (Card card in caster.m_ground.m_cards)
                    {
                        if (card.GetProperty().m_type == CardType.CT_Creature)
                            creatureNumber++;
                    }
                }
            }
        }
        // Any creature on any enemy team's ground makes the trigger certain; otherwise
        // TRIGGER_CONDITIONS_CHANCE is used.
        return creatureNumber > 0 ? 1f : AI_Parameter.GetInstance().TRIGGER_CONDITIONS_CHANCE;
    }

    protected override void RegisterCondition()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_Card_PreAttack, this, new EventHandler(CheckStopAttack));
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_Card_PreAttack, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        // Unregistering and registering again sets the listener up afresh after the owning caster
        // changes.
        UnregisterCondition();
        RegisterCondition();
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        Card card = invoker as Card;
        // invoker is a Card here because CheckStopAttack only triggers for a non-null creature
        // card.
        card.DestroyDirectly(this);
    }

    private Response CheckStopAttack(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Card card = invoker as Card;
        List<BattleObject> targets = eventDesc is BattleEventDesc_Attack ? ((BattleEventDesc_Attack)eventDesc).m_targets : null;
        // TriggerTrap is reached only after the target, attacker and type checks pass.
        if (targets != null && targets.Contains(GetCaster()) && card != null && card.GetProperty().m_type == CardType.CT_Creature
            && Macro.IsResponseOK(TriggerTrap(invoker, eventDesc)))
            return Response.R_INTERRUPTTED | Response.R_FAILED;
        return Response.R_OK;
    }
}
