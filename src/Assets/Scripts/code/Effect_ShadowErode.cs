/*
 * While attached to a caster, hooks that caster's turn start. At each turn start it moves life
 * equal to the stack from the caster to whoever the battle controller lists as its current target.
 * Targets that are not casters dispose the effect, and detaching removes the hook for that target.
 */
using System;

public class ShadowErodingEffect : Effect
{
    public ShadowErodingEffect(BattleObject source) : base(source)
    { }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        Caster cAttachedTarget = attachedTarget as Caster;
        if (cAttachedTarget != null)
        {
            EventHandler handler = new EventHandler(Eroding);
            
            GetHandler().RegisterEvent(
                    BattleEventType.BE_OnBeginTurn,
                    this,
                    handler,
                    attachedTarget,
                    null);
        }
        else
        {
            Dispose();
        }
    }

    private Response Eroding(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster caster = invoker as Caster;
        BattleHandler handler = GetHandler();
        if (caster != null && handler != null)
        {
            // The target is looked up fresh each turn, so a retarget after a death changes who
            // gains the life.
            Caster target = handler.m_battleController.GetTarget(caster);
            
            caster.LoseLifeBy(this, m_stack);
            target.GainLifeBy(this, m_stack);
        }

        return Response.R_OK;
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        Caster cDetachedTarget = detachedTarget as Caster;
        if (cDetachedTarget != null)
        {
            GetHandler().UnregisterEvent(
                BattleEventType.BE_OnBeginTurn,
                this,
                detachedTarget);
        }
    }
}
