/// <summary>
/// Repeating ritual that adds 5 ShadowErodingEffect stacks to its effect target each time progress
/// reaches the goal, creating the effect if the target has none. Each nonzero life change of the
/// ritual's target adds 20 progress. The listener is kept in OnActivated and OnDeactivated while
/// RegisterCondition and UnregisterCondition are empty, and ToPlaceAfterTriggered resets progress
/// to 0 rather than moving the card. The AI estimate values 5 eroding stacks and predicts progress
/// from how many casters aim at the same target.
/// </summary>
public class Torture : Ritual
    {
        public Torture()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
            // Values exactly 5 stacks, the amount TriggerImpl adds, over the assumed remaining
            // rounds, then converts the result to mana terms.
            float gainTmp = aiPara.GetErodingGainValue(5, myWatcher.m_assumeEndTargetRound);
            gainTmp = aiPara.ManaLifeTransfer(gainTmp, myWatcher.m_manaLifeTransferRate, true);
            gainValue += gainTmp;
            return 0;
        }

        public override float GetCastTriggerOpportunity()
        {
            BattleHandler handler = GetHandler();
            Caster target = GetTarget();
            AI_Parameter aiPara = AI_Parameter.GetInstance();
            AICasterWatcher myWatcher = GetCaster().m_aiWatcher;
            float hurtObj = 0;
            // Each caster whose battle-controller target is this ritual's target counts as one
            // source, plus each attackable creature on that caster's ground. Two such casters with
            // one attackable creature between them give 3.
            foreach (Team team in handler.m_battle.m_teams)
            {
                foreach (Caster caster in team.m_casters)
                {
                    if (handler.m_battleController.GetTarget(caster) == target)
                    {
                        ++hurtObj;
                        foreach (Card cardInGround in caster.m_ground.m_cards)
                        {
                            if (cardInGround.GetProperty().m_type == CardType.CT_Creature && cardInGround.GetProperty().m_attackable)
                            {
                                ++hurtObj;
                            }
                        }
                    }
                }
            }
    
            // 20 progress per source, so 3 sources give 60 per round and a goal of 120 from 0
            // takes 2 rounds.
            float progressSpeed = 20 * hurtObj;
            float triggerRound = progressSpeed > 0 ? (GetProperty().m_goal - m_progress) / progressSpeed : progressSpeed;
            return aiPara.GetRitualRoundOpportunity(myWatcher.m_currentTerminalRound, triggerRound, true);
        }

        protected override void OnActivated() 
        {
            base.OnActivated();
            EventHandler handler = new EventHandler(CheckHurt);
            GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, handler);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this);
        }

        protected override void ToPlaceAfterTriggered()
        {
            ResetProgress();
        }

        protected override void RegisterCondition()
        {

        }

        protected override void UnregisterCondition()
        {

        }

        private Response CheckHurt(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            // Both damage and healing count, since any nonzero m_currAmount adds 20.
            if (invoker == (BattleObject)GetTarget())
            {
                BattleEventDesc_LifeChange lifeChangeEvent  = eventDesc as BattleEventDesc_LifeChange;
                if (lifeChangeEvent != null && lifeChangeEvent.m_currAmount != 0)
                {
                    ModProgress(20, this);
                }
            }
            return Response.R_OK;
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();

            // Uses GetTarget with TargetType.TT_Effect, not the plain GetTarget that CheckHurt
            // compares against.
            Caster target = GetTarget(TargetType.TT_Effect) as Caster;

            ShadowErodingEffect eroding = target.GetAttachment<ShadowErodingEffect>();
            // An existing effect is reused and gets 5 more stacks; only a target without one gets
            // a new effect sourced from this ritual.
            if (eroding == null)
            {
                eroding = new ShadowErodingEffect(this);
                target.AttachObject(eroding);
            }
            eroding.AddStack(5);
        }
    }
