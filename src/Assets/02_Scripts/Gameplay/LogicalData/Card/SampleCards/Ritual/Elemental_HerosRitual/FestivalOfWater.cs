/*
 * Implements a ritual that gains progress whenever its caster casts a card: 25 for a trap, and 50
 * for a ritual or an enchantment. When it triggers, it grants the caster 500 mana. The progress
 * listener is tied to the current caster, so a caster change must drop the old registration and
 * add a new one. The AI side values a cast at the 500 mana it yields. It times the trigger by
 * estimating progress per round from the caster's observed card mix.
 */
using UnityEngine;
using System;

public class FestivalOfWater : Ritual
{
    public FestivalOfWater():base() {
        
    }

    /// <summary>
    /// The AI cast value is the 500 mana that TriggerImpl grants. The costs are left untouched, and
    /// 0 is returned as the priority.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        gainValue += 500;
        return 0;
    }

    public override float GetCastTriggerOpportunity()
    {
        AI_Parameter ai = AI_Parameter.GetInstance();

        AICasterWatcher watcher = GetCaster().m_aiWatcher;
        // Expected progress per round mirrors the amounts in CheckSpellType: the trap share of
        // cards weighted by 25, plus the enchantment-and-ritual share weighted by 50, scaled by
        // casts per round.
        float progressPerRound =
            (
             (25f * (watcher.GetTypeAmount(CardType.CT_Trap) / watcher.m_totalCardAmount)) +
             (50f * ((watcher.GetTypeAmount(CardType.CT_Enchantment) + watcher.GetTypeAmount(CardType.CT_Ritual))
             / watcher.m_totalCardAmount))
            )
            * watcher.m_castTimesPR;
        // Remaining progress divided by the rate gives the estimate; for example, goal 200,
        // progress 100 and rate 50 give 2 rounds. A non-positive rate is passed through unchanged
        // in place of a round count.
        float roundsToCompletion =
            progressPerRound > 0
            ? (GetProperty().m_goal - m_progress) / progressPerRound
            : progressPerRound;

        return ai.GetRitualRoundOpportunity(watcher.m_currentTerminalRound, roundsToCompletion);
    }

    protected override void RegisterCondition() {
        // The current caster is passed in the registration, which is why OnChangeCaster has to
        // re-register.
        EventHandler eventHandler = CheckSpellType;

        GetHandler().RegisterEvent(
            BattleEventType.BE_PostCast,
            this,
            eventHandler,
            GetCaster(),
            null
        );
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        // Unregistering first drops the old caster's listener and avoids adding a second one for
        // the same event.
        UnregisterCondition();
        RegisterCondition();
    }

    private Response CheckSpellType(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Any event description that is not a card-using one yields null, and no progress is made.
        Card usedCard = eventDesc is BattleEventDesc_CardUsing ? ((BattleEventDesc_CardUsing)(eventDesc)).m_usedCard : null;

        if (usedCard != null)
        {
            CardType castType = usedCard.GetProperty().m_type;
            if (castType == CardType.CT_Trap)
            {
                ModProgress(25, this);
            }
            else if (castType == CardType.CT_Ritual || castType == CardType.CT_Enchantment)
            {
                ModProgress(50, this);
            }
        }

        // R_OK is returned for every event, so the ritual only observes the cast and never blocks
        // it.
        return Response.R_OK;
    }

    protected override void TriggerImpl()
    {
        base.TriggerImpl();

        Caster c = GetCaster();
        c.GainManaBy(this, 500);
    }
}
