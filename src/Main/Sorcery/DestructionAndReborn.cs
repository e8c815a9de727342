/// <summary>
/// Effect that stores an action amount from SetActionValue and, on attach, adds it through an
/// MT_Caster_ActionGain modifier; detaching removes it. The amount must be set before attaching,
/// since a value of zero or less creates no modifier, and only one modifier exists however many
/// targets attach.
/// </summary>
public class DestructionAndRebornEffect : Effect
{
	private float m_actionGain;
	private Modifier_Add m_modifier;

	public DestructionAndRebornEffect(BattleObject source) : base(source)
	{
	}

	public void SetActionValue(float action)
	{
		m_actionGain = action;
	}


	protected override void EffectOnImpl(BattleObject attachedTarget)
	{
		if (m_modifier == null && m_actionGain > 0)
		{
			m_modifier = new Modifier_Add(ModifierType.MT_Caster_ActionGain, this, m_actionGain);
			m_modifier.SetTarget(attachedTarget);
		}
	}

	protected override void EffectOffImpl(BattleObject detachedTarget)
	{
		if (m_modifier != null)
		{
			m_modifier.DetachFromTarget(detachedTarget);
			m_modifier = null;
		}
	}

	public override object[] GetInsteadUnits()
	{
		return new object[] { m_actionGain };
	}
}
