/*
 * Keeps a player's PvP record: lifetime and season wins and losses, score, honor, the chosen
 * fighter's TID, an equipped jewelry key and a log of recent defenses. Win and Lose update both
 * the lifetime and season counters. CloseSeasonAndSettle turns the season into honor and resets
 * season state. AddDefenseNote keeps the log at no more than 20 entries, oldest first, and
 * CheckRevengeTheDefender marks lost defenses as avenged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class PvPData
{
    public class DefenseData
    {
        public enum DefenseType
        {
            LOSE = 0,
            WIN = 1,
            REVENGE = 2,
        }
        public uint m_playerID;
        public DefenseType m_win;
        public DateTime m_fightTime;
    }

    public int m_win;
    public int m_lose;
    public int m_score;

    public int m_seasonWin;
    public int m_seasonLose;

    [JsonProperty]
    private int m_honor;

    [JsonProperty]
    private uint m_fightCharTID;

    [JsonProperty]
    private int m_equippedJewelry;

    [JsonProperty]
    private LinkedList<DefenseData> m_defenseList = new LinkedList<DefenseData>();

    //////////////////////////////////////////////////////////////////////////////////
    public event IntDelegate m_evt_HonorChanged = delegate { };

    public event DataChangedDelegate m_evt_FighterChanged = delegate { };

    public event IntDelegate m_evt_SeasonClosed = delegate { };
    //////////////////////////////////////////////////////////////////////////////////

    public PvPData()
    {
    }

    [JsonIgnore]
    public int Honor
    {
        get
        {
            return m_honor;
        }
        set
        {
            // Listeners receive the change, not the new value; raising honor from 40 to 55 passes
            // 15.
            int originValue = m_honor;
            m_honor = value;
            m_evt_HonorChanged(value - originValue);
        }
    }

    [JsonIgnore]
    public uint FightCharTID
    {
        get
        {
            return m_fightCharTID;
        }
        set
        {
            m_fightCharTID = value;
            m_evt_FighterChanged();
        }
    }

    [JsonIgnore]
    public int EquippedJewelry
    {
        get
        {
            return m_equippedJewelry;
        }
        set
        {
            m_equippedJewelry = value;
        }
    }

    [JsonIgnore]
    public LinkedList<DefenseData> DefenseList
    {
        get { return m_defenseList; }
    }

    //////////////////////////////////////////////////////////////////////////////////

    public int Win(bool addHonor = false)
    {
        m_win += 1;

        m_seasonWin += 1;

        if (addHonor)
        {
            // Honor is based on the score before this match, and the score itself is not changed
            // here.
            int addedHonor = DB_Curve.GetHonorWhenWin(m_score);
            Honor += addedHonor;
            return addedHonor;
        }
        return 0;
    }

    public void Lose()
    {
        m_lose += 1;

        m_seasonLose += 1;
    }

    public bool CheckAllowRanking()
    {
        // Ranking needs at least 10 season matches, wins and losses together.
        return (m_seasonWin + m_seasonLose) >= 10;
    }

    public int CloseSeasonAndSettle()
    {
        int settledHonor = 0;
        // Without a fighter (TID 0) the season is not settled: nothing changes and 0 is returned.
        if (m_fightCharTID > 0)
        {
            // Honor is computed before the season counters are zeroed, since it uses the season's
            // match count.
            settledHonor = DB_Curve.GetHonorFromScore(m_score, (m_seasonWin + m_seasonLose));
            m_seasonWin = 0;
            m_seasonLose = 0;
            m_score = DB_Curve.GetScoreOfNextSeason(m_score);
            m_defenseList.Clear();
            // Set through the field, so FighterChanged is not raised. SeasonClosed carries the
            // settled honor, which is returned but not added to Honor here.
            m_fightCharTID = 0;
            m_evt_SeasonClosed(settledHonor);
        }
        return settledHonor;
    }

    public void AddDefenseNote(uint enemyID, bool win)
    {
        // Keeps the log at 20 entries by dropping the oldest before adding.
        if (m_defenseList.Count >= 20)
        {
            m_defenseList.RemoveFirst();
        }
        m_defenseList.AddLast(new DefenseData() { m_playerID = enemyID, m_win = (win ? DefenseData.DefenseType.WIN : DefenseData.DefenseType.LOSE), m_fightTime = DateTime.UtcNow });
    }

    public void RefreshDefenseListFromData(List<CharacterPackData> packDataList)
    {
        m_defenseList.Clear();
        foreach (var pack in packDataList)
        {
            // m_parameter is cast straight to DefenseType, and m_lastTimeRegen serves as the fight
            // time. The log is replaced without the 20-entry cap.
            m_defenseList.AddLast(new DefenseData()
            {
                m_playerID = pack.m_playerID,
                m_win = (DefenseData.DefenseType)pack.m_parameter,
                m_fightTime = pack.m_lastTimeRegen,
            });
        }
    }

    public bool CheckRevengeTheDefender(uint defenderID)
    {
        // Searches oldest first and turns only the first matching loss into REVENGE, so each call
        // avenges one defense.
        foreach (var data in m_defenseList)
        {
            if (data.m_playerID == defenderID && data.m_win == DefenseData.DefenseType.LOSE)
            {
                data.m_win = DefenseData.DefenseType.REVENGE;
                return true;
            }
        }
        return false;
    }

    public PvPData Clone()
    {
        PvPData pvpData = new PvPData();

        pvpData.m_win = m_win;
        pvpData.m_lose = m_lose;
        pvpData.m_score = m_score;
        pvpData.m_seasonWin = m_seasonWin;
        pvpData.m_seasonLose = m_seasonLose;
        pvpData.m_honor = m_honor;
        pvpData.m_fightCharTID = m_fightCharTID;
        pvpData.m_equippedJewelry = m_equippedJewelry;

        foreach (var data in m_defenseList)
        {
            // Entries are rebuilt, so changes to the copy's log don't touch this one; event
            // subscribers are not copied.
            pvpData.m_defenseList.AddLast(new DefenseData() { m_playerID = data.m_playerID, m_win = data.m_win, m_fightTime = data.m_fightTime });
        }
        return pvpData;
    }
}
