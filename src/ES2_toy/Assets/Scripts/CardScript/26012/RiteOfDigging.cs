/*
 * Ritual that gains 20 progress per Earth card played. When triggered, it moves every card of the
 * caster's pile: cards with race ID 9 that are not sorceries go to the ground, and every other
 * card goes back to the library, which is then shuffled. The AI gain equals the basic cast spend
 * of exactly the cards that would reach the ground. The trigger estimate assumes only the caster's
 * own Earth casts advance it.
 */
using System.Collections.Generic;

public class RiteOfDigging : Ritual
    {
        public RiteOfDigging()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            Caster caster = GetCaster();
            float gainTmp = 0;
            foreach (Card card in caster.m_pile.m_cards)
            {
                // Uses the same filter as TriggerImpl, so the estimate values only cards that
                // would be put on the ground.
                if (card.GetProperty().m_raceID == 9 && card.GetProperty().m_type != CardType.CT_Sorcery)
                {
                    gainTmp += aiPara.GetBasicCastSpend(card.GetProperty());
                }
            }
            gainValue += gainTmp;
            return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            float earthAmount = (float)myWatcher.GetElementsAmount(CardElement.CE_Earth) / myWatcher.m_totalCardAmount;
            // Half the counted cards being Earth and 2 casts per round give 20 × 2 × 0.5 = 20 per
            // round, so a goal of 100 from 0 takes 5 rounds. A speed of zero or below is passed
            // through unchanged.
            float progressSpeed = 20 * myWatcher.m_castTimesPR * earthAmount;
            float triggerRound = progressSpeed > 0 ? (GetProperty().m_goal - m_progress) / progressSpeed : progressSpeed;
            return aiPara.GetRitualRoundOpportunity(myWatcher.m_currentTerminalRound, triggerRound);
        }

        protected override void RegisterCondition()
        {
            EventHandler handler = new EventHandler(CheckJoinGround);
            GetHandler().RegisterEvent(BattleEventType.BE_PostPlay, this, handler);
        }

        protected override void UnregisterCondition()
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_PostPlay, this);
        }

        private Response CheckJoinGround(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            Card card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            // There is no invoker check: every card-using PostPlay event whose calculated element
            // includes Earth adds 20.
            if (card != null && (card.CalcElement() & CardElement.CE_Earth) != 0)
            {
                ModProgress(20, this);
            }
            return Response.R_OK;
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();

            Caster caster = GetCaster();
            List<Card> cardsInPile = new List<Card>();
            // Works on a copy, because cards are moved out of the pile inside the loop.
            cardsInPile.AddRange(caster.m_pile.m_cards);
            bool shuffleLibrary = false;
            foreach (Card cardInPile in cardsInPile)
            {
                if (cardInPile.GetProperty().m_raceID == 9 && cardInPile.GetProperty().m_type != CardType.CT_Sorcery)
                {
                    cardInPile.PlaceGround();
                }
                else
                {
                    cardInPile.PlaceLibrary();
                    shuffleLibrary = true;
                }
            }
            // Shuffles only when at least one card was put back, so a pile holding only race 9
            // non-sorceries leaves the library order intact.
            if (shuffleLibrary)
            {
                caster.m_library.Shuffle();
            }
        }
    }
