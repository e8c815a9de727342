/*
 * Creature card that speeds up its caster's rituals and makes rituals in hand look more valuable
 * to the AI. Its attack adds 10 progress to each ritual on the ground. While the card is active, a
 * gain-value modifier on the caster's hand adds basic cast spend divided by goal, times 10, for
 * each ritual card it checks. OnActivated creates that modifier, OnDeactivated detaches and clears
 * it, and OnChangeCaster moves it to the new caster's hand.
 */
using System.Collections.Generic;

public class DarkBikja : Creature
{
    private Modifier_Add m_modGainValue;

    public DarkBikja() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();
        AI_Parameter param = AI_Parameter.GetInstance();
        float lifeCycle = param.GetLifeCycle(this);
        float totalGainValue = 0;
        float progressValue = 10 * lifeCycle;
        foreach (Card card in caster.m_ground.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Ritual)
            {
                // This is the value of one point of progress times the progress gained over the
                // card's life: spend 40 with goal 20 and a life cycle of 3 gives 2 * 30 = 60.
                totalGainValue += param.GetBasicCastSpend(card.GetProperty())/card.GetProperty().m_goal
                    *progressValue;
            }
        }

        gainValue += totalGainValue;


        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, 0);
        m_modGainValue.m_checkDelegate = CheckRitual;
        m_modGainValue.SetTarget(GetCaster().m_hand);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        m_modGainValue.DetachFromTarget(GetCaster().m_hand);
        m_modGainValue.m_checkDelegate = null;
        m_modGainValue = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_modGainValue.Dispose();
        m_modGainValue.SetTarget(GetCaster().m_hand);
    }

    bool CheckRitual(BattleObject bo, ModifierType type)
    {
        Card card = (Card)bo;
        if (card.GetProperty().m_type == CardType.CT_Ritual)
        {
            // AddNumber is rewritten for each card checked, so the bonus follows whichever ritual
            // is being evaluated.
            m_modGainValue.AddNumber = AI_Parameter.GetInstance().GetBasicCastSpend(card.GetProperty())
                / card.GetProperty().m_goal * 10;
            return true;
        }

        return false;
    }


    protected override void AttackImpl(List<BattleObject> targets)
    {
        base.AttackImpl(targets);
        Caster caster = GetCaster();
        List<Card> ground = new List<Card>();
        // The ground is copied first so the loop does not walk the live collection while rituals
        // progress.
        ground.AddRange(caster.m_ground.m_cards);
        foreach(var card in ground)
        {
            if (card is Ritual && card.GetProperty().m_type == CardType.CT_Ritual)
            {
                ((Ritual)card).ModProgress(10, this);
            }
        }
    }

}
