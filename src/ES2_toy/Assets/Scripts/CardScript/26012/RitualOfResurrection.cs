/*
 * Ritual that, when triggered, removes the ShadowErodingEffect from its target and moves every
 * creature in the caster's pile onto the ground. Progress rises by 5 per stack added to a
 * ShadowErodingEffect whose GetCaster is the ritual's target. It falls by 50 whenever any card
 * enters a Nether place from another place. The AI side values the creatures brought back as gain
 * and the removed eroding stacks as cost, and returns 1 from the trigger estimate once a copy is
 * on the ground.
 */
using System.Collections.Generic;

public class RitualOfResurrection : Ritual
    {
        public RitualOfResurrection()
        {
        }
		
        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            if (!aiPara.CheckSelfInGround(this))        // 点仪式已经放到场上了，就不加分了
            {
                Caster caster = GetCaster();
                AICasterWatcher myWatcher = caster.m_aiWatcher;
                float grave = 0;
                float extraCost = 0;
                // Each creature in the pile adds its basic cast spend, since the trigger puts all
                // of them back on the ground.
                foreach (Card cardInPile in caster.m_pile.m_cards)
                {
                    if (cardInPile.GetProperty().m_type == CardType.CT_Creature)
                    {
                        grave += aiPara.GetBasicCastSpend(cardInPile.GetProperty());    // 完整拿回场上
                    }
                }
                if (grave > 0)
                {
                    gainValue += grave;
                }
                
                Caster target = GetTarget();
                // The trigger removes this effect from the target, so its value over the assumed
                // remaining rounds, converted to mana terms, is counted as a cost.
                ShadowErodingEffect erodingEf = target.GetAttachment<ShadowErodingEffect>();
                if (erodingEf != null)
                {
                    extraCost = aiPara.GetErodingGainValue(erodingEf.m_stack, myWatcher.m_assumeEndTargetRound);
                    extraCost = aiPara.ManaLifeTransfer(extraCost, myWatcher.m_manaLifeTransferRate, true);
                    otherCost += extraCost;
                }
            }
			return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            // Before placement, the generic TRIGGER_CONDITIONS_CHANCE is returned; once a copy is
            // on the ground, 1 is returned.
            if (!aiPara.CheckSelfInGround(this))        // 点仪式已经放到场上了，就不加分了
            {
                return aiPara.TRIGGER_CONDITIONS_CHANCE;
            }
            return 1;
        }
        protected override void RegisterCondition()
        {

            GetHandler().RegisterEvent(BattleEventType.BE_Effect_OnStackChange, this, new EventHandler(CheckErodingChange));
            GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, new EventHandler(CheckIntoNether));
        }

        protected override void UnregisterCondition()
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_Effect_OnStackChange, this);
            GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
        }

        private Response CheckErodingChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            ShadowErodingEffect erodingEf = invoker as ShadowErodingEffect;
            BattleEventDesc_EffectChangeStack effectEvent = eventDesc as BattleEventDesc_EffectChangeStack;
            // Only stack increases count, scaled by 5, so a change of +3 gives 15. Decreases and
            // other effects are ignored.
            if (erodingEf != null && erodingEf.GetCaster() == GetTarget() && effectEvent != null && effectEvent.m_changeAmount > 0)
            {
                ModProgress(effectEvent.m_changeAmount * 5, this);
            }
            return Response.R_OK;
        }

        private Response CheckIntoNether(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            
            BattleEventDesc_PlaceChange placeChangeEvent = eventDesc as BattleEventDesc_PlaceChange;
            // There is no owner check: any card entering a Nether place from a different place
            // costs 50 progress, clamped at 0.
            if (placeChangeEvent != null && (placeChangeEvent.m_finalPlace is Nether) && placeChangeEvent.m_finalPlace != placeChangeEvent.m_origPlace)
            {
                ModProgress(-50, this);
            }
            return Response.R_OK;
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();

            Caster target = GetTarget();
            ShadowErodingEffect erodingEf = target.GetAttachment<ShadowErodingEffect>();
            // The effect is removed before the creatures return, so the target is cleared even
            // when the pile holds no creatures.
            if (erodingEf != null)
            {
                target.DetachObject(erodingEf);
            }
			
            Caster caster = GetCaster();
            // Creatures are collected first and placed in a second loop, so the pile is not
            // enumerated while cards leave it.
            List<Card> cardsInPile = new List<Card>();
            foreach (Card cardInPile in caster.m_pile.m_cards)
            {
                if (cardInPile.GetProperty().m_type == CardType.CT_Creature)
                {
                    cardsInPile.Add(cardInPile);
                }
            }
            foreach (Card card in cardsInPile)
            {
                card.PlaceGround();
            }
        }
    }
