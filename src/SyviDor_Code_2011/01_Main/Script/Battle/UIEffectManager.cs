/*
 * Turns battle events into on-screen feedback. SCTManager listens for caster life, mana and action
 * changes and calls SCT.Show on a child of that caster's info object. UIEffectManager listens for
 * effects and passives on cards, spawns status visuals on the card front, and removes them on
 * detach or deactivate. Both register with BattleRoot.s_battleHandler in Start. Each raw handler
 * only packs its arguments into a SilenctEventParam for AddEvent, naming a same-named overload
 * that does the real work.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCTManager : SilentBehaviour
{
    private static SCTManager s_singleton = null;
    /// <summary>
    /// Returns whichever instance ran Awake last, and null until some instance has awoken.
    /// </summary>
    public static SCTManager This { get { return s_singleton; } }

	void Awake () 
    {
        // Set in Awake, which Unity runs before any Start, so other scripts can reach This from
        // their own Start.
        s_singleton = this; 
    }

	// Use this for initialization
	void Start () 
    {
        // Used without a null check, so BattleRoot must have created the handler before this Start
        // runs.
        BattleHandler battleHandler = BattleRoot.s_battleHandler;
        SilentEventHandler handler = null;

        // A new SilentEventHandler is made for each event type and registered together with this
        // component.
        handler = new SilentEventHandler(OnCasterLifeChanged);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_OnLifeChange, this, handler);

        handler = new SilentEventHandler(OnCasterManaChanged);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_OnManaChange, this, handler);

        handler = new SilentEventHandler(OnCasterActionChanged);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_OnActionChange, this, handler);

        handler = new SilentEventHandler(OnCardLifeChanged);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_Card_OnModLife, this, handler);
	}


    /// <summary>
    /// The method group resolves to the SilenctEventParam overload, because that one matches the
    /// delegate the constructor expects.
    /// </summary>
    void OnCasterLifeChanged(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCasterLifeChanged));
    }

    /// <summary>
    /// Does the display work; events whose invoker is not a Caster are ignored.
    /// </summary>
    protected void OnCasterLifeChanged(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        if(caster != null)
        {
            Transform casterInfo = BattleRoot.GetCasterInfo(caster).transform;
            // Unchecked cast: a life-change event carrying any other descriptor class would throw
            // InvalidCastException.
            BattleEventDesc_LifeChange changeDesc = (BattleEventDesc_LifeChange)eventParam.m_eventDesc;
            // The sign picks the style: a rounded amount of 5 shows HealthGain and plays HPAdd,
            // while 0 or -3 shows HealthLose and plays HPLose.
            int amount = Utils.RoundToInt(changeDesc.m_currAmount);
			// Transform.Find returns null when SCT/PlayerLife is missing, and reading gameObject
			// would then throw.
			GameObject player = casterInfo.Find("SCT/PlayerLife").gameObject;
			// The final argument is true only for casters on the TID_Ally team.
			SCT.Show(player, amount > 0 ? SCT.HealthGain : SCT.HealthLose, amount, caster.m_team.m_teamID == Team.TeamID.TID_Ally);
			SoundPlayer.Play(amount > 0 ? "01_Main/HPAdd" : "01_Main/HPLose");
        }
    }


    void OnCasterManaChanged(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCasterManaChanged));
    }

    /// <summary>
    /// Same flow as the life handler, but it targets SCT/PlayerMana with ManaGain or ManaLose and
    /// plays no sound.
    /// </summary>
    protected void OnCasterManaChanged(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        if (caster != null)
        {
            Transform casterInfo = BattleRoot.GetCasterInfo(caster).transform;
            BattleEventDesc_ManaChange changeDesc = (BattleEventDesc_ManaChange)eventParam.m_eventDesc;
            int amount = Utils.RoundToInt(changeDesc.m_currAmount);
			GameObject player = casterInfo.Find("SCT/PlayerMana").gameObject;
			SCT.Show(player, amount > 0 ? SCT.ManaGain : SCT.ManaLose, amount, caster.m_team.m_teamID == Team.TeamID.TID_Ally);
        }
    }


    void OnCasterActionChanged(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCasterActionChanged));
    }

    /// <summary>
    /// Mirrors the mana handler for SCT/PlayerAction; a zero change also falls into the ActionLose
    /// style.
    /// </summary>
    protected void OnCasterActionChanged(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        if (caster != null)
        {
            Transform casterInfo = BattleRoot.GetCasterInfo(caster).transform;
            BattleEventDesc_ActionChange changeDesc = (BattleEventDesc_ActionChange)eventParam.m_eventDesc;
            int amount = Utils.RoundToInt(changeDesc.m_currAmount);
			GameObject player = casterInfo.Find("SCT/PlayerAction").gameObject;
			SCT.Show(player, amount > 0 ? SCT.ActionGain : SCT.ActionLose, amount, caster.m_team.m_teamID == Team.TeamID.TID_Ally);
        }
    }

    void OnCardLifeChanged(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardLifeChanged));
    }

    protected void OnCardLifeChanged(SilenctEventParam eventParam)
    {

    }
}

/// <summary>
/// Keeps one spawned visual per pair of effect or passive and card, so detach and deactivate events
/// can find and remove exactly the object that attach created.
/// </summary>
public class UIEffectManager : SilentBehaviour
{
    /// <summary>
    /// The outer key is the attached effect or passive object, the inner key is the card it sits
    /// on, and the value is the spawned visual; an outer entry is dropped when its inner map
    /// empties.
    /// </summary>
    Dictionary<BattleObject, Dictionary<Card, GameObject>> m_effectMap = new Dictionary<BattleObject, Dictionary<Card, GameObject>>();
    Dictionary<CardAbility, Dictionary<Card, GameObject>> m_effectMap2 = new Dictionary<CardAbility, Dictionary<Card, GameObject>>();

    /// <summary>
    /// Returns false without storing when the pair already exists, leaving the caller to discard
    /// its new object; a new outer key gets a fresh inner map.
    /// </summary>
    bool AddToMultiMap(BattleObject key, Card card, GameObject obj)
    {
        if(!m_effectMap.ContainsKey(key))
        {
            Dictionary<Card, GameObject> map = new Dictionary<Card,GameObject>();
            map.Add(card, obj);
            m_effectMap.Add(key, map);
        }
        else
        {
            Dictionary<Card, GameObject> map = m_effectMap[key];
            if (map.ContainsKey(card))
            {
                return false;
            }
            map.Add(card, obj);
        }
        return true;
    }

    bool AddToMultiMap(CardAbility key, Card card, GameObject obj)
    {
        if (!m_effectMap2.ContainsKey(key))
        {
            Dictionary<Card, GameObject> map = new Dictionary<Card, GameObject>();
            map.Add(card, obj);
            m_effectMap2.Add(key, map);
        }
        else
        {
            Dictionary<Card, GameObject> map = m_effectMap2[key];
            if (map.ContainsKey(card))
            {
                return false;
            }
            map.Add(card, obj);
        }
        return true;
    }

    /// <summary>
    /// Returns the stored visual and forgets it, or null when the key or the card is unknown.
    /// </summary>
    GameObject RemoveFromMultiMap(BattleObject key, Card card)
    {
        if (m_effectMap.ContainsKey(key))
        {
            Dictionary<Card, GameObject> map = m_effectMap[key];
            if (map.ContainsKey(card))
            {
                GameObject result = map[card];
                map.Remove(card);
                // Dropping empty inner maps keeps the outer map holding only keys that still have
                // at least one card visual.
                if(map.Count == 0)
                {
                    m_effectMap.Remove(key);
                }
                return result;
            }
        }
        return null;
    }

	// Use this for initialization
	void Start () 
    {
        // Subscribes to attach, detach, passive activate and passive deactivate; as in SCTManager,
        // the handler must already exist.
        BattleHandler battleHandler = BattleRoot.s_battleHandler;
        SilentEventHandler handler = null;

        handler = new SilentEventHandler(OnObjectAttached);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_Object_OnAttached, this, handler);

        handler = new SilentEventHandler(OnObjectDettached);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_Object_OnDetached, this, handler);

        handler = new SilentEventHandler(OnPassiveActivated);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_Passive_OnActivated, this, handler);

        handler = new SilentEventHandler(OnPassiveDeactivated);
        battleHandler.RegisterSilentEvent(BattleEventType.BE_Passive_OnDeactivated, this, handler);
	}


	#region OnObjectAttached
    /// <summary>
    /// Filters before calling AddEvent: only a SealEffect or IgniteEffect attached to a Card is
    /// passed on, each with its own handler, and anything else is dropped.
    /// </summary>
    void OnObjectAttached(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Unchecked cast, so this event must always carry a BattleEventDesc_AttachObject.
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventDesc;
        if (attachDesc.m_attachedObject is SealEffect && invoker is Card)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnSealAttached));
        }
        else if(attachDesc.m_attachedObject is IgniteEffect && invoker is Card)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnIgniteAttached));
        }
    }

    /// <summary>
    /// Chooses by the descriptor's m_cardAbility enum, but the visual is later keyed by
    /// m_cardPassive, the passive object itself.
    /// </summary>
    void OnPassiveActivated(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventDesc;
        if (invoker is Card)
        {
            // Only Block, Absorb and Regenerate get visuals; other abilities and non-Card invokers
            // are ignored.
            if (attachDesc.m_cardAbility == CardAbility.CA_Block)
            {
                AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnBlockActivated));
            }
            else if (attachDesc.m_cardAbility == CardAbility.CA_Absorb)
            {
                AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnAbsorbActivated));
            }
            else if (attachDesc.m_cardAbility == CardAbility.CA_Regenerate)
            {
                AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnRegenerateActivated));
            }
        }
    }

    protected void OnSealAttached(SilenctEventParam eventParam)
    {
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventParam.m_eventDesc;
        // Loaded on every attach; a missing prefab gives a null template, which the shared
        // overload skips without spawning, while a non-GameObject asset at that path would make
        // the cast throw.
        Object o = Resources.Load("Prefabs/Battle/Seal");
        GameObject template = (GameObject)o;
        OnObjectAttached((Card)eventParam.m_invoker, attachDesc.m_attachedObject, template);
    }

    protected void OnIgniteAttached(SilenctEventParam eventParam)
    {
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventParam.m_eventDesc;
        Object o = Resources.Load("Prefabs/Effect/Status/Ignite");
        GameObject template = (GameObject)o;
        OnObjectAttached((Card)eventParam.m_invoker, attachDesc.m_attachedObject, template);
    }

    protected void OnAbsorbActivated(SilenctEventParam eventParam)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventParam.m_eventDesc;
        Object o = Resources.Load("Prefabs/Effect/Status/Absorb");
        GameObject template = (GameObject)o;
        // Passes the passive object as the key, and the deactivate event must carry the same
        // object for removal to find the visual.
        OnObjectAttached((Card)eventParam.m_invoker, attachDesc.m_cardPassive, template);
    }

    protected void OnBlockActivated(SilenctEventParam eventParam)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventParam.m_eventDesc;
        Object o = Resources.Load("Prefabs/Effect/Status/Block");
        GameObject template = (GameObject)o;
        OnObjectAttached((Card)eventParam.m_invoker, attachDesc.m_cardPassive, template);
    }

    protected void OnRegenerateActivated(SilenctEventParam eventParam)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventParam.m_eventDesc;
        Object o = Resources.Load("Prefabs/Effect/Status/Regenerate");
        GameObject template = (GameObject)o;
        OnObjectAttached((Card)eventParam.m_invoker, attachDesc.m_cardPassive, template);
    }

    protected void OnResilienceActivated(SilenctEventParam eventParam)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventParam.m_eventDesc;
        Object o = Resources.Load("Prefabs/Effect/Status/Resilience");
        GameObject template = (GameObject)o;
        OnObjectAttached((Card)eventParam.m_invoker, attachDesc.m_cardAbility, template);
    }

    /// <summary>
    /// Shared attach path: spawns a copy of template under the card sprite's Anchor/CardFront child
    /// and records it under the obj and card pair.
    /// </summary>
    void OnObjectAttached(Card card, BattleObject obj, GameObject template)
    {
        Sprite_Card script = BattleRoot.GetScript(card);
        // With no sprite script or no template, nothing is spawned or recorded, so the matching
        // detach later logs its problem message.
        if (script != null && template != null)
        {
            GameObject attachedObj = UITools.AddGameObject(template, script.transform.Find("Anchor/CardFront"));
            // A second attach for the same object and card destroys the new copy, so the first
            // visual stays the one tracked.
            if (!AddToMultiMap(obj, card, attachedObj))
            {
                Object.Destroy(attachedObj);
            }
        }
    }

    void OnObjectAttached(Card card, CardAbility ability, GameObject template)
    {
        Sprite_Card script = BattleRoot.GetScript(card);
        if (script != null && template != null)
        {
            GameObject attachedObj = UITools.AddGameObject(template, script.transform.Find("Anchor/CardFront"));
            if (!AddToMultiMap(ability, card, attachedObj))
            {
                Object.Destroy(attachedObj);
            }
        }
    }
	#endregion

	#region OnObjectDettached
    void OnObjectDettached(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventDesc;
        // Applies the same Seal or Ignite test and Card test as attach, so only pairs that attach
        // could have recorded reach removal.
        if (attachDesc.m_attachedObject is SealEffect
            || attachDesc.m_attachedObject is IgniteEffect)
        {
            if (invoker is Card)
            {
                AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnObjectDettached));
            }
        }
    }

    

    void OnObjectDettached(SilenctEventParam eventParam)
    {
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventParam.m_eventDesc;

        BattleObject obj = attachDesc.m_attachedObject;
        Card card = (Card)eventParam.m_invoker;
        // Looks up the visual by the attached object and the card, and removes it through UITools
        // only if one was found.
        GameObject attachedObj = RemoveFromMultiMap(obj, card);
        if (attachedObj != null)
        {
            UITools.RemoveGameObject(attachedObj);
        }
        else
        {
            // Reached when nothing was recorded, for example when attach found no Sprite_Card or
            // the same pair is detached twice.
            Debug.Log("----------------------Problem when detaching effect!!----------------------");
        }
    }

    void OnPassiveDeactivated(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventDesc;
        CardPassive passive = attachDesc.m_cardPassive;

        if (invoker is Card)
        {
            // Filters by passive class while activation filtered by the m_cardAbility enum; the
            // two tests must stay matched, or visuals are left behind or removals log problems.
            if (passive is Absorb
                || passive is Block
                || passive is Regenerate)
            {
                AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnPassiveDeactivated));
            }
        }
    }

    
    protected void OnPassiveDeactivated(SilenctEventParam eventParam)
    {
        BattleEventDesc_CardPassive attachDesc = (BattleEventDesc_CardPassive)eventParam.m_eventDesc;
        BattleObject obj = attachDesc.m_cardPassive;
        Card card = (Card)eventParam.m_invoker;
        // Removes under m_cardPassive, the same key that OnAbsorbActivated, OnBlockActivated and
        // OnRegenerateActivated stored under.
        GameObject attachedObj = RemoveFromMultiMap(obj, card);
        if (attachedObj != null)
        {
            UITools.RemoveGameObject(attachedObj);
        }
        else
        {
            Debug.Log("----------------------Problem when detaching card passive effect!!----------------------");
        }
    }
    #endregion
}
