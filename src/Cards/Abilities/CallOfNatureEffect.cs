/// <summary>
/// Effect that, once on a Caster, puts a cost-calculation modifier with value 150 on that caster's
/// hand, which applies only to creature cards. It disposes itself after a post-cast event reports a
/// creature card as used. On anything other than a Caster it disposes at once. Switching it off
/// unregisters the listener and drops the modifier.
/// </summary>
public class CallOfNatureEffect : Effect
{
    private Modifier_Sub m_modifier;

    public CallOfNatureEffect(BattleObject source)
        : base(source)
    {
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster)
        {
            EventHandler eventHandler = new EventHandler(PostCast);
            GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, eventHandler, attachedTarget, null);
            m_modifier = new Modifier_Sub(ModifierType.MT_Card_CalcCost, this, 150);
            m_modifier.m_checkDelegate = new ModifierCheck(CheckCreature);
            m_modifier.SetTarget(((Caster)attachedTarget).m_hand);
        }
        else
            Dispose();
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        // A null modifier means the Caster branch never ran, so there is also no listener to
        // unregister.
        if (m_modifier != null)
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
            m_modifier.Dispose();
            m_modifier.m_checkDelegate = null;
            m_modifier = null;
        }
    }

    private bool CheckCreature(BattleObject bo, ModifierType type)
    {
        // Assumes the modifier only asks about cards; any other object type throws
        // InvalidCastException.
        Card card = (Card)bo;
        if (card.GetProperty().m_type == CardType.CT_Creature)
            return true;
        return false;
    }

    private Response PostCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_CardUsing desc = (BattleEventDesc_CardUsing)eventDesc;
        Card usedCard = desc.m_usedCard;
        if (usedCard.GetProperty().m_type == CardType.CT_Creature)
        {
            Dispose();
        }
        return Response.R_OK;
    }
}
