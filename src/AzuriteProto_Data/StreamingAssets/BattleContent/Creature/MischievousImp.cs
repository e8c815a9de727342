/*
 * Creature card that absorbs card damage aimed at its caster. While the card is active, a
 * pre-life-change handler on the caster sets any negative damage from a card to zero and records
 * this card as an affecter. It then calls TransferPermanent for this card with one of two IDs
 * chosen by the battle RNG. OnChangeCaster re-registers the handler on the new caster.
 * OnCastCalculate values the card as one average hit converted into mana terms.
 */
using System.Collections.Generic;

public class MischievousImp : Creature
{
    public MischievousImp() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        float forecastDmg = param.GetLifeInfluence(param.GetAssumeAverageNumber(NumericType.NT_Damage, null), true);
        forecastDmg = param.ManaLifeTransfer(forecastDmg, GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += forecastDmg;

        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, CheckMasterHurt, GetCaster());
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, CheckMasterHurt, GetCaster());
    }

    Response CheckMasterHurt(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
        if (desc != null 
            && desc.m_modder is Card 
            && Macro.IsNumericType(desc.m_type, NumericType.NT_Damage)
            && desc.m_currAmount < 0)
        {
            desc.m_currAmount = 0;
            desc.AddAffecter(this, Response.R_OK);

            BattleHandler bh = GetHandler();
            // Next(2) yields 0 or 1, so each of the two IDs is picked with equal odds.
            int randomSelect = bh.m_battleController.GetRNG().Next(2) == 0 
                ? 104 : 129;
            bh.TransferPermanent(randomSelect, new List<Card>() { this }, this);

        }
        return Response.R_OK;
    }
}
