/*
 * Gives an attached caster a percentage bonus on its cards' computed attack, and makes it lose
 * life after each of its casts; both amounts come from the effect's stack. The modifier is created
 * once and reused across attachments. StackChangeImpl updates its percentage and has its targets
 * recompute whenever the stack changes. Targets that are not casters dispose the effect.
 */
using System;

public class PowerOfDemonEffect : Effect
{
    Modifier_AddPercentage m_modifier;

    public PowerOfDemonEffect(BattleObject source) : base(source)
    {

    }
    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        Caster cAttachedTarget = attachedTarget as Caster;

        if (cAttachedTarget != null)
        {
            if (m_modifier == null)
            {
                m_modifier = new Modifier_AddPercentage(ModifierType.MT_Card_CalcAttack, this, GetAttackPercentage());
            }
            m_modifier.SetTarget(attachedTarget);

            GetHandler().RegisterEvent(
                    BattleEventType.BE_PostCast,
                    this,
                    new EventHandler(PowerOn),
                    attachedTarget,
                    null);
        }
        else
        {
            Dispose();
        }
    }
    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        Caster cAttachedTarget = detachedTarget as Caster;
        if (cAttachedTarget != null)
        {
            GetHandler().UnregisterEvent(
                BattleEventType.BE_PostCast,
                this,
                null);

            if (m_modifier != null)
            {
                m_modifier.Dispose();
                m_modifier = null;
            }
        }
    }

    override public object[] GetInsteadUnits()
    {
        return new object[] {
            m_stack
        };
    }

    private float GetAttackPercentage()
    {
        // A stack of 30 gives 0.3, which adds 30% of the base attack. A stack of 0 falls back to
        // 1.0, a full 100% bonus.
        return (m_stack != 0 ? m_stack / 100.0f : 1.0f);
    }
    protected override void StackChangeImpl()
    {
        if (m_modifier != null)
        {
            m_modifier.Percentage = GetAttackPercentage();
            m_modifier.InvalidateTargetsStatus();
        }
    }

    //cb
    private Response PowerOn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster caster = invoker as Caster;
        // The life lost equals the current stack, for example 30 life at stack 30.
        caster.LoseLifeBy(this, m_stack);
        return Response.R_OK;
    }
}
