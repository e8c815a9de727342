/*
 * Date helpers measured from a fixed base date. They count days since that date, test whether a
 * time falls in an open period, find the midnight of a day or of the next day or next given
 * weekday, and turn a time into a sample index of fixed length counted from the base date.
 */
using UnityEngine;
using System;

public class TimeUtility
{
	public TimeUtility(){}
		
	protected static DateTime				s_initDateTime = new DateTime(2015,3,1);
	protected static DateTime				s_finalDateTime = new DateTime(2300,12,31);

	///
	/// 기준일로부터 현재까지 지난 날 수
	///
	public static int DayIndex
	{
		get {
			// TimeSpan.Days drops any partial day, so the count only rises at each full day past
			// the base date in UTC terms.
			return (DateTime.UtcNow - s_initDateTime).Days;
		}
	}

	public static DateTime StandardDateTime
	{
		get
		{
			return s_initDateTime;
		}
	}
	
	public static DateTime FinalDateTime
	{
		get
		{
			return s_finalDateTime;
		}
	}
	
	public static bool IsContain(DateTime time, DateTime periodBegin, DateTime periodEnd)
	{
		// Both ends are exclusive: a time equal to periodBegin or periodEnd is not contained.
		return (time > periodBegin) && (time < periodEnd);
	}

	///
	/// curr에서 DayOfWeek에 해당하는 다음날의 00:00:00 을 계산한다
	///
	public static DateTime FindNextDayOfWeek(DateTime curr, DayOfWeek day)
	{
		DayOfWeek currDayOfWeek = curr.DayOfWeek;

		DateTime result = new DateTime(curr.Year, curr.Month, curr.Day, 0, 0, 0, 0);

		int gap = (int)day - (int)currDayOfWeek;
		// The same weekday gives a week later, not today. With curr on a Friday (5) and day Monday
		// (1), the gap is −4, which becomes 3.
		if (gap <= 0)
		{
			gap += 7;
		}

		result += new TimeSpan(gap, 0, 0, 0);

		return result;
	}

	///
	/// curr에서 다음날의 00:00:00 을 계산한다
	///
	public static DateTime FindNextDay(DateTime curr)
	{
		DateTime result = new DateTime(curr.Year, curr.Month, curr.Day, 0, 0, 0, 0);
		
		result += new TimeSpan(1, 0, 0, 0);
		
		return result;
	}

	///
	/// curr의 초기 (0시 0분 0초) 시각을 구한다
	///
	public static DateTime FindInitOfDay(DateTime curr)
	{
		return new DateTime(curr.Year, curr.Month, curr.Day, 0, 0, 0, 0);
	}

	///
	/// 샘플러의 index를 돌려 준다
	///
	public static int SampleToInt(DateTime time, TimeSpan length)
	{
		// Floors minutes since the base date over the length: 90 minutes with a 60-minute length
		// gives 1, and −30 minutes gives −1.
		return (int)Math.Floor(((time - s_initDateTime).TotalMinutes / length.TotalMinutes ));
	}
}
