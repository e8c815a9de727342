/// <summary>
/// One-shot buff. Casting BlessingOfLight attaches BlessingOfLightEffect to the caster. Two
/// modifiers on the caster's hand then subtract 50 from the cost calculation and add 100 to the
/// attack calculation of attackable sorcery cards. The effect disposes itself after the next
/// attackable sorcery is cast, which it learns through BE_PostCast. The AI hooks mirror this with a
/// 50 mana discount floored at zero and a flat attack gain of 100.
/// </summary>
public class BlessingOfLightEffect : Effect
{
	private Modifier_Sub m_modifierMana;
	private Modifier_Add m_modifierAtk;

	public BlessingOfLightEffect(BattleObject source) : base(source)
	{
	}
	protected override void EffectOnImpl(BattleObject attachedTarget)
	{
		// Any target other than a caster disposes the effect at once, with no modifiers created.
		if (attachedTarget is Caster)
		{
			EventHandler handler = new EventHandler(PostCast);
			GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, handler, attachedTarget);

			Caster caster = GetCaster();
			m_modifierMana = new Modifier_Sub(ModifierType.MT_Card_CalcCost, this, 50);
			m_modifierMana.m_checkDelegate = CheckSorcery;
			m_modifierMana.SetTarget(caster.m_hand);

			m_modifierAtk = new Modifier_Add(ModifierType.MT_Card_CalcAttack, this, 100);
			m_modifierAtk.m_checkDelegate = CheckSorcery;
			m_modifierAtk.SetTarget(caster.m_hand);
		}
		else
		{
			Dispose();
		}
	}
	protected override void EffectOffImpl(BattleObject detachedTarget)
	{
		// Both modifiers are created together, so checking one tells whether the effect ever
		// attached to a caster.
		if (m_modifierMana != null)
		{
			GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);

			m_modifierMana.Dispose();
			m_modifierMana.m_checkDelegate = null;
			m_modifierMana = null;

			m_modifierAtk.Dispose();
			m_modifierAtk.m_checkDelegate = null;
			m_modifierAtk = null;
		}
	}
	private bool CheckSorcery(BattleObject bo, ModifierType type)
	{
		// The cast assumes the modifiers only consult cards; a card passes only if it is both a
		// sorcery and attackable.
		Card card = (Card)bo;
		if (card.GetProperty().m_type == CardType.CT_Sorcery && card.GetProperty().m_attackable)
		{
			return true;
		}
		return false;
	}
	private Response PostCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
	{
		BattleEventDesc_CardUsing desc = (BattleEventDesc_CardUsing)eventDesc;
		Card usedCard = desc.m_usedCard;
		if (usedCard.GetProperty().m_type == CardType.CT_Sorcery && usedCard.GetProperty().m_attackable)
		{
			Dispose();
		}
		return Response.R_OK;
	}
}
public class BlessingOfLight : Sorcery
{
	public BlessingOfLight()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		// Discount floored at zero, e.g. 80 becomes 30 and 40 becomes 0.
		manaCost = manaCost > 50 ? manaCost - 50 : 0;
		return 0;
	}
	public override void OnGainValueCalculate(ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
	{
		// The gain is overwritten, not added, so it is always 100.
		gainAttack = 100;
	}
	protected override void CastImpl()
	{
		BlessingOfLightEffect effect = new BlessingOfLightEffect(this);
		effect.SetTarget(GetCaster());
		base.CastImpl();
	}
}
