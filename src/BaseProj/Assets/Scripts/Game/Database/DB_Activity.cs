/*
 * Loads a list of activity records from JSON and answers which of them are running at a given
 * time. ActivityField holds one record and judges it by a destination bit, an optional absolute
 * window, optional weekdays, an optional RegularTime cycle and a type mask. Its ConvertTimeString
 * fills the {Time_String} placeholder in the description. DB_Activity owns the shared list and
 * fills it from a file (optionally decrypted) or a Resources asset. GetActiveActivities filters
 * that list and caches the result for three minutes per mask. Lookups return the stored instances,
 * so every caller sees changes made to them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 活动数据表
/// </summary>

#region data structure
public class ActivityField {
    /// <summary>
    /// Each value is a single bit, so several types can be combined into one mask for IsAvailable
    /// and GetActiveActivities, e.g. Flash|Event = 5.
    /// </summary>
    public enum ActivityType : int {
        Flash = 1,
        Roll  = 2,
        Event = 4,
    }

    public short m_id;
    public string m_title;
    public string m_description;
    public string m_activityName;
    public ActivityCoinSet.CoinType m_coinType;

    public bool m_timeEvent;    //时段活动为true，不启用将使用比例活动、年月日活动、周期活动的判定
    /// <summary>
    /// An empty list lets every weekday qualify; otherwise the query time's DayOfWeek must be in
    /// the list.
    /// </summary>
    public List<DayOfWeek> m_regularEvent = new List<DayOfWeek>();
    public DateTime m_beginTime;
    public DateTime m_endTime;
    public RegularTime m_regularTime;
    public ActivityType m_type;
    /// <summary>
    /// Bit mask checked by IsAvailable; the default 65535 sets the low sixteen bits, including the
    /// bit with value 4 that IsAvailable requires.
    /// </summary>
    public int m_gameDests = 65535;

    /// <summary>
    /// Deep-copies the record. Strings go through string.Copy, which throws ArgumentNullException
    /// on a null title, description or activity name. The weekday list is rebuilt and RegularTime
    /// is cloned, so edits to the copy never reach the source's list or cycle.
    /// </summary>
    public void CloneDataFrom(ActivityField field) {
        m_id = field.m_id;
        m_title = string.Copy(field.m_title);
        m_description = string.Copy(field.m_description);
        m_activityName = string.Copy(field.m_activityName);
        m_coinType = field.m_coinType;
        m_timeEvent = field.m_timeEvent;
        m_beginTime = field.m_beginTime;
        m_endTime = field.m_endTime;
        m_regularEvent = new List<DayOfWeek>(field.m_regularEvent);
        m_regularTime = field.m_regularTime == null ? null : field.m_regularTime.Clone();
        m_type = field.m_type;
        m_gameDests = field.m_gameDests;
    }

    #region member functions
    /// <summary>
    /// Every gate must pass, in order: the destination bit, the window (checked only when
    /// m_timeEvent is set), the weekday, the cycle, then the type. Example: m_type Roll (2) with
    /// typeMask 5 gives 2 &amp; 5 = 0, so the result is false even inside every window. The default
    /// typeMask accepts any type.
    /// </summary>
    public bool IsAvailable(DateTime time, int typeMask = int.MaxValue) {

        if ((m_gameDests & 4) == 0)
            return false;

        if (!m_timeEvent || TimeUtility.IsContain(time, m_beginTime, m_endTime))
            if (m_regularEvent.Count == 0 || m_regularEvent.Contains(time.DayOfWeek))
                if (m_regularTime == null || m_regularTime.IsAvailable(time))
                    if(((int)m_type & typeMask) != 0)
                        return true;

        return false;
    }

    /// <summary>
    /// True when either time gate, the absolute window or the RegularTime cycle, is present; a
    /// weekday list alone does not count.
    /// </summary>
    public bool IsTimeRelatedActivity() {
        return m_timeEvent || m_regularTime != null;
    }

    /// <summary>
    /// Builds a begin–end string shifted by Settings.TIMEZONE_OFFSET and substitutes it for
    /// {Time_String}, writing the result back into m_description. With neither a window nor a
    /// cycle, the placeholder is replaced by an empty string.
    /// </summary>
    public void ConvertTimeString(DateTime time) {
        DateTime begin, end;
        string result = string.Empty;
        if (m_timeEvent) {
            begin = m_beginTime + Settings.TIMEZONE_OFFSET;
            end = m_endTime + Settings.TIMEZONE_OFFSET;
            result = begin.ToString("MM/dd/yyyy hh:mm") + " - " + end.ToString("MM/dd/yyyy hh:mm") + " (UTC+8)";
        } else if (m_regularTime != null) {
            // Whole days since the cycle started; m_periodDay must be nonzero for the modulo and
            // division below.
            TimeSpan span = time - m_regularTime.m_beginTime;

            // Inside the active part of the current period, shows that period; otherwise shows the
            // next one. Example: period 7, last 2, span 15 days: 15 % 7 = 1 < 2, so begin = start
            // + 14 days. At 18 days, 4 ≥ 2, so begin = start + 21 days; either range lasts 2 days.
            if (span.Days % m_regularTime.m_periodDay < m_regularTime.m_lastDay) {
                begin = m_regularTime.m_beginTime + new TimeSpan(span.Days / m_regularTime.m_periodDay * m_regularTime.m_periodDay, 0, 0, 0) + Settings.TIMEZONE_OFFSET;
                end = begin + new TimeSpan(m_regularTime.m_lastDay, 0, 0, 0);
                result = begin.ToString("MM/dd/yyyy hh:mm") + " - " + end.ToString("MM/dd/yyyy hh:mm") + " (UTC+8)";
            } else {
                begin = m_regularTime.m_beginTime + new TimeSpan((span.Days / m_regularTime.m_periodDay + 1) * m_regularTime.m_periodDay, 0, 0, 0) + Settings.TIMEZONE_OFFSET;
                end = begin + new TimeSpan(m_regularTime.m_lastDay, 0, 0, 0);
                result = begin.ToString("MM/dd/yyyy hh:mm") + " - " + end.ToString("MM/dd/yyyy hh:mm") + " (UTC+8)";
            }
        }

        m_description = m_description.Replace("{Time_String}", result);
    }
    #endregion
}
#endregion

#region api
/// <summary>
/// Owns the activity list; both InitializeDB overloads clear it and then replace it with the
/// deserialized list.
/// </summary>
public static class DB_Activity {

    private static List<ActivityField> s_activityList = new List<ActivityField>();
    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public static List<ActivityField> ActivityList {
        get { return s_activityList; }
    }

    /// <summary>
    /// Returns the JSON text read (decrypted when decode is true), or an empty string when the file
    /// is absent. A missing file leaves the current list untouched, because clearing happens only
    /// after the file is found.
    /// </summary>
    public static string InitializeDB(string path, bool decode = false) {
        if (File.Exists(path)) {
            FileStream s = new FileStream(path, FileMode.Open);
            if (s != null) {
                UninitializeDB();
                StreamReader sr = new StreamReader(s);
                string cs = sr.ReadToEnd();
                if (decode)
                    cs = DataPackage.DeCryptData(cs);
                s_activityList = JsonConvert.DeserializeObject<List<ActivityField>>(cs);
                sr.Close();
                s.Close();

                return cs;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Loads from Resources; when the asset is missing, an empty string is handed to the
    /// deserializer.
    /// </summary>
    public static void InitializeDB() {
        UninitializeDB();
        
        TextAsset asset = Resources.Load("Data/ActivityData") as TextAsset;
        string cs = asset ? asset.text : string.Empty;
        s_activityList = JsonConvert.DeserializeObject<List<ActivityField>>(cs);
    }

    public static void UninitializeDB() {
        s_activityList.Clear();
    }

    #region access
    private static DateTime s_cacheTime;
    private static ActivityField.ActivityType s_activityTypeCache;
    private static List<ActivityField> s_activeActivitiesCache = null;
    /// <summary>
    /// Rebuilds when there is no cache, when the mask differs, or when time falls more than three
    /// minutes either side of the cache's build time; otherwise it returns the same list instance.
    /// Example: a list built at 10:00 is reused by a 10:02 call with the same mask, and a 10:04
    /// call rebuilds it. A rebuild also runs ConvertTimeString on each matching field.
    /// </summary>
    public static List<ActivityField> GetActiveActivities(DateTime time, ActivityField.ActivityType typeMask) {

        TimeSpan validTimeSpan = new TimeSpan(0, 3, 0);		// 3 minutes
		if (s_activeActivitiesCache == null || s_activityTypeCache != typeMask || !TimeUtility.IsContain(time, s_cacheTime - validTimeSpan, s_cacheTime + validTimeSpan)) {
			List<ActivityField> result = new List<ActivityField> ();

			foreach (ActivityField field in s_activityList)
				if (field.IsAvailable(time, (int)typeMask)) {
					field.ConvertTimeString (time);
					result.Add (field);
				}
			s_activeActivitiesCache = result;
			s_cacheTime = time;
			s_activityTypeCache = typeMask;

			return result;
		} 
        else
        {
            return s_activeActivitiesCache;
		}
    }

    /// <summary>
    /// Linear search returning the first record with that id, or null.
    /// </summary>
    public static ActivityField GetActivityByID(short id) {
        foreach (ActivityField field in s_activityList)
            if (field.m_id == id)
                return field;
        return null;
    }
    #endregion
}
#endregion
