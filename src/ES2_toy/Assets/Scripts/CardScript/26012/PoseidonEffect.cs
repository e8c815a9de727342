/// <summary>
/// Effect that blocks casting on each object it is attached to, through a Modifier_Flag on
/// MT_Card_IsCastable. If a prayer caster was set before the first attach, it also raises the cycle
/// gain value by 100 and lowers the cycle priority of cards in each attached caster's hand. It adds
/// 100 to cycle cost in the hands of casters outside the prayer's team, and gives the prayer 100
/// mana whenever a card moves into a Nether place. The modifiers are created on the first
/// EffectOnImpl and shared by all targets. EffectOffImpl disposes the add modifiers and, when the
/// base target list holds one entry, drops the shared objects and the event listener.
/// </summary>
public class PoseidonEffect : Effect
    {
        private Modifier_Flag m_modifier;
        private Modifier_Add m_modGainValue, m_modCostValue;
        private Modifier_AddInt m_modPriority;
        /// <summary>
        /// Set once by SetPrayer; later calls are ignored. It must be set before the first
        /// EffectOnImpl, because that call decides whether the prayer modifiers and listener exist.
        /// </summary>
        private Caster m_prayer;
        public PoseidonEffect(BattleObject source) : base(source)
        { 
        }

        public void SetPrayer(Caster prayer)
        {
            if (m_prayer == null)
            {
                m_prayer = prayer;
            }
        }

        protected override void EffectOnImpl(BattleObject attachedTarget)
        {
            if (m_modifier == null)
            {
                if (m_prayer != null)
                {
			        EventHandler handlerCheckGrave = new EventHandler(CheckNetherVisiter);
			        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, handlerCheckGrave);
                    m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCycleGainValue, this, 100);
                    // The priority offset is the negated limit priority for PT_CYCLE, taken from
                    // AI_Parameter.
                    m_modPriority = new Modifier_AddInt(ModifierType.MT_Card_CalcCyclePriority, this, 
                        -AI_Parameter.GetInstance().GetLimitActPriority(PriorityType.PT_CYCLE));
                }
                // Built after the prayer-only objects, so the m_modifier null check marks all
                // shared modifiers as created.
                m_modifier = new Modifier_Flag(ModifierType.MT_Card_IsCastable, null, false);
            }
            m_modifier.SetTarget(attachedTarget);

            if (m_prayer != null)
            {
                // Hand modifiers apply only to Caster targets; other attached objects get just the
                // castable flag.
                Caster caster = attachedTarget as Caster;
                if (caster != null)
                {
                    Place hand = caster.m_hand;
                    m_modGainValue.SetTarget(hand);
                    m_modPriority.SetTarget(hand);
                    // Cycle cost rises only for casters on a team other than the prayer's. The
                    // modifier is created at the first such caster and reused after that.
                    if (caster.m_team != m_prayer.m_team)
                    {
                        if (m_modCostValue == null)
                        {
                            m_modCostValue = new Modifier_Add(ModifierType.MT_Card_CalcCycleCostValue, this, 100);
                        }
                        m_modCostValue.SetTarget(hand);
                    }
                }
            }
        }

        protected override void EffectOffImpl(BattleObject attachedTarget)
        {
            if (m_modifier != null)
            {
                m_modifier.DetachFromTarget(attachedTarget);
            }
            if (m_modGainValue != null)
            {
                m_modGainValue.Dispose();
                m_modPriority.Dispose();
            }
            if (m_modCostValue != null)
            {
                m_modCostValue.Dispose();
            }
            // With one target left, the listener is removed and m_modifier is nulled, so a later
            // attach rebuilds the flag, gain and priority modifiers inside the same null check.
            if (m_prayer != null && base.m_targets.Count == 1)
            {
                GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
                m_modifier = null;
                m_modCostValue = null;
            }
        }

        private Response CheckNetherVisiter(BattleObject invoker, BattleEventDesc eventDesc, object data)
        {
            BattleEventDesc_PlaceChange placeChangeEvent = eventDesc as BattleEventDesc_PlaceChange;
            Card card = invoker as Card;
            // Any card moving into a Nether place from a different place counts, whoever owns it;
            // a dead prayer gets nothing.
            if (card != null && placeChangeEvent != null && (placeChangeEvent.m_finalPlace is Nether) && placeChangeEvent.m_finalPlace != placeChangeEvent.m_origPlace && !m_prayer.m_dead)
            {
                m_prayer.GainManaBy(this, 100);
            }
            return Response.R_OK;
        }
    }
