/*
 * Creature that, while active, raises its caster's action gain by 10 through an effect object. The
 * effect is set on the caster at activation, disposed at deactivation and re-targeted when the
 * caster changes. The effect creates the additive modifier itself when put on a caster.
 */
using UnityEngine;

public class PlainFaerieEffect : Effect
{
    private Modifier_Add m_modifier;

    public PlainFaerieEffect(BattleObject source, BattleObject parent)
        : base(source, parent)
	{
	}

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster)
        {
            m_modifier = new Modifier_Add(ModifierType.MT_Caster_ActionGain, this, 10);
            m_modifier.SetTarget(attachedTarget);
        }
        else
        {
            // Any target other than a caster makes the effect dispose itself, so no modifier is
            // created.
            Dispose();
        }
    }

	protected override void EffectOffImpl(BattleObject attachedTarget)
	{
		m_modifier.DetachFromTarget(attachedTarget);
		m_modifier = null;
	}
}



public class PlainFaerie : Creature
{
    private PlainFaerieEffect m_effect;

    public PlainFaerie()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		int life = ai.GetLifeCycle(this, 3);
        // Example: a life cycle of 3 adds 30 to the gain value.
        life *= 10;
		gainValue += life;
		return 0;
	}

	protected override void OnActivated()
    {
        base.OnActivated();

        m_effect = new PlainFaerieEffect(this, this);
        m_effect.SetTarget(GetCaster());
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();

        m_effect.Dispose();
        m_effect = null;
    }

	protected override void OnChangeCaster()
	{
		base.OnChangeCaster();

		m_effect.Dispose();
        m_effect.SetTarget(GetCaster());
	}
}
