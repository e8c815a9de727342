/*
 * Sorcery that, for each living caster the traversal yields, moves summoned ground cards to the
 * pile, then returns every non-sorcery pile card to the library and shuffles the libraries before
 * the base attack. The AI tallies the summoned cards each side loses and whether the return lifts
 * a caster's library from below the danger threshold to above it.
 */
using System.Collections.Generic;
public class SjorgudsBless : Sorcery
{
    public SjorgudsBless()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        BattleHandler battleHandler = GetHandler();
        Caster self = GetCaster();
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        AICasterWatcher watcher = self.m_aiWatcher;
        float castingCost = aiParam.GetBasicCastSpend(GetProperty());
        float temp = 0f;
        float deadCount = 0f;
        float enemyHarm = 0f;
        float selfHarm = 0f;
        float totalDeath = 0f;
        float libraryAmount = 0f;
        foreach (Team team in battleHandler.m_battle.m_teams)
        {
            foreach (Caster caster in team.m_casters)
            {
                foreach (Card card in caster.m_ground.m_cards)
                {
                    if (card.IsSummoned())
                        temp += aiParam.GetBasicCastSpend(card.GetProperty());
                }
                foreach (Card pile in caster.m_pile.m_cards)
                {
                    if (pile.GetProperty().m_type != CardType.CT_Sorcery)
                        deadCount++;
                }
                libraryAmount = (float)caster.m_library.m_cards.Count;
                // Own-team casters add their lost summoned cards to enemyHarm and one to
                // totalDeath per rescued library; enemy casters mirror this. E.g. with a threshold
                // of 10, a library of 6 and 5 non-sorcery pile cards counts, since 6 < 10 and 11 >
                // 10.
                if (caster.m_team == self.m_team)
                {
                    if (libraryAmount < aiParam.DANGEROUS_LIBRARY_AMOUNT && libraryAmount + deadCount > aiParam.DANGEROUS_LIBRARY_AMOUNT)
                        totalDeath++;
                    enemyHarm += temp;
                }
                else
                {
                    if (libraryAmount < aiParam.DANGEROUS_LIBRARY_AMOUNT && libraryAmount + deadCount > aiParam.DANGEROUS_LIBRARY_AMOUNT)
                        totalDeath--;
                    selfHarm += temp;
                }
                deadCount = 0;
                temp = 0;
            }
        }
        // The card's own cast spend counts as gain if more own-team libraries are rescued than
        // enemy ones, as cost if fewer, and not at all on a tie.
        float selfGain = totalDeath > 0 ? castingCost : 0f;
        float enemyGain = totalDeath < 0 ? castingCost : 0f;
        gainValue += selfGain + selfHarm;
        otherCost += enemyGain + enemyHarm;
        return 0;
    }

    protected override void CastImpl()
    {
        List<Card> allCards = new List<Card>();
        List<Card> groundCards = new List<Card>();
        List<Place> library = new List<Place>();
        List<Caster> casters = new List<Caster>();
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
        {
            if (!caster.m_dead)
            {
                groundCards.AddRange(caster.m_ground.m_cards);
                library.Add(caster.m_library);
                casters.Add(caster);
            }
        }
        foreach (Card card in groundCards)
        {
            if (card.IsSummoned())
                card.PlacePile();
        }
        // Piles are read after the ground step, so they include the summoned cards just moved
        // there.
        foreach (Caster caster in casters)
        {
            allCards.AddRange(caster.m_pile.m_cards);
        }
        foreach (Card card in allCards)
        {
            if (card.GetProperty().m_type != CardType.CT_Sorcery)
                card.PlaceLibrary();
        }
        foreach (Place p in library)
        {
            p.Shuffle();
        }
        base.CastImpl();
    }
}
