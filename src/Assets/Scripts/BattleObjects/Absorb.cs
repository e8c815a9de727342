/*
 * While this card is active, it takes half of any damage dealt to its caster onto itself. It does
 * this by listening to the pre-life-change event and raising the ability-trigger event.
 */
using UnityEngine;

// 吸收: 此咒語在戰場上時，可以分擔所屬的施法者所受到的一半傷害。
public class Absorb : CardPassive {

    public Absorb(Card target) : base(target, CardAbility.CA_Absorb) {
    }

    public override void OnActivated() {
        base.OnActivated();
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, new EventHandler(OnCasterHurt));
    }

    public override void OnDeactivated() {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
        base.OnDeactivated();
    }

    private Response OnCasterHurt(BattleObject invoker, BattleEventDesc eventDesc, object data) {
        BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
        if (desc != null &&
            invoker == m_target.GetCaster() &&
            desc.m_currAmount < 0 &&
            Macro.IsNumericType(desc.m_type, NumericType.NT_Damage) &&
            m_target.IsActive()) {
            // Example: a change of -100 gives share -50, so the caster's loss drops to -50 and the
            // card takes 50 damage from the same modder.
            float share = desc.m_currAmount * 0.5f;
            desc.m_currAmount -= share;
            desc.AddAffecter(this, Response.R_OK);

            BattleEventDesc_AbilityTrigger triggerDesc = new BattleEventDesc_AbilityTrigger(this, eventDesc);
            GetHandler().TriggerEvent(BattleEventType.BE_Card_AbilityTrigger, m_target, triggerDesc);

            // The card takes its own damage after the trigger event, once the caster's amount has
            // already been cut.
            m_target.DamageLifeBy(desc.m_modder, -share);
        }
        return Response.R_OK;
    }
}
