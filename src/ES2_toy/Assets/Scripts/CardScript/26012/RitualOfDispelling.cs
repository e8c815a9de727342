/// <summary>
/// Repeating ritual that destroys one non-resilient enchantment from its target's ground each time
/// progress reaches the goal. Its BE_PostCast listener is managed in OnActivated and OnDeactivated,
/// while RegisterCondition and UnregisterCondition are empty, so the listener survives triggering.
/// ToPlaceAfterTriggered resets progress to 0 instead of moving the card, and the cycle starts
/// over. Progress rises by 20 when the target casts an Earth card or the caster casts a non-Earth
/// card.
/// </summary>
public class RitualOfDispelling : Ritual
    {
        public RitualOfDispelling()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            Caster target = GetTarget();
            float gainTmp = 0;
            foreach (Card card in target.m_ground.m_cards)
            {
                if (card.GetProperty().m_type == CardType.CT_Enchantment && ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)) // 附魔，并且没有韧性
                {
                    gainTmp += aiPara.GetBasicCastSpend(card.GetProperty());
                }
            }
            // The value is split across copies already on the ground plus this one: enchantments
            // worth 60 with one copy already placed give 30.
            float selfRiteCount = aiPara.CountSelfInGround(this) + 1;
            gainTmp = gainTmp / selfRiteCount;      // 防止放置多个仪式驱散
            gainValue = gainValue + gainTmp;
            return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
            // Per round: 20 per target cast, scaled by TRIGGER_CONDITIONS_CHANCE, plus 20 per own
            // cast, scaled by the non-Earth share of cards.
            float progressSpeed = 20 * myWatcher.GetTargetCastTimesPerRound() * aiPara.TRIGGER_CONDITIONS_CHANCE
                + 20 * myWatcher.m_castTimesPR * ((myWatcher.m_totalCardAmount - (float)myWatcher.GetElementsAmount(CardElement.CE_Earth)) / myWatcher.m_totalCardAmount);
            float triggerRound = progressSpeed > 0 ? (GetProperty().m_goal - m_progress) / progressSpeed : progressSpeed;
            return aiPara.GetRitualRoundOpportunity(myWatcher.m_currentTerminalRound, triggerRound, true);
        }

        private Card GetAEnchantment()
        {
            Caster target = GetTarget();
            // Returns the first match in ground order, using the same filter the AI estimate sums
            // over; returns null when none matches.
            foreach (Card card in target.m_ground.m_cards)
            {
                if (card.GetProperty().m_type == CardType.CT_Enchantment && ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)) // 附魔，并且没有韧性
                {
                    return card;
                }
            }
            return null;
        }

        protected override void OnActivated() 
        {
            base.OnActivated();
            EventHandler handler = new EventHandler(CheckSpell);
            // Registered here, not in RegisterCondition, so the base class's UnregisterCondition
            // call at trigger time leaves this listener in place.
            GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, handler);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
        }

        protected override void ToPlaceAfterTriggered()
        {
            // With no source, no reset event is raised. Because the ritual is triggered at this
            // point, ResetProgress calls the empty RegisterCondition and clears the triggered
            // flag, so the next crossing triggers again.
            ResetProgress();
        }

        protected override void RegisterCondition()
        {

        }

        protected override void UnregisterCondition()
        {

        }

        private Response CheckSpell(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            Card card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            Caster casterInvoker = invoker as Caster;
            if (card != null && casterInvoker != null)
            {
                // If neither case matches, for example when the caster plays an Earth card,
                // progress is unchanged.
                if (casterInvoker == GetTarget() && (card.CalcElement() & CardElement.CE_Earth) != 0)
                {
                    ModProgress(20, this);
                }
                else if (casterInvoker == GetCaster() && (card.CalcElement() & CardElement.CE_Earth) == 0)
                {
                    ModProgress(20, this);
                }
            }
            return Response.R_OK;
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();
            Card anEnchantment = GetAEnchantment();
            // With no eligible enchantment the trigger does nothing, yet progress is still reset.
            if (anEnchantment != null)
            {
                anEnchantment.DestroyDirectly(this);
            }
        }
    }
