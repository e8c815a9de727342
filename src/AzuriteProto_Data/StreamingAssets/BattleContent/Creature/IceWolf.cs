/*
 * Creature card with Regenerate that cancels sorcery damage to the other water creatures of its
 * own caster. While the card is active, a pre-life-change handler zeroes that damage and records
 * this card as an affecter. OnCastCalculate values this shield, only before the card is on the
 * ground, as average sorcery damage over each ally's shared life span, converted through the life
 * and mana helpers.
 */
using System.Linq;

public class IceWolf : Creature
{
    public IceWolf() : base()
    {
        _SetAbility(CardAbility.CA_Regenerate);
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        if (!param.CheckSelfInGround(this))
        {
            Caster caster = GetCaster();
            AICasterWatcher watcher = caster.m_aiWatcher;
            float life = param.GetLifeCycle(this);
            float onSorcery = param.GetAssumeAverageNumber(NumericType.NT_Damage, CardType.CT_Sorcery);
            float count = 0;
            float otherGain = 0;
            foreach(Card card in caster.m_ground.m_cards)
            {
                if(card != this && card.GetProperty().m_type == CardType.CT_Creature
                    && (card.CalcElement() & CardElement.CE_Water) != 0 )
                {
                    count += 1;
                    // Protection lasts only while both cards live, so the shorter life cycle
                    // counts: 30 average damage with cycles of 2 and 4 adds 60.
                    otherGain += onSorcery * System.Math.Min(param.GetLifeCycle(card), life);
                }
            }

            otherGain = param.ManaLifeTransfer(param.GetLifeInfluence(otherGain, false), watcher.m_manaLifeTransferRate, true);
            gainValue += otherGain;
        }

        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        EventHandler selfProtect = OnCreatureHurt;
        GetHandler().RegisterEventFirst(BattleEventType.BE_PreLifeChange, this, selfProtect);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
    }

    bool CheckWaterCreature(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;
        if (card != null && card.GetProperty().m_type == CardType.CT_Creature
            && (card.CalcElement() & CardElement.CE_Water)!=0)
        {
            return true;
        }

        return false;
    }

    Response OnCreatureHurt(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
        Card targetCard = invoker as Card;
        Card modifier = desc != null ? desc.m_modder as Card : null; 
        // Every condition must hold: the source is a sorcery card, the target is another card of
        // the same caster, it is a water creature, and the amount is negative damage.
        if (modifier != null
            && targetCard != null 
            && targetCard != this && desc.m_currAmount < 0 
            && targetCard.GetCaster() == GetCaster()
            && targetCard.GetProperty().m_type == CardType.CT_Creature
            && (targetCard.CalcElement() & CardElement.CE_Water)!=0
            && modifier.GetProperty().m_type == CardType.CT_Sorcery 
            && Macro.IsNumericType(desc.m_type, NumericType.NT_Damage))
        {
            desc.m_currAmount = 0;
            desc.AddAffecter(this, Response.R_OK);
        }
        return Response.R_OK;
    }

}
