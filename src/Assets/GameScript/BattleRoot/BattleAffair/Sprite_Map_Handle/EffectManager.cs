/*
 * Plays the battle's visual effects and fallback sounds in response to battle events. Start
 * subscribes one handler per event type with the battle handler. Most handlers pass their
 * arguments to AddEvent along with a SilenctEventParam overload, and every BattleRoot.Reclaim has
 * a matching BattleRoot.GiveBack later in the flow. The queued overload looks up an EffectDesc by
 * card id or passive id, or falls back to a built-in default. It then goes through the PlayEffect
 * overloads: these pick the source and target transforms, instantiate the prefab, and hand it to a
 * ParticleEffect that runs in one of four play styles.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its only shared state is the static WorldToLocalMatrix and the default descriptions built in
/// Awake. Awake must run before any handler that reads a default description.
/// </summary>
public class EffectManager : SilentBehaviour
{
    /// <summary>
    /// Holds this manager's transform.worldToLocalMatrix as captured in Awake. Any code reading it
    /// sees the value from the last EffectManager to wake.
    /// </summary>
    public static Matrix4x4 WorldToLocalMatrix;
    /// <summary>
    /// These default descriptions are used when DB_Effect has no entry for a card. Awake builds
    /// only the cast, cycle, miss, death, ability and regenerate ones; the block and absorb fields
    /// are read in GetAdjustEffectDesc but never assigned in this class.
    /// </summary>
    private EffectDesc m_defaultCastEffectDesc;
    private EffectDesc m_defaultCycleEffectDesc;
    private EffectDesc m_defaultMissEffectDesc;
    private EffectDesc m_defaultDeathEffectDesc;
    private EffectDesc m_defaultAbilityEffectDesc;
    private EffectDesc m_defaultBlockEffectDesc;
    private EffectDesc m_defaultAbsorbEffectDesc;
    private EffectDesc m_defaultRegenerateEffectDesc;

    // Unity Callback
    private void Awake()
    {
        WorldToLocalMatrix = transform.worldToLocalMatrix;
        // Cast, cycle and miss defaults use a 0.3 second freeze time, and the rest use 0. All are
        // single-shot effects aimed at the event's own target (CT_Default).
        m_defaultCastEffectDesc = new EffectDesc { m_style = EffectPlayStyle.EPS_Once, m_targetType = EffectTarget.CT_Default, m_freezeTime = 0.3f, m_resourceName = "Prefabs/Effect/Once/Share/Cast" };
        m_defaultCycleEffectDesc = new EffectDesc { m_style = EffectPlayStyle.EPS_Once, m_targetType = EffectTarget.CT_Default, m_freezeTime = 0.3f, m_resourceName = "Prefabs/Effect/Once/Share/Cycle" };
        m_defaultMissEffectDesc = new EffectDesc { m_style = EffectPlayStyle.EPS_Once, m_targetType = EffectTarget.CT_Default, m_freezeTime = 0.3f, m_resourceName = "Prefabs/Effect/Once/Share/Nether" };
        m_defaultDeathEffectDesc = new EffectDesc { m_style = EffectPlayStyle.EPS_Once, m_targetType = EffectTarget.CT_Default, m_freezeTime = 0.0f, m_resourceName = "Prefabs/Effect/Once/Share/Death" };
        m_defaultAbilityEffectDesc = new EffectDesc { m_style = EffectPlayStyle.EPS_Once, m_targetType = EffectTarget.CT_Default, m_freezeTime = 0.0f, m_resourceName = "Prefabs/Effect/Once/Nature/holyFlash" };
        m_defaultRegenerateEffectDesc = new EffectDesc { m_style = EffectPlayStyle.EPS_Once, m_targetType = EffectTarget.CT_Default, m_freezeTime = 0.0f, m_resourceName = "Prefabs/Effect/Once/Share/Heal" };
    }

    /// <summary>
    /// BattleRoot.s_battleHandler must already exist when Start runs, because every registration
    /// goes through it.
    /// </summary>
    private void Start()
    {
        BattleHandler battleHandler = BattleRoot.s_battleHandler;
        // Each registration binds one battle event type to the four-argument handler overload of
        // the same name. The handler and this component are passed together.
        SilentEventHandler del = null;
        // Cast Effects
        del = new SilentEventHandler(OnCardPreCast); battleHandler.RegisterSilentEvent(BattleEventType.BE_PreCast, this, del);
        del = new SilentEventHandler(OnCardBeforeCast); battleHandler.RegisterSilentEvent(BattleEventType.BE_BeforeCast, this, del);
        del = new SilentEventHandler(OnCardBeforeCycle); battleHandler.RegisterSilentEvent(BattleEventType.BE_BeforeCycle, this, del);
        del = new SilentEventHandler(OnCardPreCycle); battleHandler.RegisterSilentEvent(BattleEventType.BE_PreCycle, this, del);
        del = new SilentEventHandler(OnCardMiss); battleHandler.RegisterSilentEvent(BattleEventType.BE_Miss, this, del);
        del = new SilentEventHandler(OnTriggerTrap); battleHandler.RegisterSilentEvent(BattleEventType.BE_Trap_BeforeTrigger, this, del);
        del = new SilentEventHandler(OnTriggerRitual); battleHandler.RegisterSilentEvent(BattleEventType.BE_Ritual_BeforeTrigger, this, del);
        del = new SilentEventHandler(OnCardPreModLife); battleHandler.RegisterSilentEvent(BattleEventType.BE_Card_OnModLife, this, del);
        // Pre-Checking Effects
        del = new SilentEventHandler(OnPreLifeChange); battleHandler.RegisterSilentEvent(BattleEventType.BE_OnLifeChange, this, del);
        // BE_OnLifeChange, BE_OnManaChange and BE_OnActionChange feed the pre-checking handlers.
        // Their four-argument overloads filter on who caused the change before queueing anything.
        del = new SilentEventHandler(OnPreManaChange); battleHandler.RegisterSilentEvent(BattleEventType.BE_OnManaChange, this, del);
        del = new SilentEventHandler(OnPreActionChange); battleHandler.RegisterSilentEvent(BattleEventType.BE_OnActionChange, this, del);
        del = new SilentEventHandler(OnObjectAttached); battleHandler.RegisterSilentEvent(BattleEventType.BE_Object_OnAttached, this, del);
        del = new SilentEventHandler(OnObjectDetached); battleHandler.RegisterSilentEvent(BattleEventType.BE_Object_OnDetached, this, del);
        del = new SilentEventHandler(OnAttack); battleHandler.RegisterSilentEvent(BattleEventType.BE_Card_PreAttack, this, del);
        del = new SilentEventHandler(OnDestroyed); battleHandler.RegisterSilentEvent(BattleEventType.BE_Card_PreDestroy, this, del);
        del = new SilentEventHandler(OnDeath); battleHandler.RegisterSilentEvent(BattleEventType.BE_BeforeDead, this, del);
        del = new SilentEventHandler(OnActivated); battleHandler.RegisterSilentEvent(BattleEventType.BE_Activated, this, del);
        del = new SilentEventHandler(OnNether); battleHandler.RegisterSilentEvent(BattleEventType.BE_ToNetherDirectly, this, del);
        del = new SilentEventHandler(OnResetRitual); battleHandler.RegisterSilentEvent(BattleEventType.BE_Ritual_ResetProgress, this, del);
        del = new SilentEventHandler(OnCompleteRitual); battleHandler.RegisterSilentEvent(BattleEventType.BE_Ritual_CompleteProgress, this, del);
        del = new SilentEventHandler(OnModRitualProgress); battleHandler.RegisterSilentEvent(BattleEventType.BE_Ritual_PreModProgress, this, del);
        del = new SilentEventHandler(OnSummonPermanent); battleHandler.RegisterSilentEvent(BattleEventType.BE_Effect_OnSummonPermanent, this, del);
        // BE_PreLifeChange goes to OnResistLifeChange, which reacts to the affecters that resist a
        // life change. BE_OnLifeChange, by contrast, goes to OnPreLifeChange.
        del = new SilentEventHandler(OnResistLifeChange); battleHandler.RegisterSilentEvent(BattleEventType.BE_PreLifeChange, this, del);
        del = new SilentEventHandler(OnStatusChange); battleHandler.RegisterSilentEvent(BattleEventType.BE_Caster_PreStatusChange, this, del);
        del = new SilentEventHandler(OnRedirection); battleHandler.RegisterSilentEvent(BattleEventType.BE_Caster_OnTarget, this, del);
        // Custom effect plays select a description slot by index through GetAdjustEffectDesc's
        // customIndex parameter.
        del = new SilentEventHandler(OnCustomEffectPlay); battleHandler.RegisterSilentEvent(BattleEventType.BE_Effect_Play, this, del);
        del = new SilentEventHandler(OnTriggerAbility); battleHandler.RegisterSilentEvent(BattleEventType.BE_Card_AbilityTrigger, this, del);
    }

    // Method-Self
    private GameObject GetEffect(string resourceName)
    {
        // Loads the prefab by Resources path on every call and returns a fresh instance. The
        // caller then owns that instance and must parent or destroy it.
        GameObject effectTemplate = Resources.Load<GameObject>(resourceName);
        GameObject newEffect = Instantiate<GameObject>(effectTemplate);
        return newEffect;
    }

    /// <summary>
    /// Uses the card's sprite transform as the visual start point. A null card gives a null source
    /// transform, and _PlayEffect only logs that case.
    /// </summary>
    private ParticleEffect PlayEffect(Card source, BattleObject target, EffectDesc desc)
    {
        GameObject effectObj = GetEffect(desc.m_resourceName);
        return PlayEffect(effectObj, source == null ? null : BattleRoot.GetScript(source).transform, source as BattleObject, target, desc);
    }

    /// <summary>
    /// Uses the caster's reference position (m_refPos) as the start point instead of a sprite
    /// transform.
    /// </summary>
    private ParticleEffect PlayEffect(Caster source, BattleObject target, EffectDesc desc)
    {
        GameObject effectObj = GetEffect(desc.m_resourceName);
        return PlayEffect(effectObj, source == null ? null : BattleRoot.GetCasterInfo(source).m_refPos, source as BattleObject, target, desc);
    }

    /// <summary>
    /// Dispatches on the runtime type for callers that hold a plain BattleObject, such as sources
    /// returned by GetAdjustSource.
    /// </summary>
    private ParticleEffect PlayEffect(BattleObject source, BattleObject target, EffectDesc desc)
    {
        if (source is Card)
            return PlayEffect((Card)source, target, desc);
        else if(source is Caster)
            return PlayEffect((Caster)source, target, desc);
        // A source that is neither a Card nor a Caster plays nothing, and no prefab is
        // instantiated.
        return null;
    }

    /// <summary>
    /// These two overloads take an effect object that is already instantiated, so callers can load
    /// a template once and clone it per target.
    /// </summary>
    private ParticleEffect PlayEffect(GameObject effectObj, Card source, BattleObject target, EffectDesc desc)
    {
        return PlayEffect(effectObj, source == null ? null : BattleRoot.GetScript(source).transform, source as BattleObject, target, desc);
    }

    private ParticleEffect PlayEffect(GameObject effectObj, Caster source, BattleObject target, EffectDesc desc)
    {
        return PlayEffect(effectObj, source == null ? null : BattleRoot.GetCasterInfo(source).m_refPos, source as BattleObject, target, desc);
    }

    /// <summary>
    /// Works in three steps: apply a custom-behaviour override, resolve a target transform from the
    /// description's target type, then optionally swap source and target before calling
    /// _PlayEffect.
    /// </summary>
    private ParticleEffect PlayEffect(GameObject effectObj, Transform sourceTrans, BattleObject source, BattleObject target, EffectDesc desc)
    {
        Transform targetTrans = null;
        // A custom behaviour may replace the description based on the actual source and target.
        // When GetContent returns null, the original description is kept.
        if (desc.m_cusBehaviour != null)
        {
            EffectDesc designatedDesc = desc.m_cusBehaviour.GetContent(source, target);
            if (designatedDesc != null)
            {
                // For travelling styles (EPS_Time, EPS_Speed), the original effect is replayed
                // after m_styleParam seconds of the replacement. For example, a replacement with
                // m_styleParam 0.5 fires the original half a second later.
                if (designatedDesc.m_style == EffectPlayStyle.EPS_Time || designatedDesc.m_style == EffectPlayStyle.EPS_Speed)
                {
                    // The clone has its behaviour cleared so the delayed replay plays the original
                    // description directly and does not ask the custom behaviour again.
                    EffectDesc postDesc = desc.Clone();
                    postDesc.m_cusBehaviour = null;
                    StartCoroutine(WaitForSecondAndPlay(designatedDesc.m_styleParam, sourceTrans, source, target, postDesc));
                }
                // The prefab instantiated for the original description is discarded and replaced
                // by the replacement's prefab.
                Destroy(effectObj);
                effectObj = GetEffect(designatedDesc.m_resourceName);
                desc = designatedDesc;
            }
        }
        // CT_Default aims at the event's own target object. Caster, card, place and team targets
        // each map to their view transform; any other target type is left null.
        if (desc.m_targetType == EffectTarget.CT_Default)
        {
            if (target is Caster)
            {
                targetTrans = BattleRoot.GetCasterInfo((Caster)target).m_refPos;
            }
            else if (target is Card)
            {
                Sprite_Card script = BattleRoot.GetScript((Card)target);
                targetTrans = script.transform;
            }
            else if (target is Place)
            {
                Sprite_Place script = BattleRoot.GetScript((Place)target);
                targetTrans = script.transform;
            }
            else if (target is Team)
            {
                targetTrans = BattleRoot.GetScript((Team)target).transform;
            }
        }
        else
        {
            // Every other target type is measured from the caster that owns the source. Cards and
            // effects ask GetCaster, places use m_caster, and a team uses its first caster.
            Caster caster = null;
            if (source is Caster)
            {
                caster = (Caster)source;
            }
            else if (source is Card)
            {
                caster = ((Card)source).GetCaster();
            }
            else if (source is Effect)
            {
                caster = ((Effect)source).GetCaster();
            }
            else if (source is Place)
            {
                caster = ((Place)source).m_caster;
            }
            else if (source is Team)
            {
                caster = ((Team)source).m_casters[0];
            }
            else
            {
                caster = null;
            }
            if (caster != null)
            {
                // Asks the battle controller for the opponent of the source's caster. The
                // enemy-side and CT_Target cases below resolve against that opponent.
                Caster targetCaster = BattleRoot.s_battleHandler.m_battleController.GetTarget(caster);
                switch (desc.m_targetType)
                {
                    case EffectTarget.CT_AllyGround:
                        {
                            targetTrans = BattleRoot.GetScript(caster.m_ground).transform;
                            break;
                        }
                    case EffectTarget.CT_AllyNether:
                        {
                            targetTrans = BattleRoot.GetScript(caster.m_nether).transform;
                            break;
                        }
                    case EffectTarget.CT_AllyPile:
                        {
                            targetTrans = BattleRoot.GetScript(caster.m_pile).transform;
                            break;
                        }
                    case EffectTarget.CT_EnemyGround:
                        {
                            targetTrans = BattleRoot.GetScript(targetCaster.m_ground).transform;
                            break;
                        }
                    case EffectTarget.CT_EnemyNether:
                        {
                            targetTrans = BattleRoot.GetScript(targetCaster.m_nether).transform;
                            break;
                        }
                    case EffectTarget.CT_EnemyPile:
                        {
                            targetTrans = BattleRoot.GetScript(targetCaster.m_pile).transform;
                            break;
                        }
                    case EffectTarget.CT_Self:
                        {
                            targetTrans = BattleRoot.GetCasterInfo(caster).m_refPos;
                            break;
                        }
                    case EffectTarget.CT_Target:
                        {
                            targetTrans = BattleRoot.GetCasterInfo(targetCaster).m_refPos;
                            break;
                        }
                    // CT_Middle leaves the transform null on purpose, so the fallback below
                    // centres the effect on this manager.
                    case EffectTarget.CT_Middle:
                        {
                            targetTrans = null;
                            break;
                        }
                }
            }
        }
        // Any unresolved target falls back to this manager's own transform. This covers unknown
        // target objects, CT_Middle, and sources with no caster.
        if (targetTrans == null)
        {
            targetTrans = transform;
        }
        // With m_reverseTarget set, the effect travels from the resolved target back to the
        // source.
        if (desc.m_reverseTarget)
            return _PlayEffect(effectObj, targetTrans, sourceTrans, desc);
        return _PlayEffect(effectObj, sourceTrans, targetTrans, desc);
    }

    /// <summary>
    /// Attaches the effect object to this manager, ensures it has a ParticleEffect, and starts it
    /// in the requested style. It returns the ParticleEffect so callers can check its sound source.
    /// </summary>
    private ParticleEffect _PlayEffect(GameObject effectObj, Transform source, Transform target, EffectDesc desc)
    {
        // A null effect object yields null. Callers read that as "no effect sound" and play their
        // elemental fallback sound.
        if(effectObj == null)
        {
            return null;
        }
        if (source == null)
            Debug.Log("Play effect without source");
        if (target == null)
            Debug.Log("Play effect without target");
        // Passing false to SetParent keeps the prefab's local transform values relative to this
        // manager instead of preserving its world position.
        effectObj.transform.SetParent(transform, false);
        ParticleEffect effect = effectObj.GetComponent<ParticleEffect>();
        // A prefab without a ParticleEffect component gets one added, so the style setters below
        // always have a component to drive.
        if (effect == null)
            effect = effectObj.AddComponent<ParticleEffect>();
        effect.Initialize();
        // This Reclaim is matched by the GiveBack in OnEffectFreezeOut, which each style setter
        // receives as its callback.
        BattleRoot.Reclaim(this);
        BattleRoot.BattleLog("Playing effect [" + desc.m_resourceName + "]");
        // Loop and once styles anchor at the target and use m_freezeTime. Speed and time styles
        // move from source to target, with m_styleParam as the speed or the duration.
        switch (desc.m_style)
        {
            case EffectPlayStyle.EPS_Loop:
                effect.SetTarget(target, desc.m_styleParam, desc.m_freezeTime, OnEffectFreezeOut);
                break;
            case EffectPlayStyle.EPS_Once:
                effect.SetTargetOnce(target, desc.m_freezeTime, OnEffectFreezeOut);
                break;
            case EffectPlayStyle.EPS_Speed:
                effect.SetMoving(source, target, desc.m_styleParam, OnEffectFreezeOut);
                break;
            case EffectPlayStyle.EPS_Time:
                effect.SetMovingWithTime(source, target, desc.m_styleParam, desc.m_freezeTime, OnEffectFreezeOut);
                break;
        }
        return effect;
    }

    /// <summary>
    /// Called by the ParticleEffect through the callback given in _PlayEffect. It balances that
    /// method's Reclaim.
    /// </summary>
    private void OnEffectFreezeOut(ParticleEffect effect)
    {
        BattleRoot.GiveBack(this);
    }

    /// <summary>
    /// Coroutine that replays a description after a delay. It loads a new instance at fire time
    /// because the earlier instance was destroyed in PlayEffect.
    /// </summary>
    private System.Collections.IEnumerator WaitForSecondAndPlay(float seconds, Transform sourceTrans, BattleObject source, BattleObject target, EffectDesc desc)
    {
        yield return new WaitForSeconds(seconds);
        GameObject effectObj = GetEffect(desc.m_resourceName);
        PlayEffect(effectObj, sourceTrans, source, target, desc);
    }

    // Card-Casting Effect
    private void OnCardPreCast(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Every four-argument handler follows the same pattern: wrap the arguments, queue them
        // through AddEvent with the SilenctEventParam overload, and Reclaim. The queued overload
        // performs the matching GiveBack.
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardPreCast));
        BattleRoot.Reclaim(this);
    }
    private void OnCardPreCast(SilenctEventParam eventParam)
    {
        // The invoker may not be a Caster. In that case caster is null and the effect starts with
        // no source transform.
        Caster caster = eventParam.m_invoker as Caster;
        BattleEventDesc_CardUsing cardUsingDesc = (BattleEventDesc_CardUsing)eventParam.m_eventDesc;
        Card card = cardUsingDesc.m_usedCard;
        int cardID = card.GetProperty().m_id;
        // The card's own cast description wins. Otherwise the shared cast default is used.
        EffectDesc desc = DB_Effect.GetEffectDesc(cardID, EffectType.ET_OnCast);
        if (desc == null)
        {
            desc = m_defaultCastEffectDesc;
        }
        ParticleEffect effect = PlayEffect(caster, card, desc);
        // Fallback sounds play when no effect came back or the effect has no sound of its own.
        if (effect == null || effect.m_soundSource == null || effect.m_soundSource == string.Empty)
        {
            CardElement cardElement = card.GetProperty().m_element;
            // Element is a flag set, and each flag plays its own sound. A card flagged both Fire
            // and Water plays FireCast and WaterCast together.
            if ((cardElement & CardElement.CE_Nature) != 0)
                SoundPlayer.Play("Effect/Shared/Backup/NatureCast");
            if ((cardElement & CardElement.CE_Fire) != 0)
                SoundPlayer.Play("Effect/Shared/Backup/FireCast");
            if ((cardElement & CardElement.CE_Earth) != 0)
                SoundPlayer.Play("Effect/Shared/Backup/EarthCast");
            if ((cardElement & CardElement.CE_Water) != 0)
                SoundPlayer.Play("Effect/Shared/Backup/WaterCast");
            if ((cardElement & CardElement.CE_Dark) != 0)
                SoundPlayer.Play("Effect/Shared/Backup/DarkCast");
        }
        // Plays a resist-cast effect from each affecter that interfered with this cast, aimed at
        // the cast card.
        if (cardUsingDesc.m_affecterDesc != null && cardUsingDesc.m_affecterDesc.Count > 0)
        {
            EffectDesc resistCastDesc;
            BattleObject resistCastSource;
            foreach (AffecterDesc affecterEntry in cardUsingDesc.m_affecterDesc)
            {
                // Trap affecters are skipped. A trap's own ET_OnResistCast effect is played by
                // OnTriggerTrap instead.
                if (affecterEntry.m_affecter is Trap)
                    continue;
                resistCastDesc = GetAdjustEffectDesc(affecterEntry.m_affecter, EffectType.ET_OnResistCast);
                // Passive affecters are drawn from the object they belong to, so the effect starts
                // at that object.
                resistCastSource = GetAdjustSource(affecterEntry.m_affecter);
                if (resistCastDesc != null && resistCastSource != null)
                {
                    PlayEffect(resistCastSource, card, resistCastDesc);
                }
            }
        }
        BattleRoot.GiveBack(this);
    }
    private void OnCardBeforeCast(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardBeforeCast));
        BattleRoot.Reclaim(this);
    }
    private void OnCardBeforeCast(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        BattleEventDesc_CardUsing cardUsingDesc = (BattleEventDesc_CardUsing)eventParam.m_eventDesc;
        Card card = cardUsingDesc.m_usedCard;
        // A before-cast effect exists only when the card defines one, and there is no default.
        // Cycle handling below works the same way.
        EffectDesc desc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_OnBeforeCast);
        if (desc != null)
        {
            PlayEffect(caster, card, desc);
        }
        BattleRoot.GiveBack(this);
    }
    private void OnCardBeforeCycle(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardBeforeCycle));
        BattleRoot.Reclaim(this);
    }
    private void OnCardBeforeCycle(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        BattleEventDesc_CardUsing cardUsingDesc = (BattleEventDesc_CardUsing)eventParam.m_eventDesc;
        Card card = cardUsingDesc.m_usedCard;
        EffectDesc desc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_OnBeforeCycle);
        if (desc != null)
        {
            PlayEffect(caster, card, desc);
        }
        BattleRoot.GiveBack(this);
    }
    private void OnCardPreCycle(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardPreCycle));
        BattleRoot.Reclaim(this);
    }
    private void OnCardPreCycle(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        BattleEventDesc_CardUsing cardUsingDesc = (BattleEventDesc_CardUsing)eventParam.m_eventDesc;
        Card card = cardUsingDesc.m_usedCard;
        // The cycle effect, unlike the before-cycle one, falls back to the shared cycle default.
        EffectDesc desc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_OnCycle);
        if (desc == null)
        {
            desc = m_defaultCycleEffectDesc;
        }
        PlayEffect(caster, card, desc);
        BattleRoot.GiveBack(this);
    }
    private void OnCardMiss(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardMiss));
        BattleRoot.Reclaim(this);
    }
    private void OnCardMiss(SilenctEventParam eventParam)
    {
        Caster caster = eventParam.m_invoker as Caster;
        BattleEventDesc_CardUsing cardUsingDesc = (BattleEventDesc_CardUsing)eventParam.m_eventDesc;
        Card card = cardUsingDesc.m_usedCard;
        // A miss always plays the shared miss effect from the caster onto the card, regardless of
        // the card's own descriptions.
        PlayEffect(caster, card, m_defaultMissEffectDesc);
        BattleRoot.GiveBack(this);
    }

    private void OnTriggerAbility(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnTriggerAbility));
        BattleRoot.Reclaim(this);
    }
    private void OnTriggerAbility(SilenctEventParam eventParam)
    {
        // Ability, trap and ritual triggers do not GiveBack here. The Reclaim from queueing stays
        // in place until the card sprite reports completion through OnFinishTrigger.
        Card triggerCard = eventParam.m_invoker as Card;
        EffectDesc effectDesc = DB_Effect.GetEffectDesc(triggerCard.GetProperty().m_id, EffectType.ET_OnTriggerAbility);
        if (effectDesc == null)
        {
            effectDesc = m_defaultAbilityEffectDesc;
        }
        // The ability effect plays on the triggering card itself, using the shared ability default
        // when the card has none.
        PlayEffect(triggerCard, triggerCard, effectDesc);
        Sprite_Card triggerCardScript = BattleRoot.GetScript(triggerCard);
        triggerCardScript.TriggerAbility(OnFinishTrigger);
    }

    private void OnTriggerTrap(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnTriggerTrap));
        BattleRoot.Reclaim(this);
    }

    private void OnTriggerTrap(SilenctEventParam eventParam)
    {
        Card triggerCard = eventParam.m_invoker as Card;
        // The trap event carries the event that set the trap off, in m_triggerDesc.
        BattleEventDesc_TriggerTrap triggerDesc = (BattleEventDesc_TriggerTrap)eventParam.m_eventDesc;
        EffectDesc effectDesc = DB_Effect.GetEffectDesc(triggerCard.GetProperty().m_id, EffectType.ET_OnTriggerTrap);
        if (effectDesc != null)
        {
            PlayEffect(triggerCard, triggerCard, effectDesc);
        }


        // A trap's resist-cast effect travels from the trap to the card whose use triggered it. It
        // plays only when the triggering event was a card use.
        EffectDesc resistEffectDesc = DB_Effect.GetEffectDesc(triggerCard.GetProperty().m_id, EffectType.ET_OnResistCast);
        if (resistEffectDesc != null)
        {
            Card sourceCard = triggerDesc.m_triggerDesc is BattleEventDesc_CardUsing ? ((BattleEventDesc_CardUsing)triggerDesc.m_triggerDesc).m_usedCard : null;
            if (sourceCard != null)
            {
                PlayEffect(triggerCard, sourceCard, resistEffectDesc);
            }
        }
        Sprite_Card triggerCardScript = BattleRoot.GetScript(triggerCard);
        // The trap animation is started with the finishing callback, and then the trap display is
        // cancelled on the same sprite.
        triggerCardScript.TriggerTrap(OnFinishTrigger);
        triggerCardScript.CancelTrap();
    }

    private void OnTriggerRitual(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnTriggerRitual));
        BattleRoot.Reclaim(this);
    }

    private void OnTriggerRitual(SilenctEventParam eventParam)
    {
        Card triggerCard = eventParam.m_invoker as Card;
        EffectDesc effectDesc = DB_Effect.GetEffectDesc(triggerCard.GetProperty().m_id, EffectType.ET_OnTriggerRitual);
        if (effectDesc != null)
        {
            PlayEffect(triggerCard, triggerCard, effectDesc);
        }
        Sprite_Card triggerCardScript = BattleRoot.GetScript(triggerCard);
        triggerCardScript.TriggerRitual(OnFinishTrigger);
    }

    /// <summary>
    /// Completion callback for ability, trap and ritual animations. It balances the Reclaim made
    /// when the trigger was queued.
    /// </summary>
    private void OnFinishTrigger()
    {
        BattleRoot.GiveBack(this);
    }

    private void OnCardPreModLife(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCardPreModLife));
        BattleRoot.Reclaim(this);
    }

    private void OnCardPreModLife(SilenctEventParam eventParam)
    {
        // The invoker is the card changing life, and the event's targets and amounts are parallel
        // lists. m_currAmount must have at least as many entries as m_targets.
        Card card = eventParam.m_invoker as Card;
        BattleEventDesc_ModLife modLifeDesc = (BattleEventDesc_ModLife)eventParam.m_eventDesc;
        EffectDesc damageEffectDesc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_ToDamageLife);
        EffectDesc healEffectDesc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_ToHealLife);
        // If a card defines only one of the damage and heal effects, that one is used for both. If
        // it defines neither, no effect or sound plays.
        if (damageEffectDesc != null || healEffectDesc != null)
        {
            if (damageEffectDesc == null)
                damageEffectDesc = healEffectDesc;
            if (healEffectDesc == null)
                healEffectDesc = damageEffectDesc;
            for (int i = 0, len = modLifeDesc.m_targets.Count; i < len; i++)
            {
                ParticleEffect effect = null;
                // A positive amount heals, and zero or a negative amount counts as damage. Amounts
                // of 30, 0 and -20 pick heal, damage and damage.
                if (modLifeDesc.m_currAmount[i] > 0)
                {
                    effect = PlayEffect(card, modLifeDesc.m_targets[i], healEffectDesc);
                }
                else
                {
                    effect = PlayEffect(card, modLifeDesc.m_targets[i], damageEffectDesc);
                }
                // The fallback hit sound is checked for each target, so a card that hits three
                // targets without effect sounds plays its element sounds three times.
                if (effect == null || effect.m_soundSource == null || effect.m_soundSource == string.Empty)
                {
                    CardElement cardElement = card.GetProperty().m_element;
                    if ((cardElement & CardElement.CE_Nature) != 0)
                        SoundPlayer.Play("Effect/Shared/Backup/NatureHit");
                    if ((cardElement & CardElement.CE_Fire) != 0)
                        SoundPlayer.Play("Effect/Shared/Backup/FireHit");
                    if ((cardElement & CardElement.CE_Earth) != 0)
                        SoundPlayer.Play("Effect/Shared/Backup/EarthHit");
                    if ((cardElement & CardElement.CE_Water) != 0)
                        SoundPlayer.Play("Effect/Shared/Backup/WaterHit");
                    if ((cardElement & CardElement.CE_Dark) != 0)
                        SoundPlayer.Play("Effect/Shared/Backup/DarkHit");
                }
            }
        }
        // The camera shakes only for creature cards whose damage description is ranged. When only
        // a heal description exists, it stands in as damageEffectDesc, so its m_ranged flag
        // decides.
        if (card is Card && card.GetProperty().m_type == CardType.CT_Creature && damageEffectDesc != null && damageEffectDesc.m_ranged == true)
        {
            MainGameRoot.ShakeCamera(15.0f, 8.0f, 0.6f);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnAttack(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnAttack));
        BattleRoot.Reclaim(this);
    }

    private void OnAttack(SilenctEventParam eventParam)
    {
        // Two paths exist: creature cards with a visible first target play a sprite attack
        // animation, and all other cases play the attack effect directly.
        Card card = eventParam.m_invoker as Card;
        BattleEventDesc_Attack attackDesc = (BattleEventDesc_Attack)eventParam.m_eventDesc;
        Sprite_Card script = BattleRoot.GetScript(card);
        EffectDesc effectDesc = DB_Effect.GetEffectDesc(script.m_card.GetProperty().m_id, EffectType.ET_ToAttack);
        bool hasDefaultAction = false;
        // Only the first target decides where the attack animation goes. The other targets get
        // their effects later in OnBite.
        if (script.m_card.GetProperty().m_type == CardType.CT_Creature && script.m_card is Creature && attackDesc.m_targets.Count > 0)
        {
            BattleObject target = attackDesc.m_targets[0];
            Transform targetTrans = null;
            if (target is Caster)
            {
                targetTrans = BattleRoot.GetCasterInfo((Caster)target).m_refPos;
            }
            else if(target is Card)
            {
                targetTrans = BattleRoot.GetScript((Card)target).transform;
            }
            // Targets that are inactive in the hierarchy, or are neither a caster nor a card, skip
            // the animation and use the direct path.
            if (targetTrans != null && targetTrans.gameObject.activeInHierarchy)
            {
                // This extra Reclaim covers the animation and is balanced by OnAttackFinish. The
                // GiveBack at the end of this method balances the Reclaim made when queueing.
                BattleRoot.Reclaim(this);
                // Without an effect description the attack is treated as melee. OnBite receives
                // the boxed EffectData when the animation reaches its hit point.
                script.Attack(targetTrans, effectDesc == null ? false : effectDesc.m_ranged, new ObjectDelegate(OnBite), new EffectData { m_invoker = card, m_eventDesc = attackDesc, m_effectDesc = effectDesc }, OnAttackFinish);
                hasDefaultAction = true;
            }
        }
        // The direct path needs an attack description. Without one, nothing plays here.
        if(!hasDefaultAction && effectDesc != null)
        {
            GameObject effectTemplate = Resources.Load<GameObject>(effectDesc.m_resourceName);
            ParticleEffect effect = null;
            GameObject effectObj = null;
            // CT_Default clones the template once per target. Any other target type plays once
            // with a null target and lets PlayEffect resolve it from the card's caster.
            if (effectDesc.m_targetType == EffectTarget.CT_Default)
            {
                foreach (BattleObject target in attackDesc.m_targets)
                {
                    effectObj = Instantiate<GameObject>(effectTemplate);
                    ParticleEffect particle = PlayEffect(effectObj, card, target, effectDesc);
                    // Only the first resulting effect is kept, to decide whether the fallback
                    // attack sound is needed.
                    if (effect == null)
                        effect = particle;
                }
            }
            else
            {
                effectObj = Instantiate<GameObject>(effectTemplate);
                effect = PlayEffect(effectObj, card, null, effectDesc);
            }
            if (effect == null || effect.m_soundSource == null || effect.m_soundSource == string.Empty)
            {
                CardElement cardElement = card.GetProperty().m_element;
                if ((cardElement & CardElement.CE_Nature) != 0)
                    SoundPlayer.Play("Effect/Shared/Backup/NatureAttack");
                if ((cardElement & CardElement.CE_Fire) != 0)
                    SoundPlayer.Play("Effect/Shared/Backup/FireAttack");
                if ((cardElement & CardElement.CE_Earth) != 0)
                    SoundPlayer.Play("Effect/Shared/Backup/EarthAttack");
                if ((cardElement & CardElement.CE_Water) != 0)
                    SoundPlayer.Play("Effect/Shared/Backup/WaterAttack");
                if ((cardElement & CardElement.CE_Dark) != 0)
                    SoundPlayer.Play("Effect/Shared/Backup/DarkAttack");
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnBite(object obj)
    {
        // Unpacks the attack context that OnAttack boxed into EffectData.
        EffectData data = (EffectData)obj;
        Card card = data.m_invoker;
        BattleEventDesc_Attack attackDesc = data.m_eventDesc;
        EffectDesc effectDesc = data.m_effectDesc;
        if (effectDesc != null)
        {
            GameObject effectTemplate = Resources.Load<GameObject>(effectDesc.m_resourceName);
            ParticleEffect effect = null;
            // Unlike OnAttack's direct path, this always plays one effect per target, whatever the
            // description's target type.
            foreach (BattleObject target in attackDesc.m_targets)
            {
                GameObject effectObj = Instantiate<GameObject>(effectTemplate);
                ParticleEffect particle = PlayEffect(effectObj, card, target, effectDesc);
                if (effect == null)
                    effect = particle;
            }
            // Creature hits fall back to one shared creature sound instead of the per-element
            // sounds.
            if (effect == null || effect.m_soundSource == null || effect.m_soundSource == string.Empty)
            {
                SoundPlayer.Play("Effect/Shared/Backup/CreatureAttack");
            }
            // The camera shakes only on melee bites, while OnCardPreModLife shakes for ranged
            // damage.
            if (effectDesc.m_ranged == false)
            {
                MainGameRoot.ShakeCamera(15.0f, 8.0f, 0.6f);
            }
        }
    }

    /// <summary>
    /// Called when the sprite finishes the attack. It balances the extra Reclaim made before the
    /// animation started.
    /// </summary>
    private void OnAttackFinish(GameObject go)
    {
        BattleRoot.GiveBack(this);
    }

    private void OnActivated(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnActivated));
        BattleRoot.Reclaim(this);
    }

    private void OnActivated(SilenctEventParam eventParam)
    {
        EffectDesc effectDesc = null;

        // Only card invokers play an activation effect, and only when the card defines one. Other
        // invokers just GiveBack.
        if(eventParam.m_invoker is Card)
        {
            Card card = (Card)eventParam.m_invoker;
            effectDesc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_OnActivated);
            if (effectDesc != null)
            {
                PlayEffect(card, card, effectDesc);
            }
        }
        
        BattleRoot.GiveBack(this);
    }

    // Pre-Checking Effect
    private BattleObject GetAdjustSource(BattleObject source)
    {
        // Turns a passive into the object that shows it, so effects start from the caster or card
        // owning the passive. Any other source is returned unchanged.
        if (source is CasterPassive)
        {
            return ((CasterPassive)source).m_target;
        }
        if (source is CardPassive)
        {
            return ((CardPassive)source).GetParent();
        }
        return source;
    }

    private EffectDesc GetAdjustEffectDesc(BattleObject originSource, EffectType type, int customIndex = -1)
    {
        // A customIndex other than -1 replaces the requested type with a custom slot. An index of
        // 3 gives ET_Custom1 + 2, and any index of 1 or lower, apart from -1, gives ET_Custom1.
        if (customIndex != -1)
        {
            type = customIndex > 1 ? ((EffectType)(EffectType.ET_Custom1 + (customIndex - 1))) : EffectType.ET_Custom1;
        }

        EffectDesc effectDesc = null;
        // Caster passives are looked up by their field id and all other non-card-passive sources
        // by card id. Card passives get the built-in default for their kind, and a kind with none
        // gives null.
        if (originSource is CasterPassive)
        {
            effectDesc = DB_Effect.GetCasterPassiveDesc(((CasterPassive)originSource).m_field.m_id, type);
        }
        else if (!(originSource is CardPassive))
        {
            effectDesc = DB_Effect.GetEffectDesc(((Card)originSource).GetProperty().m_id, type);
        }
        else if (originSource is Regenerate)
        {
            effectDesc = m_defaultRegenerateEffectDesc;
        }
        else if (originSource is Block)
        {
            effectDesc = m_defaultBlockEffectDesc;
        }
        else if (originSource is Absorb)
        {
            effectDesc = m_defaultAbsorbEffectDesc;
        }
        return effectDesc;
    }

    private void OnCustomEffectPlay(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventSource = ((BattleEventDesc_CustomEffectPlay)eventDesc).m_source;
        // Only card and passive sources are queued. Other sources cause no Reclaim, so nothing
        // needs to be given back.
        if (eventSource is Card || eventSource is CasterPassive || eventSource is CardPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCustomEffectPlay));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnCustomEffectPlay(SilenctEventParam eventParam)
    {
        BattleEventDesc_CustomEffectPlay customEffectPlayDesc = (BattleEventDesc_CustomEffectPlay)eventParam.m_eventDesc;
        // ET_OnDeath is used only when m_playIndex is -1. Any other index is mapped to a custom
        // slot.
        EffectDesc effectDesc = GetAdjustEffectDesc(customEffectPlayDesc.m_source, EffectType.ET_OnDeath, customEffectPlayDesc.m_playIndex);
        if (effectDesc != null)
        {
            BattleObject target = customEffectPlayDesc.m_target;
            // The effect starts at the object owning the source passive and goes to the event's
            // stated target.
            BattleObject source = GetAdjustSource(customEffectPlayDesc.m_source);
            PlayEffect(source, target, effectDesc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnPreLifeChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventModder = ((BattleEventDesc_LifeChange)eventDesc).m_modder;
        // Only changes made by a card or a passive are queued. Changes from any other modder are
        // ignored without a Reclaim.
        if (eventModder is Card || eventModder is CasterPassive || eventModder is CardPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnPreLifeChange));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnPreLifeChange(SilenctEventParam eventParam)
    {
        BattleEventDesc_LifeChange lifeChangeDesc = (BattleEventDesc_LifeChange)eventParam.m_eventDesc;
        BattleObject eventModder = lifeChangeDesc.m_modder;

        EffectDesc damageDesc = null;
        EffectDesc healDesc = null;
        // Card passives use a single cast-type description for both directions. Other modders use
        // separate lose-life and gain-life descriptions.
        if (!(eventModder is CardPassive))
        {
            damageDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_ToLoseLife);
            healDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_ToGainLife);
        }
        else
        {
            damageDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_OnCast);
            healDesc = damageDesc;
        }
        if (damageDesc != null || healDesc != null)
        {
            BattleObject source = GetAdjustSource(eventModder);
            // Healing plays only with a positive amount and a heal description. Every other case,
            // including zero, plays the damage description if there is one.
            if (lifeChangeDesc.m_currAmount > 0 && healDesc != null)
            {
                PlayEffect(source, eventParam.m_invoker, healDesc);
            }
            else if (damageDesc != null)
            {
                PlayEffect(source, eventParam.m_invoker, damageDesc);
            }
        }

        // Non-creature damage shakes the camera in three strengths. Creature damage is left to the
        // attack handlers.
        if (!(eventModder is Card) || ((Card)eventModder).GetProperty().m_type != CardType.CT_Creature)
        {
            if (Macro.IsNumericType(lifeChangeDesc.m_type, NumericType.NT_Damage))
            {
                // Thresholds: -350 gives the strongest shake, -200 the middle one, -50 the light
                // one, and -10 or anything above gives none.
                if (lifeChangeDesc.m_currAmount < -299.9f)
                {
                    MainGameRoot.ShakeCamera(60.0f, 15.0f, 1.0f);
                }
                else if (lifeChangeDesc.m_currAmount < -179.9f)
                {
                    MainGameRoot.ShakeCamera(30.0f, 10.0f, 0.75f);
                }
                else if (lifeChangeDesc.m_currAmount < -10f)
                {
                    MainGameRoot.ShakeCamera(15.0f, 5.0f, 0.5f);
                }
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnPreManaChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventModder = ((BattleEventDesc_ManaChange)eventDesc).m_modder;
        // Mana changes are queued only for card or caster-passive modders. Card passives are
        // excluded here, unlike life changes.
        if (eventModder is Card || eventModder is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnPreManaChange));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnPreManaChange(SilenctEventParam eventParam)
    {
        BattleEventDesc_ManaChange manaChangeDesc = (BattleEventDesc_ManaChange)eventParam.m_eventDesc;
        BattleObject eventModder = manaChangeDesc.m_modder;

        EffectDesc loseDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_ToLoseMana);
        EffectDesc gainDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_ToGainMana);
        // A missing gain or lose description borrows the other one, so a card with only a lose
        // effect shows it for gains too.
        if (loseDesc != null || gainDesc != null)
        {
            if (loseDesc == null)
                loseDesc = gainDesc;
            if (gainDesc == null)
                gainDesc = loseDesc;
            BattleObject source = GetAdjustSource(eventModder);
            // A positive amount plays the gain effect, and zero or below plays the lose effect.
            if (manaChangeDesc.m_currAmount > 0)
            {
                PlayEffect(source, eventParam.m_invoker, gainDesc);
            }
            else
            {
                PlayEffect(source, eventParam.m_invoker, loseDesc);
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnPreActionChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventModder = ((BattleEventDesc_ActionChange)eventDesc).m_modder;
        if (eventModder is Card || eventModder is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnPreActionChange));
            BattleRoot.Reclaim(this);
        }
    }
    private void OnPreActionChange(SilenctEventParam eventParam)
    {
        BattleEventDesc_ActionChange actionChangeDesc = (BattleEventDesc_ActionChange)eventParam.m_eventDesc;
        BattleObject eventModder = actionChangeDesc.m_modder;
        EffectDesc loseDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_ToLoseAction);
        EffectDesc gainDesc = GetAdjustEffectDesc(eventModder, EffectType.ET_ToGainAction);
        if (loseDesc != null || gainDesc != null)
        {
            // Action changes marked as cost play no effect. The GiveBack below still runs.
            if (!Macro.IsNumericType(actionChangeDesc.m_type, NumericType.NT_Cost))
            {
                if (loseDesc == null)
                    loseDesc = gainDesc;
                if (gainDesc == null)
                    gainDesc = loseDesc;
                BattleObject source = GetAdjustSource(eventModder);
                if (actionChangeDesc.m_currAmount > 0)
                {
                    PlayEffect(source, eventParam.m_invoker, gainDesc);
                }
                else
                {
                    PlayEffect(source, eventParam.m_invoker, loseDesc);
                }
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnObjectAttached(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventTarget = ((BattleEventDesc_AttachObject)eventDesc).m_attachedObject;
        // Only attachments of Effect objects are queued. Detachment uses the same filter.
        if (eventTarget is Effect)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnObjectAttached));
            BattleRoot.Reclaim(this);
        }
    }
    private void OnObjectAttached(SilenctEventParam eventParam)
    {
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventParam.m_eventDesc;
        Effect effect = (Effect)attachDesc.m_attachedObject;
        // The effect's m_source decides which description is used, and the object it attached to
        // receives the visual.
        if (effect.m_source is Card || effect.m_source is CasterPassive)
        {
            EffectDesc desc = GetAdjustEffectDesc(effect.m_source, EffectType.ET_ToAttach);
            if (desc != null)
            {
                BattleObject target = eventParam.m_invoker;
                // A caster passive's attach effect starts at the caster it targets.
                BattleObject source = GetAdjustSource(effect.m_source);
                PlayEffect(source, target, desc);
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnObjectDetached(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventTarget = ((BattleEventDesc_AttachObject)eventDesc).m_attachedObject;
        if (eventTarget is Effect)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnObjectDetached));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnObjectDetached(SilenctEventParam eventParam)
    {
        BattleEventDesc_AttachObject attachDesc = (BattleEventDesc_AttachObject)eventParam.m_eventDesc;
        Effect effect = (Effect)attachDesc.m_attachedObject;
        if (effect.m_source is Card || effect.m_source is CasterPassive)
        {
            EffectDesc desc = GetAdjustEffectDesc(effect.m_source, EffectType.ET_ToDetach);
            if (desc != null)
            {
                BattleObject target = eventParam.m_invoker;
                BattleObject source = GetAdjustSource(effect.m_source);
                PlayEffect(source, target, desc);
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnDestroyed(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventSource = ((BattleEventDesc_Destroy)eventDesc).m_source;
        // Destruction effects are queued only when the destroyer is a card or a caster passive.
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnDestroyed));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnDestroyed(SilenctEventParam eventParam)
    {
        BattleEventDesc_Destroy destroyDesc = (BattleEventDesc_Destroy)eventParam.m_eventDesc;
        EffectDesc desc = GetAdjustEffectDesc(destroyDesc.m_source, EffectType.ET_ToDestroy);
        if (desc != null)
        {
            // This source is passed unadjusted, while nether, ritual and summon handlers pass it
            // through GetAdjustSource.
            BattleObject source = destroyDesc.m_source;
            PlayEffect(source, eventParam.m_invoker, desc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnDeath(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnDeath));
        BattleRoot.Reclaim(this);
    }

    private void OnDeath(SilenctEventParam eventParam)
    {
        EffectDesc effectDesc = null;
        // Dying cards use their own death effect or the shared default. Dying casters always use
        // the default. Other invokers play nothing.
        if (eventParam.m_invoker is Card)
        {
            Card card = (Card)eventParam.m_invoker;
            effectDesc = DB_Effect.GetEffectDesc(card.GetProperty().m_id, EffectType.ET_OnDeath);
            if (effectDesc == null)
            {
                effectDesc = m_defaultDeathEffectDesc;
            }
            PlayEffect(card, card, effectDesc);
        }
        else if (eventParam.m_invoker is Caster)
        {
            Caster caster = (Caster)eventParam.m_invoker;
            PlayEffect(caster, caster, m_defaultDeathEffectDesc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnNether(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Nether, ritual reset and ritual completion events all carry a BattleEventDesc_Destroy,
        // so they share this source filter.
        BattleObject eventSource = ((BattleEventDesc_Destroy)eventDesc).m_source;
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnNether));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnNether(SilenctEventParam eventParam)
    {
        BattleEventDesc_Destroy destroyDesc = (BattleEventDesc_Destroy)eventParam.m_eventDesc;
        // The nether effect plays from the adjusted source onto the object sent to the nether.
        EffectDesc desc = GetAdjustEffectDesc(destroyDesc.m_source, EffectType.ET_ToNether);
        if (desc != null)
        {
            BattleObject source = GetAdjustSource(destroyDesc.m_source);
            PlayEffect(source, eventParam.m_invoker, desc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnResetRitual(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventSource = ((BattleEventDesc_Destroy)eventDesc).m_source;
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnResetRitual));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnResetRitual(SilenctEventParam eventParam)
    {
        BattleEventDesc_Destroy destroyDesc = (BattleEventDesc_Destroy)eventParam.m_eventDesc;
        // The ritual reset and completion handlers differ only in which effect type they look up.
        EffectDesc desc = GetAdjustEffectDesc(destroyDesc.m_source, EffectType.ET_OnResetRitual);
        if (desc != null)
        {
            BattleObject source = GetAdjustSource(destroyDesc.m_source);
            PlayEffect(source, eventParam.m_invoker, desc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnCompleteRitual(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        BattleObject eventSource = ((BattleEventDesc_Destroy)eventDesc).m_source;
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnCompleteRitual));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnCompleteRitual(SilenctEventParam eventParam)
    {
        BattleEventDesc_Destroy destroyDesc = (BattleEventDesc_Destroy)eventParam.m_eventDesc;
        EffectDesc desc = GetAdjustEffectDesc(destroyDesc.m_source, EffectType.ET_OnCompleteRitual);
        if (desc != null)
        {
            BattleObject source = GetAdjustSource(destroyDesc.m_source);
            PlayEffect(source, eventParam.m_invoker, desc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnModRitualProgress(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Ritual progress changes carry their source in a BattleEventDesc_ChangeAmount instead of
        // the destroy description.
        BattleObject eventSource = ((BattleEventDesc_ChangeAmount)eventDesc).m_source;
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnModRitualProgress));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnModRitualProgress(SilenctEventParam eventParam)
    {
        BattleEventDesc_ChangeAmount changeAmountDesc = (BattleEventDesc_ChangeAmount)eventParam.m_eventDesc;
        // Only a source with an ET_OnModRitualProgress description plays anything.
        EffectDesc desc = GetAdjustEffectDesc(changeAmountDesc.m_source, EffectType.ET_OnModRitualProgress);
        if (desc != null)
        {
            BattleObject source = GetAdjustSource(changeAmountDesc.m_source);
            PlayEffect(source, eventParam.m_invoker, desc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnSummonPermanent(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Summoning effects are queued only when the summoner is a card or a caster passive.
        BattleObject eventSource = ((BattleEventDesc_Summon)eventDesc).m_source;
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnSummonPermanent));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnSummonPermanent(SilenctEventParam eventParam)
    {
        BattleEventDesc_Summon summonDesc = (BattleEventDesc_Summon)eventParam.m_eventDesc;
        EffectDesc desc = GetAdjustEffectDesc(summonDesc.m_source, EffectType.ET_OnSummonPermanent);
        if (desc != null)
        {
            BattleObject source = GetAdjustSource(summonDesc.m_source);
            PlayEffect(source, eventParam.m_invoker, desc);
        }
        BattleRoot.GiveBack(this);
    }

    private void OnResistLifeChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Queued only when the life change lists affecters. The queued overload reads that list
        // directly.
        if (eventDesc.m_affecterDesc != null)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnResistLifeChange));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnResistLifeChange(SilenctEventParam eventParam)
    {
        BattleEventDesc_LifeChange lifeChangeDesc = (BattleEventDesc_LifeChange)eventParam.m_eventDesc;
        EffectDesc desc = null;
        BattleObject source;
        // Each qualifying affecter plays its own resist effect onto the invoker, so two resisting
        // cards give two effects.
        foreach (AffecterDesc affectDesc in lifeChangeDesc.m_affecterDesc)
        {
            source = affectDesc.m_affecter;
            if (source is Card || source is CasterPassive)
            {
                desc = GetAdjustEffectDesc(source, EffectType.ET_OnResistLifeChange);
                if (desc != null)
                {
                    BattleObject adjustSource = GetAdjustSource(source);
                    PlayEffect(adjustSource, eventParam.m_invoker, desc);
                    // Resetting desc keeps the next affecter from reusing this one's description.
                    desc = null;
                }
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnStatusChange(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Status changes are queued only for card or caster-passive sources.
        BattleObject eventSource = ((BattleEventDesc_StatusChange)eventDesc).m_source;
        if (eventSource is Card || eventSource is CasterPassive)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnStatusChange));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnStatusChange(SilenctEventParam eventParam)
    {
        BattleEventDesc_StatusChange statusChangeDesc = eventParam.m_eventDesc as BattleEventDesc_StatusChange;
        // Only casters show status effects. Any other invoker is given back with nothing played.
        Caster caster = eventParam.m_invoker as Caster;
        if (caster != null)
        {
            EffectDesc adddesc = null;
            // m_isAdd chooses between the add-status and remove-status descriptions of the same
            // source.
            adddesc = GetAdjustEffectDesc(statusChangeDesc.m_source, (statusChangeDesc.m_isAdd ? EffectType.ET_OnAddStatus : EffectType.ET_OnRemoveStatus));
            if (adddesc != null)
            {
                BattleObject source = GetAdjustSource(statusChangeDesc.m_source);
                PlayEffect(source, caster, adddesc);
            }
        }
        BattleRoot.GiveBack(this);
    }

    private void OnRedirection(BattleObject invoker, BattleEventDesc eventDesc, Response response, object data)
    {
        // Like OnResistLifeChange, queued only when the targeting event lists affecters.
        if (eventDesc.m_affecterDesc != null)
        {
            AddEvent(new SilenctEventParam(invoker, eventDesc, response, data, OnRedirection));
            BattleRoot.Reclaim(this);
        }
    }

    private void OnRedirection(SilenctEventParam eventParam)
    {
        BattleEventDesc_Target redirectionDesc = (BattleEventDesc_Target)eventParam.m_eventDesc;
        // Redirection effects play only when the invoker is a caster.
        Caster caster = eventParam.m_invoker as Caster;
        if (caster != null)
        {
            EffectDesc desc = null;
            BattleObject source = null;
            foreach (AffecterDesc affectDesc in redirectionDesc.m_affecterDesc)
            {
                source = affectDesc.m_affecter;
                // Card passives qualify here in addition to cards and caster passives.
                if (source is Card || source is CasterPassive || source is CardPassive)
                {
                    desc = GetAdjustEffectDesc(source, EffectType.ET_OnRedirection);
                    if (desc != null)
                    {
                        source = GetAdjustSource(source);
                        // A card passive's redirection plays on its own parent. Every other
                        // affecter's redirection plays from its adjusted source onto the invoking
                        // caster.
                        PlayEffect(source, affectDesc.m_affecter is CardPassive ? source : caster, desc);
                        desc = null;
                    }
                }
            }
        }
        BattleRoot.GiveBack(this);
    }
    /// <summary>
    /// Attack context boxed into an object for OnBite. It carries the attacking card, the attack
    /// event and the chosen effect description.
    /// </summary>
    private struct EffectData
    {
        public Card m_invoker;
        public BattleEventDesc_Attack m_eventDesc;
        public EffectDesc m_effectDesc;
    }
}
