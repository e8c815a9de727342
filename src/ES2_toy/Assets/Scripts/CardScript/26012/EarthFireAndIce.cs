/// <summary>
/// Ritual that gains 10 progress each time a played card's calculated element includes Fire or
/// Water, and 10 each time an Earth enchantment arrives on the caster's ground from another place.
/// When progress reaches the goal, the Ritual base calls TriggerImpl, which attaches a
/// Modifier_Join on card element calculation to the caster, filtered to cards whose printed element
/// includes Earth. The ritual card is not moved afterwards, since ToPlaceAfterTriggered is empty.
/// The same modifier is disposed whenever conditions are registered or unregistered, so a reset
/// removes it, and it is retargeted when the caster changes.
/// </summary>
public class EarthFireAndIce : Ritual
    {
        /// <summary>
        /// Null until the first trigger, and null again after RegisterCondition or
        /// UnregisterCondition dispose it.
        /// </summary>
        private Modifier_Join m_modifier;

        public EarthFireAndIce()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            if (!aiPara.CheckSelfInGround(this))        // 点仪式已经放到场上了，就不加分了
            {
                AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
                float assumeRound = aiPara.GetLifeCycle(this, 3);
                float earthCardAmount = (float)myWatcher.GetElementsAmount(CardElement.CE_Earth);
                // Expected number of Earth cards cast over the assumed rounds. With 10 Earth cards
                // out of 40, 2 casts per round and 3 rounds, this is 0.25 × 2 × 3 = 1.5.
                float amount = (earthCardAmount / myWatcher.m_totalCardAmount) * myWatcher.m_castTimesPR * assumeRound;
                // Mask of Fire or Water, the same elements CheckSpell rewards, used by both gain
                // estimates.
                CardElement elementAmount = CardElement.CE_Fire | CardElement.CE_Water;
                float healGain = aiPara.GetHealAbilityGainAmount(this, elementAmount, amount);
                float casterPassiveGain = aiPara.GetCasterPassiveGainValue(this, PriorityType.PT_CAST, elementAmount) * amount;
                // The heal estimate takes amount as an argument, while the passive gain is
                // multiplied by it here. Only gainValue changes; the cost parameters stay
                // untouched and the method returns 0.
                gainValue += (healGain + casterPassiveGain);
            }
            return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            Caster caster = GetCaster();
            AICasterWatcher myWatcher = caster.m_aiWatcher;
            float opp = aiPara.TRIGGER_CONDITIONS_CHANCE;
            float earthEnchantment = 0;
            // Counts library cards that are Earth enchantments, the cards CheckPlaceGround
            // rewards. The count is divided by the watcher's total card amount, not by the library
            // size.
            foreach (Card card in caster.m_library.m_cards)
            {
                if ((card.CalcElement() & CardElement.CE_Earth) != 0 && card.GetProperty().m_type == CardType.CT_Enchantment)
                {
                    ++earthEnchantment;
                }
            }
            
            // Progress per round is 10 per target-side cast, scaled by TRIGGER_CONDITIONS_CHANCE,
            // plus 10 per own cast, scaled by the Earth enchantment share.
            float progressSpeed = 10 * myWatcher.GetTargetCastTimesPerRound() * opp
                + 10 * myWatcher.m_castTimesPR * (earthEnchantment / myWatcher.m_totalCardAmount);
            // Rounds until the goal: goal 100, progress 40 and speed 20 give 3. A speed of zero or
            // below is passed through as the round count instead of dividing.
            float triggerRound = progressSpeed > 0 ? (GetProperty().m_goal - m_progress) / progressSpeed : progressSpeed;
            return aiPara.GetRitualRoundOpportunity(myWatcher.m_currentTerminalRound, triggerRound);
        }

        protected override void ToPlaceAfterTriggered() // 土火冰无需移除
        {

        }

        protected override void RegisterCondition()
        {
            EventHandler handlerCheckSpell = new EventHandler(CheckSpell);
            GetHandler().RegisterEvent(BattleEventType.BE_PostPlay, this, handlerCheckSpell);
            EventHandler handlerCheckPlaceGround = new EventHandler(CheckPlaceGround);
            GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, handlerCheckPlaceGround);
            // ResetProgress and ModProgress call this again when progress falls back below the
            // goal. Disposing here removes a triggered element bonus before progress restarts, and
            // nulling lets TriggerImpl build a fresh one.
            if (m_modifier != null)
            {
                m_modifier.Dispose();
                m_modifier = null;
            }
        }

        protected override void UnregisterCondition()
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_PostPlay, this);
            GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
            if (m_modifier != null)
            {
                m_modifier.Dispose();
                m_modifier = null;
            }
        }

        protected override void OnChangeCaster()
        {
            base.OnChangeCaster();
            // Keeps the same modifier object but moves it from the old caster to the new one.
            // Nothing happens if the ritual has not triggered.
            if (m_modifier != null)
            {
                m_modifier.Dispose();
                m_modifier.SetTarget(GetCaster());
            }
        }

        private Response CheckSpell(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            // Only card-using descriptions carry a card; any other event is ignored. There is no
            // check on who played the card.
            Card card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            if (card != null && (card.CalcElement() & (CardElement.CE_Fire | CardElement.CE_Water)) != 0)
            {
                ModProgress(10, this);
            }
            return Response.R_OK;
        }

        private Response CheckPlaceGround(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            BattleEventDesc_PlaceChange placeEvent = eventDesc as BattleEventDesc_PlaceChange;
            Card card = invoker as Card;
            // An Earth enchantment counts only when it lands on this caster's ground and actually
            // changed place, so a move within the same place adds nothing.
            if (placeEvent != null && placeEvent.m_finalPlace == GetCaster().m_ground && placeEvent.m_finalPlace != placeEvent.m_origPlace
                && card != null && ((card.CalcElement() & CardElement.CE_Earth) != 0) && card.GetProperty().m_type == CardType.CT_Enchantment)
            {
                ModProgress(10, this);
            }
            
            return Response.R_OK;
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();

            // Built only on a trigger that follows a dispose-and-null; CheckEarth limits which
            // cards it applies to.
            if (m_modifier == null)
            {
                m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcElement, this, 10);
                m_modifier.m_checkDelegate = CheckEarth;
            }
            m_modifier.SetTarget(GetCaster());
        }
		
		private bool CheckEarth(BattleObject bo, ModifierType type)
		{
			Card card = bo as Card;
            // Reads the printed element from the property, not CalcElement, so the check does not
            // depend on calculated-element modifiers, including the one it filters.
            if (card != null && (card.GetProperty().m_element & CardElement.CE_Earth) != 0)
            {
                return true;
            }
            return false;
		}
    }
