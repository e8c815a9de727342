/*
 * DarkHealEffect drains 50 life from a caster at the start of each of its turns and gives that
 * life to whoever the battle controller reports as that caster's target. DarkHeal heals the most
 * injured living caster on the casting caster's own team, by 240 when cast and by 100 when cycled.
 * Its AI values mirror those heal amounts.
 */
using UnityEngine;
using System;

public class DarkHealEffect : Effect
{
    public DarkHealEffect(BattleObject source):base(source){}

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        // The handler is registered against the attached target, and EffectOffImpl unregisters
        // with that same target.
        EventHandler eventHandler = StealBlood;

        GetHandler().RegisterEvent(
            BattleEventType.BE_OnBeginTurn,
            this,
            eventHandler,
            attachedTarget
            );
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, attachedTarget);
    }

    private Response StealBlood(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Invokers that are not casters are ignored, and so is the event when the handler is no
        // longer available.
        Caster caster = invoker as Caster;
        BattleHandler h = GetHandler();
        if(caster != null && h != null)
        {
            caster.LoseLifeBy(this, 50);
			// The life goes to whichever caster the controller returns as the drained caster's
			// target.
			h.m_battleController.GetTarget(caster).GainLifeBy(this, 50);
        }

        return Response.R_OK;
    }
}

public class DarkHeal : Sorcery {
    public DarkHeal():base(){}

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        // 240 life is converted into a mana-equivalent gain. The cycle estimate below uses 100,
        // the amount CycleImpl heals.
        gainValue += ai.ManaLifeTransfer(ai.GetLifeInfluence(240), watcher.m_manaLifeTransferRate);

        return 0;
    }

    public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        gainValue += ai.ManaLifeTransfer(ai.GetLifeInfluence(100), watcher.m_manaLifeTransferRate);

        return 0;
    }

    protected override void CastImpl()
    {
        Caster target = SelectLowLifeCaster();
        target.GainLifeBy(this, 240);

        base.CastImpl();
    }

    protected override void CycleImpl()
    {
        Caster target = SelectLowLifeCaster();
        target.GainLifeBy(this, 100);

        base.CycleImpl();
    }

    /// <summary>
    /// Picks the living teammate with the largest missing life (initial life minus current life).
    /// If no teammate is alive, the casting caster is returned.
    /// </summary>
    Caster SelectLowLifeCaster()
    {
        BattleHandler b = GetHandler();
        Caster nearDeathCaster = GetCaster();
        Caster nowCaster = nearDeathCaster;
        float maxLoss = 0;
        // Starting at float.MinValue lets the first living teammate qualify even when it has lost
        // no life.
        float currLoss = float.MinValue;

        foreach (Team team in b.m_battle.m_teams) {
            if (team == nowCaster.m_team) {
                foreach (Caster caster in team.m_casters) {
                    if (!caster.m_dead) {
                        maxLoss = caster.m_initLife - caster.m_life;

                        // Ties go to the casting caster itself. For example, when every teammate
                        // is at full life, the first one is taken with loss 0, and the caster then
                        // replaces it on the tie.
                        if (maxLoss > currLoss || (maxLoss == currLoss && caster == nowCaster)) {
                            currLoss = maxLoss;
                            nearDeathCaster = caster;
                        }
                    }
                }
            }
        }

        return nearDeathCaster;
    }
}
