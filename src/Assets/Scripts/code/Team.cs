/*
 * A battle-owned group of casters that passes status invalidation and descendant searches on to
 * each caster and takes its handler and parent from its battle. Initialize must run before
 * GetHandler, since m_battle is null until then. Initialize also appends the team to
 * battle.m_teams, so calling it twice lists the team twice.
 */
using System.Collections.Generic;

public class Team : BattleObject
{
    public enum TeamID
    {
        TID_Ally = 0,
        TID_Target = 1,
        /// <summary>
        /// This alias has value 0, the same as TID_Ally.
        /// </summary>
        TID_Host = TID_Ally,     // the main player's team
    }

    // Dialog_Base compares m_teamID with Team.ID.ID_0
    public static class ID
    {
        public const TeamID ID_0 = TeamID.TID_Ally;
    }

    public Team()
    {
        m_casters = new List<Caster>();
    }

    public void Initialize(Battle battle, int teamNumber, TeamID teamID)
    {
        m_battle = battle;
        m_teamNumber = teamNumber;
        m_teamID = teamID;
        battle.m_teams.Add(this);
    }

    public Battle m_battle { get; private set; }
    public List<Caster> m_casters { get; private set; }
    public int m_teamNumber { get; private set; }
    public TeamID m_teamID { get; private set; }

    public override void InvalidateUIStatus()
    {
        foreach (Caster caster in m_casters)
        {
            caster.InvalidateUIStatus();
        }
    }

    public override void InvalidateStatus()
    {
        foreach (Caster caster in m_casters)
        {
            caster.InvalidateStatus();
        }
    }

    public override BattleHandler GetHandler()
    {
        return m_battle.GetHandler();
    }

    public override BattleObject GetParent()
    {
        return m_battle;
    }

    public override void GetDescendantOfType<T>(ref List<T> retList)
    {
        // The team's own descendants come first, then each caster's, in list order.
        base.GetDescendantOfType<T>(ref retList);
        foreach (Caster caster in m_casters)
        {
            caster.GetDescendantOfType<T>(ref retList);
        }
    }
}
