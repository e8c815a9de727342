/// <summary>
/// Ritual whose progress grows with the caster's mana gains and shrinks with its target's. On
/// trigger, it puts one PoseidonEffect, with the caster as prayer, on every living caster returned
/// by Macro.TraverseCaster for three turns. The AI gain estimate rises with the number of allies
/// and with non-cyclable cards in hand.
/// </summary>
public class PrayToTheSeaGod : Ritual
    {
        public PrayToTheSeaGod()
        {
        }

        public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue) 
        {
            Caster caster = GetCaster();
            AICasterWatcher myWatcher = caster.m_aiWatcher;
            // The ally count is reduced by one before scaling. Example: 3 allies and 2
            // non-cyclable cards in hand give 100 × 2 + 100 × 2 = 400.
            float gainTmp = 100 * (myWatcher.m_currentAllyAmount - 1);
            foreach (Card card in caster.m_hand.m_cards)
            {
                if (!card.IsCyclable())
                {
                    gainTmp += 100;
                }
            }
            gainValue += gainTmp;
            return 0;
        }

        protected override void RegisterCondition()
        {
            EventHandler handler = new EventHandler(CheckModMana);
            GetHandler().RegisterEvent(BattleEventType.BE_OnManaChange, this, handler);
        }

        protected override void UnregisterCondition()
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_OnManaChange, this);
        }

        protected override void TriggerImpl()
        {
            base.TriggerImpl();
            PoseidonEffect effect = new PoseidonEffect(this);
            Caster caster = GetCaster();
            // The prayer is set before any SetTarget, because PoseidonEffect builds its
            // prayer-only modifiers on its first attach, and only if a prayer is already known.
            effect.SetPrayer(caster);
            foreach (Caster aliveCaster in Macro.TraverseCaster(GetHandler(), caster))
            {
                if (!aliveCaster.m_dead)
                {
                    effect.SetTarget(aliveCaster);
                }
            }
            effect.SetTurnLimit(3);
        }

        private Response CheckModMana(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            BattleEventDesc_ManaChange manaChangeEvent = eventDesc as BattleEventDesc_ManaChange;
            Caster caster = invoker as Caster;
            // Only positive m_currAmount values count. A rise for the target lowers progress by
            // that amount, a rise for the caster raises it, and ModProgress clamps the result
            // between 0 and the goal.
            if (manaChangeEvent != null && caster != null && manaChangeEvent.m_currAmount > 0)
            {
                if (caster == GetTarget())
                {
                    ModProgress(-manaChangeEvent.m_currAmount, this);
                }
                else if (caster == GetCaster())
                {
                    ModProgress(manaChangeEvent.m_currAmount, this);
                }
            }
            return Response.R_OK;
        }
    }
