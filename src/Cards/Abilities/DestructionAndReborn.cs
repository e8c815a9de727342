/*
 * Sorcery that deals 300 damage to every ground card of each living caster the traversal returns.
 * Per caster it counts cards that report not activated afterwards and gives that caster a
 * DestructionAndRebornEffect for 5 turns worth 50 per card. Every pile card of those casters then
 * returns to the library, and each library is shuffled. The AI estimate predicts the same kills
 * from current life.
 */
using System.Collections.Generic;
using System.Linq;

public class DestructionAndReborn : Sorcery
{
    public DestructionAndReborn()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiParameter = AI_Parameter.GetInstance();
        BattleHandler battleHandler = GetHandler();
        Caster self = GetCaster();
        AICasterWatcher watcher = self.m_aiWatcher;
        float creatureCost = 0f;
        float deadCreatureCount = 0f;
        float aliveCreatureCount = 0f;

        float selfSeverity = 0f;
        float enemySeverity = 0f;

        foreach (Team team in battleHandler.m_battle.m_teams)
        {
            foreach (Caster caster in team.m_casters)
            {
                foreach (Card creature in caster.m_ground.m_cards)
                {
                    // A card at 300 life or less counts as killed by the 300 damage, and its cast
                    // spend as lost; the rest count as survivors.
                    if (creature.GetCurrentLife() <= 300)
                    {
                        deadCreatureCount++;
                        creatureCost += aiParameter.GetBasicCastSpend(creature.GetProperty());
                    }
                    else
                        aliveCreatureCount++;
                }

                // For an enemy caster, its kills feed the effect it will receive, 50 per kill per
                // round for up to 5 rounds, as cost; its lost cards and 200 damage per survivor
                // count as gain. Own-team casters swap the two. E.g. two dying cards of spend 30
                // and assumeEndSelfRound 3 add 300 to enemySeverity and 60 to selfSeverity.
                if (team != self.m_team)
                {
                    enemySeverity += deadCreatureCount * 50 * System.Math.Min((float)caster.m_aiWatcher.m_assumeEndSelfRound, 5f);
                    selfSeverity += creatureCost;
                    selfSeverity += aiParameter.ManaLifeTransfer(aiParameter.GetLifeInfluence(aliveCreatureCount * 200f, false), watcher.m_manaLifeTransferRate, true);
                }
                else
                {
                    selfSeverity += deadCreatureCount * 50 * System.Math.Min((float)caster.m_aiWatcher.m_assumeEndSelfRound, 5f);
                    enemySeverity += creatureCost;
                    enemySeverity += aiParameter.ManaLifeTransfer(aiParameter.GetLifeInfluence(aliveCreatureCount * 200f, false), watcher.m_manaLifeTransferRate, true);
                }
                // Counters reset so each caster is weighed only on its own cards.
                deadCreatureCount = 0f;
                creatureCost = 0f;
                aliveCreatureCount = 0f;
            }
        }
        gainValue += selfSeverity;
        otherCost += enemySeverity;
        return 0;
    }

    protected override void CastImpl()
    {
        List<BattleObject> targets = new List<BattleObject>();
        List<Card> creatures = new List<Card>();
        List<Library> library = new List<Library>();
        List<Caster> casters = new List<Caster>();
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
        {
            if (!caster.m_dead)
            {
                foreach (Card card in caster.m_ground.m_cards)
                    targets.Add((BattleObject)card);
                library.Add(caster.m_library);
                casters.Add(caster);
            }
        }
        ModTargetsLife(targets, -300, NumericType.NT_Damage);
        Dictionary<Caster, float> dict = new Dictionary<Caster, float>();
        Caster tempCaster;
        foreach (Card creature in targets)
        {
            if (!creature.GetActivated())
            {
                tempCaster = creature.GetCaster();
                if (dict.ContainsKey(tempCaster))
                    dict[tempCaster]++;
                else
                    dict.Add(tempCaster, 1f);
            }
        }

        DestructionAndRebornEffect dare;
        // E.g. a caster with three cards that report not activated gets an effect with action
        // value 150.
        foreach (KeyValuePair<Caster, float> pair in dict)
        {
            dare = new DestructionAndRebornEffect(this);
            dare.SetActionValue(pair.Value * 50);
            dare.SetTarget(pair.Key);
            dare.SetTurnLimit(5);
        }

        // Piles are read after the damage step, so they include whatever that step moved there;
        // the copy keeps the loop apart from the pile changing as cards leave.
        foreach (Caster caster in casters)
            creatures.AddRange(caster.m_pile.m_cards);

        foreach (Card creature in creatures)
            creature.PlaceLibrary();

        foreach (Library lib in library)
            lib.Shuffle();
        base.CastImpl();
    }
}
