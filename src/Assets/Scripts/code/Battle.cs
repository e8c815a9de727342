/*
 * Sits at the root of the battle object tree. It owns the handler and the list of teams, and it
 * sends status invalidation and descendant searches down to each team in list order. For searches,
 * it runs its own base-class step before visiting the teams.
 */
using System.Collections.Generic;

using UnityEngine;

public class Battle : BattleObject
{
    /// <summary>
    /// The handler and the resurrect flag are set only here, because their setters are private.
    /// </summary>
    public Battle(BattleHandler handler, bool resurrectalbe)
    {
        m_handler = handler;
        m_resurrectable = resurrectalbe;
        m_teams = new List<Team>();
    }

    public BattleHandler m_handler { get; private set; }
    public List<Team> m_teams { get; private set; }
    public bool m_resurrectable { get; private set; }

    public override void InvalidateUIStatus()
    {
        foreach (Team team in m_teams)
        {
            team.InvalidateUIStatus();
        }
    }

    public override void InvalidateStatus()
    {
        foreach (Team team in m_teams)
        {
            team.InvalidateStatus();
        }
    }

    public override BattleHandler GetHandler()
    {
        return m_handler;
    }

    /// <summary>
    /// Returning null makes the battle the top of the object tree, since it has no parent of its
    /// own.
    /// </summary>
    public override BattleObject GetParent()
    {
        return null;
    }

    public override void GetDescendantOfType<T>(ref List<T> retList)
    {
        base.GetDescendantOfType<T>(ref retList);
        foreach (Team team in m_teams)
        {
            team.GetDescendantOfType<T>(ref retList);
        }
    }
}
