/*
 * Heals this card each time its caster casts another card that shares one of its elements; it
 * listens to the after-cast event and raises the ability-trigger event before healing.
 */
using UnityEngine;

// 療癒: 每當施法者施放該元素的咒語時，此永久物獲得指示的血量 (每級50，AI_Parameter.PASSIVE_HEALPOINT)。
public class ElementalHealing : CardPassive {

    /// <summary>
    /// Multiplied by m_level for each heal.
    /// </summary>
    public const float HEALING_PER_LEVEL = 50.0f;

    public ElementalHealing(Card target, CardElement element, int level) : base(target, CardAbility.CA_ElementalHealing) {
        m_element = element;
        m_level = level;
    }

    public CardElement m_element { get; private set; }
    public int m_level { get; private set; }

    public override void OnActivated() {
        base.OnActivated();
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, new EventHandler(OnCasterCast));
    }

    public override void OnDeactivated() {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);
        base.OnDeactivated();
    }

    private Response OnCasterCast(BattleObject invoker, BattleEventDesc eventDesc, object data) {
        BattleEventDesc_CardUsing desc = eventDesc as BattleEventDesc_CardUsing;
        // Elements are bit flags, so a Fire|Dark card matches a Fire healer because the AND is
        // nonzero; the card's own cast is excluded.
        if (desc != null &&
            invoker == m_target.GetCaster() &&
            desc.m_usedCard != m_target &&
            (desc.m_usedCard.CalcElement() & m_element) != 0 &&
            m_target.IsActive()) {
            BattleEventDesc_AbilityTrigger triggerDesc = new BattleEventDesc_AbilityTrigger(this, eventDesc);
            GetHandler().TriggerEvent(BattleEventType.BE_Card_AbilityTrigger, m_target, triggerDesc);

            // Example: level 3 heals 150 life, and level 0 heals 0.
            m_target.GainLifeBy(this, HEALING_PER_LEVEL * m_level);
        }
        return Response.R_OK;
    }
}
