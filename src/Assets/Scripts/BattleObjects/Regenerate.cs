/*
 * While active, this card heals itself 50 life at the start of each of its caster's turns, raising
 * the ability-trigger event before the heal.
 */
using UnityEngine;

// 再生: 此永久物在戰場上時，每回合回復生命50。
public class Regenerate : CardPassive {

    public const float REGENERATE_LIFE = 50.0f;

    public Regenerate(Card target) : base(target, CardAbility.CA_Regenerate) {
    }

    public override void OnActivated() {
        base.OnActivated();
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, new EventHandler(OnTurnBegin));
    }

    public override void OnDeactivated() {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
        base.OnDeactivated();
    }

    private Response OnTurnBegin(BattleObject invoker, BattleEventDesc eventDesc, object data) {
        // The invoker check ignores BE_OnBeginTurn for other casters.
        if (invoker == m_target.GetCaster() && m_target.IsActive()) {
            BattleEventDesc_AbilityTrigger triggerDesc = new BattleEventDesc_AbilityTrigger(this, eventDesc);
            GetHandler().TriggerEvent(BattleEventType.BE_Card_AbilityTrigger, m_target, triggerDesc);

            m_target.GainLifeBy(this, REGENERATE_LIFE);
        }
        return Response.R_OK;
    }
}
