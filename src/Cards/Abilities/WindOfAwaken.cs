/*
 * Immortal sorcery that heals each creature on its caster's ground by 100; because it is Immortal,
 * Sorcery returns it to the library at random after a successful cast.
 */
using System.Collections.Generic;
public class WindOfAwaken : Sorcery
{
    public WindOfAwaken()
        : base()
    {
        _SetAbility(CardAbility.CA_Immortal);
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        Caster caster = GetCaster();
        float healGain = 0;
        float finalGain = 0;
        foreach (Card card in caster.m_ground.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Creature)
            {
                healGain = card.CalcMaxLife() - card.GetCurrentLife();
                // Healing beyond 100 is lost, so missing life is capped; e.g. attack 120 with 60
                // missing life adds 120 * 60 / 50 = 144 before the life and mana conversions.
                healGain = healGain > 100 ? 100f : healGain;
                finalGain += (card.CalcAttack() * (healGain / 50f));
            }
        }
        finalGain = aiParam.GetLifeInfluence(finalGain);

        finalGain = aiParam.ManaLifeTransfer(finalGain, caster.m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += finalGain;
        return 0;
    }

    protected override void CastImpl()
	{
        List<BattleObject> targets = new List<BattleObject>();
        Caster caster = GetCaster();
        foreach (Card card in caster.m_ground.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Creature)
            {
                targets.Add(card);
            }
        }
        // Non-creature ground cards are left out of the heal, as in the estimate.
        ModTargetsLife(targets, 100, NumericType.NT_Gain);
        base.CastImpl();
	}
}
