/*
 * Ritual whose progress grows by 75 when its target casts a Water card and by 50 when its caster
 * casts a Nature, Fire or Dark card. While conditions are registered, two Modifier_Add objects
 * raise the cast gain value of cards in the caster's hand: a flat 20 for creatures, and an amount
 * derived from m_currentGain for Nature, Fire or Dark cards. CalaCondition sets m_currentGain to
 * 20 per creature in the caster's pile, which feeds both the AI gain and that second modifier. On
 * trigger, every creature in the pile is returned to the library at random, and the caster gains
 * 20 action per creature returned.
 */
using System.Collections.Generic;

public class FestivalOfLife : Ritual
    {
        /// <summary>
        /// Set only by CalaCondition, at 20 per creature card in the pile; 3 creatures give 60. It
        /// is recomputed only in OnCastCalculate and OnChangeCaster.
        /// </summary>
        private float m_currentGain;
        private Modifier_Add m_modGainValue, m_modGainValueProgress;
        public FestivalOfLife()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            CalaCondition();
            if (m_currentGain > 0)
            {
                gainValue += m_currentGain;
            }
            return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
            float opp = aiPara.TRIGGER_CONDITIONS_CHANCE;
            float amount = (float)myWatcher.GetElementsAmount(CardElement.CE_Nature | CardElement.CE_Fire | CardElement.CE_Dark);
            // The weights match CheckSpellType: 75 per target cast, scaled by
            // TRIGGER_CONDITIONS_CHANCE, and 50 per own cast, scaled by the share of Nature, Fire
            // or Dark cards.
            float progressSpeed = 75 * myWatcher.GetTargetCastTimesPerRound() * opp
                + 50 * myWatcher.m_castTimesPR * (amount / myWatcher.m_totalCardAmount);
            // A speed of zero or below is passed through as the round count instead of dividing.
            float triggerRound = progressSpeed > 0 ? (GetProperty().m_goal - m_progress) / progressSpeed : progressSpeed;
            return aiPara.GetRitualRoundOpportunity(myWatcher.m_currentTerminalRound, triggerRound);
        }

        private void CalaCondition()
        {
            Caster caster = GetCaster();
            float graveNum = 0;
            // Counts cards by creature type only, regardless of element.
            foreach (Card cardInPile in caster.m_pile.m_cards)
            {
                if (cardInPile.GetProperty().m_type == CardType.CT_Creature)
                {
                    ++graveNum;
                }
            }
            m_currentGain = graveNum * 20;
        }

        protected override void RegisterCondition()
        {
            EventHandler handler = new EventHandler(CheckSpellType);
            GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, handler);
            // Applies only to cards in the caster's hand that pass CheckCreature.
            m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, 20);
            m_modGainValue.m_checkDelegate = CheckCreature;
            m_modGainValue.SetTarget(GetCaster().m_hand);
            // The rate is 50 divided by the goal, times whatever m_currentGain was last computed.
            // Before any OnCastCalculate or OnChangeCaster, that value is the field default of 0.
            float progressSpeed = 50 / GetProperty().m_goal * m_currentGain;
            m_modGainValueProgress = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, progressSpeed);
            m_modGainValueProgress.m_checkDelegate = CheckElements;
            m_modGainValueProgress.SetTarget(GetCaster().m_hand);
        }

        protected override void UnregisterCondition()
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);
            Caster caster = GetCaster();
            // RegisterCondition creates both modifiers together, so one null check covers both;
            // each is detached from the current caster's hand.
            if (m_modGainValue != null)
            {
				m_modGainValue.DetachFromTarget(caster.m_hand);
                m_modGainValue.m_checkDelegate = null;
                m_modGainValue = null;
                m_modGainValueProgress.DetachFromTarget(caster.m_hand);
                m_modGainValueProgress.m_checkDelegate = null;
                m_modGainValueProgress = null;
            }
        }

        protected override void OnChangeCaster()
        {
            base.OnChangeCaster();
            Caster caster = GetCaster();
            // Expects RegisterCondition to have created both modifiers. The progress-based amount
            // is recomputed from the new caster's pile, then both modifiers are disposed and
            // reattached to the new caster's hand.
            m_modGainValue.Dispose();
            m_modGainValue.SetTarget(caster.m_hand);
            CalaCondition();
            float progressSpeed = 50 / GetProperty().m_goal * m_currentGain;
            m_modGainValueProgress.AddNumber = progressSpeed;
            m_modGainValueProgress.Dispose();
            m_modGainValueProgress.SetTarget(caster.m_hand);
        }
        private bool CheckCreature(BattleObject bo, ModifierType type)
        {
            Card card = bo as Card;
            return card.GetProperty().m_type == CardType.CT_Creature ? true : false;
        }
		
		private bool CheckElements(BattleObject bo, ModifierType type)
        {
            Card card = bo as Card;
            return ((card.CalcElement() & (CardElement.CE_Nature | CardElement.CE_Fire | CardElement.CE_Dark)) !=0) ? true : false;
        }
		
        private Response CheckSpellType(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            // Only card-using descriptions from a Caster count. The target's Water card adds 75
            // and the caster's Nature, Fire or Dark card adds 50; a card matching neither case
            // adds nothing.
            Card card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            Caster casterInvoker = invoker as Caster;
            if (card != null && casterInvoker != null)
            {
                if (casterInvoker == GetTarget() && (card.CalcElement() & CardElement.CE_Water) != 0)
                {
                    ModProgress(75, this);
                }
                else if (casterInvoker == GetCaster() && (card.CalcElement() & (CardElement.CE_Nature | CardElement.CE_Fire | CardElement.CE_Dark)) != 0)
                {
                    ModProgress(50, this);
                }
            }
            return Response.R_OK;
		}

        protected override void TriggerImpl()
        {
            base.TriggerImpl();

            float creaturesNum = 0;
            Caster caster = GetCaster();
            // Iterates a copy of the pile, since PlaceLibraryRandomly moves cards while the loop
            // runs.
            List<Card> tmpListCard = new List<Card>();
            tmpListCard.AddRange(caster.m_pile.m_cards);
            foreach (Card cardInPile in tmpListCard)
            {
                if (cardInPile.GetProperty().m_type == CardType.CT_Creature)
                {
                    cardInPile.PlaceLibraryRandomly();
                    ++creaturesNum;
                }
            }
            if (creaturesNum > 0)
            {
                // Action gain is 20 per returned creature, so 3 creatures give 60. With none,
                // GainActionBy is not called.
                creaturesNum *= 20;
                caster.GainActionBy(this, creaturesNum);
            }
        }
    }
