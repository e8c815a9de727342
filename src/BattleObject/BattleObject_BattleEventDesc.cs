/*
 * Event descriptors that travel with handler events to carry the details of one battle action.
 * Values fixed at construction have private setters, while the public fields are the ones handlers
 * may overwrite to change the outcome: the final place, the current amount, the redirect target,
 * the previous source, the death overrides. Where a field can be changed, a read-only copy of the
 * starting value usually stays beside it, so listeners can compare what was asked with what
 * results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// const: Battle Event Desc
/// </summary>
public class BattleEventDesc_PlaceChange : BattleEventDesc
{
    public BattleEventDesc_PlaceChange(Place orig, Place target, PlaceMethod method, int param)
    {
        m_origPlace = orig;
        m_targetPlace = target;
        // m_finalPlace starts as the requested target, so if no handler changes it the move lands
        // where asked, while m_targetPlace keeps the request.
        m_finalPlace = target;
        m_method = method;
        m_param = param;
    }

    public Place m_origPlace { get; private set; }
    public Place m_targetPlace { get; private set; }
    public Place m_finalPlace;
    public PlaceMethod m_method;
    public int m_param;
}

public class BattleEventDesc_Attack : BattleEventDesc
{
    public BattleEventDesc_Attack(List<BattleObject> targets)
    {
        // Stores the caller's list itself, not a copy, so later changes on either side are seen by
        // both.
        m_targets = targets;
    }

    public List<BattleObject> m_targets { get; private set; }
}

public class BattleEventDesc_AbilityTrigger : BattleEventDesc
{
    public BattleEventDesc_AbilityTrigger(BattleObject abilityTrigger, BattleEventDesc triggerDesc)
    {
        m_abilityTrigger = abilityTrigger;
        m_triggerDesc = triggerDesc;
    }

    public BattleObject m_abilityTrigger { get; private set; }
    public BattleEventDesc m_triggerDesc { get; private set; }
}

public class BattleEventDesc_AttachObject : BattleEventDesc
{
    public static class Mode { public const int attach = 0, detach = 1, status = 2; }  // CasterInfoNode switches on the int it gets as data
    /// <summary>
    /// BattleObject uses one descriptor of this type for both attach and detach events, naming the
    /// object moved.
    /// </summary>
    public BattleEventDesc_AttachObject(BattleObject bo)
    {
        m_attachedObject = bo;
    }

    public BattleObject m_attachedObject;
}

public class BattleEventDesc_CardPassive : BattleEventDesc
{
    public BattleEventDesc_CardPassive(CardPassive passive, CardAbility ability)
    {
        m_cardPassive = passive;
        m_cardAbility = ability;
    }

    public CardPassive m_cardPassive;
    public CardAbility m_cardAbility;
}

public class BattleEventDesc_ChangeAmount : BattleEventDesc
{
    public BattleEventDesc_ChangeAmount(float orig, float amount, BattleObject source)
    {
        m_orig = orig;
        m_origAmount = amount;
        // Both start equal; handlers change only m_currAmount, so m_origAmount keeps the amount
        // first asked for.
        m_currAmount = amount;
        m_source = source;
    }

    public BattleObject m_source { get; private set; }
    public float m_orig { get; private set; }
    public float m_origAmount { get; private set; }
    public float m_currAmount;
}

public class BattleEventDesc_Target : BattleEventDesc
{
    public BattleEventDesc_Target(BattleObject source, TargetType targetType, BattleObject origTarget, List<BattleObject> modifySource)
    {
        m_source = source;
        m_targetType = targetType;
        m_origTarget = origTarget;
        // The redirect target starts as the original target and differs only if a handler sets it.
        m_redirectTarget = origTarget;
        m_modifySource = modifySource;
    }

    public BattleObject m_source { get; private set; }
    public TargetType m_targetType { get; private set; }
    public BattleObject m_origTarget { get; private set; }
    public BattleObject m_redirectTarget;
    public List<BattleObject> m_modifySource { get; private set; }

    public void AddModifySource(BattleObject bo)
    {
        // Creates the list on first use; a list passed to the constructor is added to in place, so
        // its owner sees the new entries.
        if (m_modifySource == null) m_modifySource = new List<BattleObject>();
        m_modifySource.Add(bo);
    }

    public bool CheckCanModify(BattleObject bo)
    {
        // Lets each object modify the target once: with no list, CheckCanModify(x) is true; after
        // AddModifySource(x) it is false for x and still true for any other object.
        return (m_modifySource != null) ? !m_modifySource.Contains(bo) : true;
    }
}

public class BattleEventDesc_Destroy : BattleEventDesc
{
    public BattleEventDesc_Destroy(BattleObject source)
    {
        m_source = source;
    }

    public BattleObject m_source { get; private set; }
}

public class BattleEventDesc_Summon : BattleEventDesc
{
    public BattleEventDesc_Summon(BattleObject source)
    {
        m_source = source;
    }

    public BattleObject m_source { get; private set; }
}

public class BattleEventDesc_Transform : BattleEventDesc
{
    public BattleEventDesc_Transform(BattleObject source, List<Card> constitute)
    {
        m_source = source;
        m_constitute = constitute;
    }

    public BattleObject m_source { get; private set; }
    public List<Card> m_constitute { get; private set; }
}

public class BattleEventDesc_StatusChange : BattleEventDesc
{
    public BattleEventDesc_StatusChange(BattleObject preSource, BattleObject source, CasterStatus casterStatus, int turns, int currentTurns, bool isAdd)
    {
        m_preSource = preSource;
        m_source = source;
        m_casterStatus = casterStatus;
        m_turns = turns;
        m_currentTurns = currentTurns;
        m_isAdd = isAdd;
    }

    public BattleObject m_source { get; private set; }
    /// <summary>
    /// Unlike m_source, handlers can reassign this after construction.
    /// </summary>
    public BattleObject m_preSource;
    public CasterStatus m_casterStatus { get; private set; }
    public int m_turns { get; private set; }
    public int m_currentTurns { get; private set; }
    public bool m_isAdd { get; private set; }
}

public class BattleEventDesc_TriggerTrap : BattleEventDesc
{
    public BattleEventDesc_TriggerTrap(BattleObject trapTrigger, BattleEventDesc triggerDesc)
    {
        m_trapTrigger = trapTrigger;
        m_triggerDesc = triggerDesc;
    }

    public BattleObject m_trapTrigger { get; private set; }
    public BattleEventDesc m_triggerDesc { get; private set; }
}

public class BattleEventDesc_ViewCard : BattleEventDesc
{
    public BattleEventDesc_ViewCard(List<Card> viewCards)
    {
        m_viewCards = viewCards;
    }

    public List<Card> m_viewCards { get; private set; }
}

public class BattleEventDesc_DrawCard : BattleEventDesc
{
    public BattleEventDesc_DrawCard(Card card)
    {
        m_drawnCard = card;
    }

    public Card m_drawnCard { get; private set; }
}

public class BattleEventDesc_CasterDead : BattleEventDesc
{
    public BattleEventDesc_CasterDead()
    {
        // The defaults mean no override and all three m_res values at zero until a handler sets
        // them.
        m_statusOverride = false;
        m_resLife = 0.0f;
        m_resMana = 0.0f;
        m_resAction = 0.0f;
    }
    public bool m_statusOverride;
    public float m_resLife;
    public float m_resMana;
    public float m_resAction;
}

public class BattleEventDesc_EffectChangeTurns : BattleEventDesc
{
    /// <summary>
    /// modder is optional and stays null when omitted.
    /// </summary>
    public BattleEventDesc_EffectChangeTurns(string name, int turns, BattleObject modder = null)
    {
        m_effectName = name;
        m_currentTurn = turns;
        m_modder = modder;
    }

    public string m_effectName;
    public int m_currentTurn;
    public BattleObject m_modder;
}

public class BattleEventDesc_EffectChangeStack : BattleEventDesc
{
    /// <summary>
    /// Both values are stored as given; no new stack count is computed here.
    /// </summary>
    public BattleEventDesc_EffectChangeStack(int currentStack, int changeAmount)
    {
        m_currentStack = currentStack;
        m_changeAmount = changeAmount;
    }

    public int m_currentStack;
    public int m_changeAmount;
}

public class BattleEventDesc_IconChangeInfo : BattleEventDesc
{
    public enum ChangeType
    {
        Turn,
        Stack
    }

    public BattleEventDesc_IconChangeInfo(BattleObject modder, int value, ChangeType type)
    {
        m_modder = modder;
        m_changeValue = value;
        m_changeType = type;
    }

    /// <summary>
    /// Says whether m_changeValue counts turns or stacks.
    /// </summary>
    public ChangeType m_changeType;
    public int m_changeValue;
    public BattleObject m_modder;
}

public class BattleEventDesc_CustomEffectPlay : BattleEventDesc
{
    public BattleEventDesc_CustomEffectPlay(int index, BattleObject source, BattleObject target = null)
    {
        m_playIndex = index;
        m_source = source;
        // With no target given, the effect targets its own source.
        m_target = (target != null) ? target : source;
    }

    public int m_playIndex;
    public BattleObject m_source;
    public BattleObject m_target;
}
