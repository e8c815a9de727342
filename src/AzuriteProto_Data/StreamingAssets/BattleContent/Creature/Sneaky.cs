/// <summary>
/// Creature card with Resilience that ignores sorcery damage and feeds a demon-power attachment on
/// its caster. A pre-life-change handler on this card zeroes negative sorcery damage. A post-cast
/// handler on the caster adds 5 stacks for each sorcery cast, creating and attaching the effect
/// first when it is absent. OnChangeCaster moves only the post-cast handler, because the damage
/// handler watches the card itself. OnCastCalculate adds the blocked damage over the card's life,
/// plus the expected stack value as gain, or its negative as cost.
/// </summary>
public class Sneaky : Creature
{
    public Sneaky() : base()
    {
        _SetAbility(CardAbility.CA_Resilience);
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        float assumeAverage = param.GetAssumeAverageNumber(NumericType.NT_Damage, CardType.CT_Sorcery);
        float lifeCycle = param.GetLifeCycle(this);
        gainValue += assumeAverage * lifeCycle;

        //(PowerOfDemon)
        //兩種計算法
        //1.一定會有衝口牌時計算
        //2.只有有機會有衝法牌時才計算
        //2比較正確, 但偏複雜, 直接用
        //1來算概估也可, 因為總會有衝口牌
        AICasterWatcher watcher = GetCaster().m_aiWatcher;
        // Expected stacks over the card's life: 8 sorceries in 40 cards, an m_castTimesPR of 1.5
        // and a life cycle of 2 give 0.2 * 1.5 * 5 * 2 = 3 stacks.
        float sorceryAmount = watcher.GetTypeAmount(CardType.CT_Sorcery);
        if (sorceryAmount > 0)
        {
            sorceryAmount /= watcher.m_totalCardAmount;
            sorceryAmount *= watcher.m_castTimesPR * 5 * lifeCycle;
            float cost = param.GetPowerOfDemonValue(Utils.FloorToInt(sorceryAmount), watcher.m_total_averageAttack, watcher.m_assumeEndTargetRound * watcher.m_castTimesPR);
            if (cost > 0)
            {
                gainValue += cost;
            }
            else
            {
                // A negative value is a cost, so subtracting it adds its size to otherCost.
                otherCost -= cost;
            }
        }

        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, CheckDamage, this);
        GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this
            , CheckCastSorcery, GetCaster());
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
        GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
        GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this
            , CheckCastSorcery, GetCaster());
    }

    private Response CheckDamage(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
        if (desc != null
            && desc.m_currAmount < 0
            && Macro.IsNumericType(desc.m_type, NumericType.NT_Damage)
            && desc.m_modder is Sorcery)
        {
            desc.m_currAmount = 0;
            desc.AddAffecter(this, Response.R_OK);
        }
        return Response.R_OK;
    }

    private Response CheckCastSorcery(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_CardUsing desc = eventDesc as BattleEventDesc_CardUsing;
        Card card = desc != null ? desc.m_usedCard : null;
        if (card != null 
            && card.GetProperty().m_type == CardType.CT_Sorcery)
        {
            Caster caster = (Caster)invoker;
            PowerOfDemonEffect pod = caster.GetAttachment<PowerOfDemonEffect>();
            if(pod == null)
            {
                pod = new PowerOfDemonEffect(this);
                caster.AttachObject(pod);
            }

            // Each sorcery adds 5 stacks, the same per-cast amount multiplied into the estimate
            // above.
            pod.AddStack(5);
        }
        return Response.R_OK;
    }

}
