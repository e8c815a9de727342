/*
 * While this card is active, attacks by creatures on its caster are redirected to it. The handler
 * rewrites the target in the caster-targeted event and then raises the ability-trigger event.
 */
using UnityEngine;

// 阻擋: 此咒語在戰場上時，會使所有攻擊它所屬施法者的生物，都改為攻擊它。
// 無視阻擋 (CA_Unblockable) 的生物不受影響。
public class Block : CardPassive {

    public Block(Card target) : base(target, CardAbility.CA_Block) {
    }

    public override void OnActivated() {
        base.OnActivated();
        GetHandler().RegisterEvent(BattleEventType.BE_Caster_OnTarget, this, new EventHandler(OnCasterTargeted));
    }

    public override void OnDeactivated() {
        GetHandler().UnregisterEvent(BattleEventType.BE_Caster_OnTarget, this);
        base.OnDeactivated();
    }

    private Response OnCasterTargeted(BattleObject invoker, BattleEventDesc eventDesc, object data) {
        BattleEventDesc_Target desc = eventDesc as BattleEventDesc_Target;
        Creature attacker = desc != null ? desc.m_source as Creature : null;
        // Only a target that has not yet been redirected is taken, so when several cards could
        // block, the first handler to run wins. The attack type, the caster match and
        // CheckCanModify must also pass.
        if (attacker != null &&
            desc.m_targetType == TargetType.TT_Attack &&
            invoker == m_target.GetCaster() &&
            desc.m_redirectTarget == desc.m_origTarget &&
            desc.CheckCanModify(m_target) &&
            (attacker.CalcAbility() & CardAbility.CA_Unblockable) == 0 &&
            m_target.IsActive()) {
            desc.m_redirectTarget = m_target;
            desc.AddModifySource(m_target);
            desc.AddAffecter(this, Response.R_OK);

            BattleEventDesc_AbilityTrigger triggerDesc = new BattleEventDesc_AbilityTrigger(this, eventDesc);
            GetHandler().TriggerEvent(BattleEventType.BE_Card_AbilityTrigger, m_target, triggerDesc);
        }
        return Response.R_OK;
    }
}
