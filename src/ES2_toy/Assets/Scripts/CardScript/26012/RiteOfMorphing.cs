/// <summary>
/// Ritual that gains 50 progress when its caster casts a Water card and loses 50 when its target
/// casts a Fire card. On trigger, it attaches one UnequalledEffect to both the caster and the
/// target for two turns, after which the base class sends the ritual card to the pile. The AI
/// estimate counts the caster's expected resisted damage as gain and the target's as cost, each
/// passed through life influence and mana-life conversion.
/// </summary>
public class RiteOfMorphing : Ritual
    {
        public RiteOfMorphing()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            if (!aiPara.CheckSelfInGround(this))        // 点仪式已经放到场上了，就不加分了
            {
                AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
                // Both resist estimates use the same assumed round count from GetLifeCycle.
                int assumeRound = aiPara.GetLifeCycle(this, 3);
                float targetResistAssume = GetTarget().m_aiWatcher.GetResistDamage(assumeRound);
                float coasterResistAssume = myWatcher.GetResistDamage(assumeRound);
                float targetResistRestore = aiPara.GetLifeInfluence(targetResistAssume, true);
                targetResistRestore = aiPara.ManaLifeTransfer(targetResistRestore, myWatcher.m_manaLifeTransferRate, true);
                float casterResistReduce = aiPara.GetLifeInfluence(coasterResistAssume, true);
                casterResistReduce = aiPara.ManaLifeTransfer(casterResistReduce, myWatcher.m_manaLifeTransferRate, true);
                // Gain and cost are built the same way and differ only in which watcher supplies
                // the resist amount.
                gainValue += casterResistReduce;
                otherCost += targetResistRestore;
            }
			
            return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
            float opp = aiPara.TRIGGER_CONDITIONS_CHANCE;
            float waterCardAmount = (float)myWatcher.GetElementsAmount(CardElement.CE_Water);
            // Only the caster's Water casts are modelled; the target's Fire casts that take
            // progress away are not subtracted here.
            float progressSpeed = 50 * myWatcher.m_castTimesPR * (waterCardAmount / myWatcher.m_totalCardAmount);
            float triggerRound = progressSpeed > 0 ? (GetProperty().m_goal - m_progress) / progressSpeed : progressSpeed;
            return aiPara.GetRitualRoundOpportunity(myWatcher.m_currentTerminalRound, triggerRound);
        }

        protected override void RegisterCondition()
        {
            EventHandler handler = new EventHandler(CheckCast);
            GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, handler);
        }

        protected override void UnregisterCondition()
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);
        }

        private Response CheckCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            Caster casterInvoker = (Caster)invoker;
            Card card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            if (card != null)
            {
                // The caster branch is checked first. A Fire card from the target takes 50, and
                // ModProgress clamps at 0, so progress 30 becomes 0, not -20.
                if ((casterInvoker == GetCaster()) && (card.CalcElement() & CardElement.CE_Water) != 0)
                {
                    ModProgress(50, this);
                }
                else if ((casterInvoker == GetTarget()) && (card.CalcElement() & CardElement.CE_Fire) != 0)
                {
                    ModProgress(-50, this);
                }
            }

            return Response.R_OK;
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();

            // One effect object is shared by both casters, and its two-turn limit is set after
            // both targets are attached.
            UnequalledEffect effect = new UnequalledEffect(this);
            effect.SetTarget(GetCaster());
            effect.SetTarget(GetTarget());
            effect.SetTurnLimit(2);
        }
    }
