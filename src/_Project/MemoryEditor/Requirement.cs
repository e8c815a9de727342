/*
 * Gates access by time and progress. The checks cover an optional fixed UTC window, a set of
 * weekdays and an optional RegularTime, plus lists of stages and chapters the player must have
 * completed. GetEnabled tests all of them against the current UTC time, and GetEndTime reports the
 * earliest moment one of the time constraints closes. Empty lists and null members impose nothing.
 */
using System;
using System.Collections.Generic;

public class Requirement
{
    public bool m_timeEvent = false;
    public RegularTime m_regularTime = null;
    /// <summary>
    /// Both bounds default to construction time, so turning on m_timeEvent with untouched bounds
    /// gives a window that has already closed.
    /// </summary>
    public DateTime m_beginTime = DateTime.UtcNow;
    public DateTime m_endTime = DateTime.UtcNow;
    public List<DayOfWeek> m_regularEvent = new List<DayOfWeek>();
    public List<int> m_requireStage = new List<int>();
    public List<int> m_requireChapter = new List<int>();

    public Requirement()
    {
    }

    public bool GetEnabled(PlayerData playerData)
    {
        var now = DateTime.UtcNow;
        if (m_timeEvent)
        {
            // The window includes both of its ends.
            if (m_beginTime > now || now > m_endTime)
                return false;
        }
        if (m_regularEvent.Count > 0)
        {
            var today = now.DayOfWeek;
            bool found = false;
            foreach (var d in m_regularEvent)
            {
                if (today == d)
                    found = true;
            }
            if (!found)
                return false;
        }
        if (m_regularTime != null && !m_regularTime.IsAvailable(now))
            return false;
        foreach (var stageID in m_requireStage)
        {
            if (!playerData.GetStageCompleted(stageID))
                return false;
        }
        foreach (var chapterID in m_requireChapter)
        {
            if (DB_Level.s_chapterDataMap.ContainsKey(chapterID))
            {
                // A required chapter missing from s_chapterDataMap fails the requirement rather
                // than being skipped.
                if (!DB_Level.s_chapterDataMap[chapterID].GetComplete(playerData))
                    return false;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    public bool IsTimeRelated()
    {
        return m_timeEvent || m_regularEvent.Count > 0 || m_regularTime != null;
    }

    public DateTime GetEndTime(DateTime now)
    {
        // Starts from a fixed default date and keeps the earliest end found among the active
        // constraints.
        var result = new DateTime(3000, 12, 31);
        if (m_timeEvent)
            result = m_endTime;
        if (m_regularEvent.Count > 0)
        {
            var today = now.DayOfWeek;
            var begin = today;
            var end = today;
            int offset;
            // Finds the first listed day from today, then the first unlisted day after it. With
            // Monday and Tuesday listed and today Monday, end is Wednesday. If all seven days are
            // listed, end stays at today.
            for (offset = 0; offset < 7; ++offset)
            {
                var aday = (DayOfWeek)(((int)today + offset) % 7);
                if (m_regularEvent.Contains(aday))
                {
                    begin = aday;
                    end = aday;
                    offset++;
                    break;
                }
            }

            for (; offset < 7; ++offset)
            {
                var aday = (DayOfWeek)(((int)today + offset) % 7);
                if (!m_regularEvent.Contains(aday))
                {
                    end = aday;
                    break;
                }
            }

            var next = TimeUtility.FindNextDayOfWeek(now, end);
            if (next < result)
                result = next;
        }

        if (m_regularTime != null)
        {
            var next = m_regularTime.FindNextEndTime(now);
            if (next < result)
                result = next;
        }
        return result;
    }

    public Requirement Clone()
    {
        // The lists are copied into new instances and RegularTime is cloned, so edits to the copy
        // do not reach this requirement.
        return new Requirement()
        {
            m_timeEvent = m_timeEvent,
            m_beginTime = m_beginTime,
            m_endTime = m_endTime,
            m_regularEvent = new List<DayOfWeek>(m_regularEvent),
            m_regularTime = m_regularTime == null ? null : m_regularTime.Clone(),
            m_requireStage = new List<int>(m_requireStage),
            m_requireChapter = new List<int>(m_requireChapter)
        };
    }
}
