/*
 * Enchantment that reacts after each sorcery its caster casts, provided the caster has at least
 * one grounded card. It raises an ability-trigger event and strengthens one random grounded
 * creature with +50 max life, 50 healed life and +10 attack. Those modifiers are created per
 * trigger with no source and are not kept by this class. OnCastCalculate values it by expected
 * sorcery casts over this card's life cycle times an estimated creature attack. OnChangeCaster
 * re-registers the handler for the new caster by running EffectOffImpl and then EffectOnImpl.
 */
using System.Collections.Generic;

public class StrataAmplification : Enchantment {
    #region implement interfaces
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance ();
        Caster caster = GetCaster ();
        AICasterWatcher watcher = caster.m_aiWatcher;

        float creatureAmount = watcher.GetTypeAmount (CardType.CT_Creature);
        // With no creature cards counted, the card adds no gain.
        if (creatureAmount > 0) {
            float currentLifeCycle = aiParam.GetLifeCycle (this, 3);
            // For positive average life L, (L + 50) / 50 - L / 50 is 1, so the estimate is average
            // attack + 10; for L = 100 the factor is 3 - 2.
            float averageCreatureAttack = watcher.m_creature_averageLife > 0.0f ? ((watcher.m_creature_averageLife + 50.0f) / 50.0f - watcher.m_creature_averageLife / 50.0f) * watcher.m_creature_averageAttack + 10.0f : 10.0f;
            float sorceryAmount = watcher.GetTypeAmount (CardType.CT_Sorcery);
            if (sorceryAmount > 0) {
                sorceryAmount /= watcher.m_totalCardAmount;
                // Sorcery share × life cycle × estimated attack × cast rate.
                sorceryAmount *= currentLifeCycle * averageCreatureAttack * watcher.m_castTimesPR;
            }
            gainValue += sorceryAmount;
        }
        return 0;
    }
    #endregion

    protected override void EffectOnImpl ()
    {
        GetHandler ().RegisterEvent (BattleEventType.BE_AfterCast, this, CastSucceed, GetCaster (), null);
    }

    protected override void EffectOffImpl ()
    {
        GetHandler ().UnregisterEvent (BattleEventType.BE_AfterCast, this);
    }

    protected override void OnChangeCaster ()
    {
        base.OnChangeCaster ();
        EffectOffImpl ();
        EffectOnImpl ();
    }

    private Response CastSucceed (BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_CardUsing desc = eventDesc as BattleEventDesc_CardUsing;
        Card card = desc != null ? desc.m_usedCard : null;
        Caster caster = GetCaster ();
        // The condition needs only some grounded card; creatures are filtered out afterwards.
        if (card.GetProperty ().m_type == CardType.CT_Sorcery && caster.m_ground.m_cards.Count > 0) {

            // trigger
            BattleEventDesc_AbilityTrigger triggerDesc = new BattleEventDesc_AbilityTrigger (invoker, eventDesc);
            GetHandler ().TriggerEvent (BattleEventType.BE_Card_AbilityTrigger, this, triggerDesc);

            // filter out creatures
            List<Card> creatures = new List<Card> ();
            foreach (Card creature in caster.m_ground.m_cards) {
                if (creature.GetProperty ().m_type == CardType.CT_Creature) {
                    creatures.Add (creature);
                }
            }

            if (creatures.Count > 0) {
                // Draws from the battle controller's RNG only when there is more than one creature
                // to choose from.
                Card selectedCreature = creatures.Count > 1 ? creatures [GetHandler ().m_battleController.GetRNG ().Next (creatures.Count)] : creatures [0];

                Modifier_Add modifierLife = new Modifier_Add (ModifierType.MT_Card_CalcMaxLife, null, 50.0f);
                modifierLife.SetTarget (selectedCreature);
                // Life gain follows the max-life raise by the same 50.
                selectedCreature.GainLifeBy(this, 50.0f);

                Modifier_Add modifierAttack = new Modifier_Add (ModifierType.MT_Card_CalcAttack, null, 10.0f);
                modifierAttack.SetTarget (selectedCreature);
            }
        }
        return Response.R_OK;
    }
}
