/// <summary>
/// Creature card that, while active, grants Immortal and Eternal to the trap cards accepted by
/// CheckTrap, through a join-ability modifier set on its caster. OnActivated builds the modifier,
/// OnDeactivated detaches and clears it, and OnChangeCaster moves it to the new caster.
/// OnCastCalculate estimates the AI value of the grant, but only while this card is not yet on the
/// ground.
/// </summary>
public class GrownBikja : Creature
{
    private Modifier_Join m_modifier;

    public GrownBikja() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        if (!param.CheckSelfInGround(this))
        {
            Caster caster = GetCaster();
            AICasterWatcher watcher = caster.m_aiWatcher;
            float targetCreatureAmount = 0;
            foreach(Card c in caster.m_ground.m_cards)
            {
                if (c.GetProperty().m_type == CardType.CT_Trap)
                {
                    targetCreatureAmount += 1;
                }
            }
            // This is the share of traps not yet placed: 6 traps counted by the watcher, with 2 of
            // them on the ground, over 40 cards gives 0.1. The placed traps are then added whole
            // in the next call.
            float selfRatio = (watcher.GetTypeAmount(CardType.CT_Trap)- targetCreatureAmount)
                / watcher.m_totalCardAmount;
            float joinValue = param.GetJoinAbilityGainValue(this, CardAbility.CA_Immortal | CardAbility.CA_Eternal, selfRatio + targetCreatureAmount);

            gainValue += joinValue;
        }
        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        // The two abilities are combined as flags and passed to the modifier as one int.
        m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this, (int)(CardAbility.CA_Immortal | CardAbility.CA_Eternal));
        m_modifier.m_checkDelegate = CheckTrap;
        m_modifier.SetTarget(GetCaster());
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        m_modifier.DetachFromTarget(GetCaster());
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_modifier.Dispose();
        m_modifier.SetTarget(GetCaster());
    }

    bool CheckTrap(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;
        if (card != null && card.GetProperty().m_type == CardType.CT_Trap)
        {
            return true;
        }

        return false;
    }

}
