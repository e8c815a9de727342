/*
 * Base for an effect tied to one card and one CardAbility. It keeps no state beyond those two and
 * takes its handler, parent and availability from that card. Activation and deactivation are
 * announced as events on the card.
 */
using UnityEngine;

public abstract class CardPassive : BattleObject {

    public CardAbility m_cardAbility { get; protected set; }
    protected Card m_target;

    public CardPassive(Card target, CardAbility ability) {
        m_target = target;
        m_cardAbility = ability;
    }

    /// <summary>
    /// Both events carry this passive and its ability, and use the target card as the event target.
    /// </summary>
    public virtual void OnActivated() {
        BattleEventDesc_CardPassive desc = new BattleEventDesc_CardPassive(this, m_cardAbility);
        GetHandler().TriggerEvent(BattleEventType.BE_Passive_OnActivated, m_target, desc);
    }

    public virtual void OnDeactivated() {
        BattleEventDesc_CardPassive desc = new BattleEventDesc_CardPassive(this, m_cardAbility);
        GetHandler().TriggerEvent(BattleEventType.BE_Passive_OnDeactivated, m_target, desc);
    }

    public override BattleHandler GetHandler() {
        return m_target.GetHandler();
    }

    public override BattleObject GetParent() {
        return m_target;
    }

    public override bool IsAvailable() {
        return m_target.IsAvailable();
    }
}
