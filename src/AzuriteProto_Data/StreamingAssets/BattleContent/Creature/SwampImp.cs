/// <summary>
/// Creature card that gains 20 attack and 50 max life while its target caster has at least one trap
/// on the ground. CheckTargetGround counts those traps on activation and on caster change. After
/// that, the after-place-change handler keeps m_countTrap current as traps enter or leave that
/// ground. The max-life modifier on this card applies only while the count is positive, and its
/// status is invalidated whenever the count crosses zero. OnGainValueCalculate reports the same
/// bonus to the AI when the target already holds a trap.
/// </summary>
public class SwampImp : Creature
{
    private Modifier_Add m_modifier;

     /// <summary>
     /// Attack bonus added in GetAttack; it is 20 while traps are present and is reset to 0 on
     /// deactivation or when the last trap leaves.
     /// </summary>
     float m_gainAttack;
     /// <summary>
     /// Number of traps on the target's ground; it gates both the attack and the max-life bonus.
     /// </summary>
     int m_countTrap;
    public SwampImp() : base()
    {

    }

    public override void OnGainValueCalculate(ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
    {
        Caster target = GetTarget();
        foreach (var card in target.m_ground.m_cards)
        {
            if (card is Trap)
            {
                gainAttack += 20;
                gainLife += 50;
                break;
            }
        }
    }

    public override float GetAttack()
    {
        return base.GetAttack() + m_gainAttack;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        EventHandler checkSelfInsertedHandler = CheckTargetTrap;
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, checkSelfInsertedHandler);

        CheckTargetGround();

        m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcMaxLife, this, 50);
        m_modifier.m_checkDelegate = CheckModifierWorks;
        m_modifier.SetTarget(this);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();

        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
        m_gainAttack = 0;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_gainAttack = 0;
        CheckTargetGround();
        m_modifier.InvalidateTargetsStatus();
    }

    void CheckTargetGround()
    {
        m_countTrap = 0;
        Caster target = GetTarget();
        foreach (var card in target.m_ground.m_cards)
        {
            if (card is Trap)
            {
                ++m_countTrap;
            }
        }
        if (m_countTrap > 0)
        {
            m_gainAttack = 20;
        }
    }

    bool CheckModifierWorks(BattleObject bo, ModifierType type)
    {
        return m_countTrap > 0;
    }

    void CheckAbilityEnable(int changeAmount)
    {
        m_countTrap += changeAmount;
        // Only the 0 to 1 and 1 to 0 transitions act: a second trap arriving (count 2) changes
        // nothing, and the bonus ends only when the last trap leaves.
        if (m_countTrap == 1 && changeAmount > 0 || m_countTrap == 0 && changeAmount < 0)
        {
            m_gainAttack = m_countTrap > 0 ? 20 : 0;
            m_modifier.InvalidateTargetsStatus();
        }
    }

    Response CheckTargetTrap(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Card inv_card = invoker as Card;
        Caster target = GetTarget();
        BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
        if (inv_card != null && inv_card != this && inv_card is Trap && desc != null)
        {
            bool origIsMe = desc.m_origPlace == target.m_ground;
            bool finalIsMe = desc.m_finalPlace == target.m_ground;
            // Moves within one place, or between two places that are both elsewhere, leave the
            // count alone.
            if (desc.m_origPlace != desc.m_finalPlace && (origIsMe || finalIsMe))
            {
                if (!origIsMe && finalIsMe)
                {
                    CheckAbilityEnable(1);
                }
                else if (origIsMe && !finalIsMe)
                {
                    CheckAbilityEnable(-1);
                }
            }
        }
        return Response.R_OK;
    }
}
