/*
 * Trap that fires when a card enters its target's ground from a different place other than the
 * parallel place. It destroys every non-Resilience card there and summons the card with id 68 for
 * the target once per destroyed card. The AI weighs the destroyed cards' spend as gain against one
 * card 68 per such card as cost, and always rates the trigger chance at 1.
 */
using System.Collections.Generic;

public class Quicksand : Trap
{
    public Quicksand()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance(); ;
        Caster target = GetTarget();
        float hitGain = 0f;
        float healGain = aiParam.GetBasicCastSpend(DB_Card.GetPropertyFieldByID(68));
        float cardNumber = 0f;
        foreach (Card card in target.m_ground.m_cards)
        {
            if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
            {
                cardNumber++;
                hitGain += aiParam.GetBasicCastSpend(card.GetProperty());
            }
        }
        // E.g. three non-Resilience cards with spend 20, 30 and 40 give a gain of 90 and a cost of
        // three times card 68's spend.
        healGain *= cardNumber;
        gainValue += hitGain;
        otherCost += healGain;
        return 0;
    }

    public override float GetCastTriggerOpportunity()
    {
        return 1.0f;
    }

    protected override void RegisterCondition()
    {
        EventHandler eventHandler = new EventHandler(CheckGround);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, eventHandler);
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        Caster target = GetTarget();
        // Copying the ground first keeps the loop stable while destroyed cards leave it.
        List<Card> targets = new List<Card>(target.m_ground.m_cards);
        int moveQuantity = 0;
        foreach (Card card in targets)
        {
            if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
            {
                card.DestroyDirectly(this);
                moveQuantity++;
            }
        }
        // E.g. four ground cards with one Resilience card destroy three and summon three.
        for (int i = 0; i < moveQuantity; ++i)
            GetHandler().SummonPermanent(target, 68, this);
    }

    private Response CheckGround(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
        if (desc != null && desc.m_finalPlace == GetTarget().m_ground && desc.m_origPlace.m_placeID != BattlePlace.BP_Parallel
            && desc.m_origPlace != desc.m_finalPlace)
        {
            TriggerTrap(invoker, eventDesc);
        }
        return Response.R_OK;
    }
}
