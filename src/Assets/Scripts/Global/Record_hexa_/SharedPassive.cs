/*
 * A caster passive that keeps its target's battle handler and controller after setup and registers
 * for a battle event while it is active. It returns floor(m_maxValue × multiplier) from
 * GetInsteadUnits. Its nested Definition holds the event type, the maximum value, a caster
 * selector and a BattleObjectCode, which locates a battle object by team, caster, place and card
 * indices.
 */
using System;
using DeckBuilder;
using Newtonsoft.Json;
using UnityEngine;

public class SharedPassive : CasterPassive
{
    private BattleHandler m_handler;
    private BattleController m_controller;
    private Definition m_definition = new Definition();
    
    /// <summary>
    /// The base setup runs first so that m_target is set; the handler and controller stay null when
    /// the target or its handler is missing.
    /// </summary>
    public override void Setup(Caster target, float multiplier, int param01, int param02)
    {
        base.Setup(target, multiplier, param01, param02);
        if (m_target != null)
        {
            m_handler = m_target.GetHandler();
            if (m_handler != null)
            {
                m_controller = m_handler.m_battleController;
            }
        }
    }
    
    /// <summary>
    /// Only Self resolves, to the target; every other selector gives null.
    /// </summary>
    public Caster GetCaster(Definition.CasterDefinition def)
    {
        switch (def)
        {
            case Definition.CasterDefinition.None:
                return null;
            case Definition.CasterDefinition.Self:
                return m_target;
            case Definition.CasterDefinition.Target:
                return null;
            case Definition.CasterDefinition.Allies:
                return null;
            case Definition.CasterDefinition.Enemies:
                return null;
            case Definition.CasterDefinition.EventDesc:
                return null;
            case Definition.CasterDefinition.Invoker:
                return null;
        }
        return null;
    }

    #region Event

	protected override void OnActivated()
    {
        // The switch picks eventHandler by the defined event type: card-use events go to
        // OnCardUsing, and life, mana and action changes go to their own handlers.
        EventHandler eventHandler = null;
        switch (m_definition.m_eventType)
        {
            case BattleEventType.BE_PrePlay:
            case BattleEventType.BE_BeforePlay:
            case BattleEventType.BE_AfterPlay:
            case BattleEventType.BE_PostPlay:
            case BattleEventType.BE_PreCycle:
            case BattleEventType.BE_BeforeCycle:
            case BattleEventType.BE_AfterCycle:
            case BattleEventType.BE_PostCycle:
            case BattleEventType.BE_PreCast:
            case BattleEventType.BE_BeforeCast:
            case BattleEventType.BE_AfterCast:
            case BattleEventType.BE_PostCast:
                eventHandler = OnCardUsing;
                break;
            case BattleEventType.BE_PreLifeChange:
            case BattleEventType.BE_OnLifeChange:
            case BattleEventType.BE_PostLifeChange:
                eventHandler = OnLifeChange;
                break;
            case BattleEventType.BE_PreManaChange:
            case BattleEventType.BE_OnManaChange:
            case BattleEventType.BE_PostManaChange:
                eventHandler = OnManaChange;
                break;
            case BattleEventType.BE_PreActionChange:
            case BattleEventType.BE_OnActionChange:
            case BattleEventType.BE_PostActionChange:
                eventHandler = OnActionChange;
                break;
        }
    	// Registers OnCardUsing for BE_AfterCast on the target. OnDeactivated unregisters the same
    	// event type, so the two must be changed together.
    	EventHandler h = OnCardUsing;
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, h, m_target);
    }

    protected override void OnDeactivated() 
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this, m_target);
    }

    private Response OnCardUsing(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // The cast throws InvalidCastException if this handler receives a different descriptor
        // type.
        BattleEventDesc_CardUsing desc = (BattleEventDesc_CardUsing)eventDesc;
        return Response.R_OK;
    }

    private Response OnLifeChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange desc = (BattleEventDesc_LifeChange)eventDesc;
        // Life, mana and action changes all pass to OnNumericChange, which returns R_OK.
        return this.OnNumericChange(invoker, eventDesc, data);
    }

    private Response OnManaChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_ManaChange desc = (BattleEventDesc_ManaChange)eventDesc;
        return this.OnNumericChange(invoker, eventDesc, data);
    }

    private Response OnActionChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_ActionChange desc = (BattleEventDesc_ActionChange)eventDesc;
        return this.OnNumericChange(invoker, eventDesc, data);
    }

    private Response OnNumericChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        return Response.R_OK;
    }

    private Response OnModLife(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        return Response.R_OK;
    }
    #endregion

    /// <summary>
    /// Example: m_maxValue 50 with multiplier 1.25 gives floor(62.5) = 62.
    /// </summary>
    private float GetAdditionalValue()
    {
        return Utils.Floor(m_definition.m_maxValue * m_multiplier);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }

    #region Class Definition
    public class Definition
	{
        public enum CasterDefinition
        {
            None,
            Self,
            Target,
            Allies,
            Enemies,
            EventDesc,
            Invoker
        }

        public enum DoMode
        {
            DealDamage,
            Heal
        }

        public class BattleObjectCode
        {
            public short m_battleCode = -1;
            public short m_teamCode = -1;
            public short m_casterCode = -1;
            public short m_placeCode = -1;
            public short m_cardCode = -1;

            /// <summary>
            /// Resolves to the deepest level whose code is set: the first negative code, in the
            /// order battle, team, caster, place, card, picks the object one level above it. For
            /// team 1, caster 2 and place −1 it returns caster 2 of team 1. Only the sign of
            /// m_battleCode matters.
            /// </summary>
            public BattleObject GetBattleObjectFromCode(BattleHandler handler)
            {
                Battle battle = handler.m_battle;

                if (m_battleCode < 0)//battle
                    return null;

                if (m_teamCode < 0)//battle
                    return battle;

                if (m_casterCode < 0)//team
                    return battle.m_teams[m_teamCode];

                if (m_placeCode < 0)//caster
                    return battle.m_teams[m_teamCode].m_casters[m_casterCode];

                if (m_cardCode < 0)//place
                    return battle.m_teams[m_teamCode].m_casters[m_casterCode].GetPlace((BattlePlace)m_placeCode);

                var place = battle.m_teams[m_teamCode].m_casters[m_casterCode].GetPlace((BattlePlace)m_placeCode);
                // The place code is read as a BattlePlace value, and a card index past the end of
                // that place's list gives null.
                return m_cardCode < place.m_cards.Count ? place.m_cards.GetByIndex(m_cardCode) : null;//card
            }
        }

        /// <summary>
        /// The defaults are the activation event and a maximum value of 50.
        /// </summary>
        public BattleEventType m_eventType = BattleEventType.BE_Activated;
        public float m_maxValue = 50.0f;

        public CasterDefinition m_whenCaster;

        public class CardDefinition
        {
            private CardElement m_elements;
            private CardTypeMask m_types;
        }
    };
    #endregion
}
