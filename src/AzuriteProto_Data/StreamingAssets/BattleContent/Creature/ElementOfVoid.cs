/*
 * Creature card that stays on its caster's ground and, when it attacks, takes back the front
 * ground card of each caster returned by TraverseCaster. That front card goes straight to the
 * nether when its race ID is 1 or 14; otherwise it is placed at the head of its owner's library. A
 * pre-place-change handler on this card redirects any move into the pile back to its caster's
 * ground while the caster is alive. OnCastCalculate values the attack by the cast spend of the
 * first few ground cards of every caster.
 */
using System.Collections.Generic;

public class ElementOfVoid : Creature
{
    public ElementOfVoid() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();
        AI_Parameter param = AI_Parameter.GetInstance();
        // The life cycle caps how many front cards per caster are counted; with a value of 2, only
        // the first two ground cards of each caster add their cast spend.
        int count = param.GetLifeCycle(this);
        float eGain = 0, eGain2 = 0;
        float sum = 0;
        List<Caster> casters = new List<Caster>();
        GetHandler().m_battle.GetDescendantOfType<Caster>(ref casters);
        int tmp_count;
        foreach (Caster cast in casters)
        {
            tmp_count = count;
            sum = 0;
            foreach (Card card in cast.m_ground.m_cards)
            {
                if (tmp_count > 0)
                {
                    tmp_count--;
                    sum += param.GetBasicCastSpend(card.GetProperty());
                    if (tmp_count == 0)
                        break;
                }
                else
                    break;
            }
            // Sums for casters on the caster's team count as cost, and all other sums count as
            // gain.
            if (cast.m_team == caster.m_team)
                eGain2 += sum;
            else
                eGain += sum;
        }
        gainValue += eGain;
        otherCost += eGain2;
        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        GetHandler().RegisterEvent(BattleEventType.BE_PreChangePlace, this, CheckSelfIntoPile, this);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        GetHandler().UnregisterEvent(BattleEventType.BE_PreChangePlace, this);
    }

    protected override void AttackImpl(List<BattleObject> targets)
    {
        base.AttackImpl(targets);
        Card target;
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
            if (caster.m_ground.m_cards.Count > 0)
            {
                target = caster.m_ground.m_cards.First.Value;
                if (target.GetProperty().m_raceID == 1 || target.GetProperty().m_raceID == 14)
                    target.ToNetherDirectly(this);
                else
                    target.PlaceTo(target.GetOwnerLibrary(), PlaceMethod.PM_Head);
            }
    }

    Response CheckSelfIntoPile(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
        Caster caster = GetCaster();
        // The redirect happens only while the caster is alive; once it is dead, the card can reach
        // the pile normally.
        if (desc != null && desc.m_finalPlace.m_placeID == BattlePlace.BP_Pile && !caster.m_dead)
        {
            desc.m_finalPlace = caster.m_ground;
            return Response.R_MODIFIED;
        }

        return Response.R_OK;
    }

}
