/*
 * Time windows for availability checks. TimeInterval is a single span between two times.
 * RegularTime is a window that repeats every m_periodDay days from m_beginTime and stays open for
 * m_lastDay days.
 */
using System;

using Utils = EldaLia.Utils;

public class TimeInterval
{
    /// <summary>
    /// Both ends default to the moment of construction.
    /// </summary>
    public DateTime m_beginTime = DateTime.UtcNow;
    public DateTime m_endTime = DateTime.UtcNow;

    public bool IsAvailable(DateTime time)
    {
        return TimeUtility.IsContain(time, m_beginTime, m_endTime);
    }
    public bool IsAvailable()
    {
        return IsAvailable(DateTime.UtcNow);
    }
}

public class RegularTime
{
    public DateTime m_beginTime = TimeUtility.StandardDateTime;
    public int m_periodDay = 7;
    public int m_lastDay = 1;

    public bool IsAvailable(DateTime time)
    {
        // With a 7-day period and a 1-day window, 14.2 days after m_beginTime gives 14 % 7 = 0,
        // which is open; 15.5 days gives 1, which is closed.
        return Utils.FloorToInt((float)(time - m_beginTime).TotalDays) % m_periodDay < m_lastDay;
    }
    public bool IsAvailable()
    {
        return IsAvailable(DateTime.UtcNow);
    }

    public DateTime FindNextBeginTime(DateTime time)
    {
        float elapsed = (float)(time - m_beginTime).TotalDays;
        // Returns the start of the period after the one containing time: 10 days elapsed with a
        // 7-day period gives floor(10/7) + 1 = 2, so m_beginTime plus 14 days.
        int periodCount = Utils.FloorToInt(elapsed / m_periodDay) + 1;
        return m_beginTime + new TimeSpan(periodCount * m_periodDay, 0, 0, 0);
    }

    public DateTime FindNextEndTime(DateTime time)
    {
        float elapsed = (float)(time - m_beginTime).TotalDays;
        // Returns the end of the window in the period containing time: for 10 days elapsed with a
        // 7-day period and m_lastDay 1, that is m_beginTime plus 8 days, which can already lie
        // before time.
        int periodCount = Utils.FloorToInt(elapsed / m_periodDay);
        return m_beginTime + new TimeSpan(periodCount * m_periodDay + m_lastDay, 0, 0, 0);
    }

    public RegularTime Clone()
    {
        // All three fields are value types, so the clone shares nothing with the original.
        var t = new RegularTime() { m_beginTime = m_beginTime, m_periodDay = m_periodDay, m_lastDay = m_lastDay };
        return t;
    }
}
