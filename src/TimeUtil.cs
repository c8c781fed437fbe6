/*
 * Converts between DateTime values and Unix epoch times, and formats or parses durations with unit
 * words taken from localization terms. formatPostfix and scaleForPostfix are parallel tables from
 * seconds up to days, shared by SecondsFromString and StringFromSeconds, so their indexes must
 * stay aligned. formatPostfix is filled by the static initializer, so its suffixes come from the
 * language loaded when the class is initialized, while the GetPretty methods look theirs up on
 * every call.
 */
using System;
using UnityEngine;
using System.Linq;

public static class TimeUtil
{
	public enum Month
	{
		NotSet,
		January = 1,
		February,
		March,
		April,
		May,
		June,
		July,
		August,
		September,
		October,
		November,
		December,
	}

	public const int SecondsPerMinute 	= 60;
	public const int MinutesPerHour 	= 60;
	public const int HoursPerDay 		= 24;
	public const int SecondsPerHour		= SecondsPerMinute * MinutesPerHour;
	public const int SecondsPerDay		= SecondsPerHour * HoursPerDay;
	public const float HoursPerSecond	= 1.0f / 3600.0f; // = 0.00027777778
	public const double SecondsPerLunarMonth = 2.551443E+06;
	public const double DaysPerLunarMonth = SecondsPerLunarMonth / SecondsPerDay;

	public static double DateTimeUtcToUnixSeconds(System.DateTime dateTime)
	{
		// DateTime subtraction ignores Kind, so a local time passed here is read as if it were
		// UTC.
		return (dateTime - new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
	}

	public static double DateTimeLocalToUnixSeconds(System.DateTime dateTime)
	{
		// ConvertTimeToUtc leaves a UTC value as it is and treats both Local and Unspecified
		// values as local time.
		return (System.TimeZoneInfo.ConvertTimeToUtc(dateTime) - new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
	}

	public static System.DateTime UnixMillisecondsToDateTimeLocal ( double unixTimeStamp )
	{
		System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
		// The input is in milliseconds, not seconds: 1000 gives one second past the epoch, then
		// shown in local time.
		dt = dt.AddMilliseconds(unixTimeStamp).ToLocalTime();
		return dt;
	}

	public static System.DateTime UnixMillisecondsToDateTimeUtc ( double unixTimeStamp )
	{
		System.DateTime dt = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
		dt = dt.AddMilliseconds(unixTimeStamp);
		return dt;
	}

	public static string SecondsToNiceClockString(float seconds, bool use24hrFormat = true, bool withAmPm = false)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		string amPm = "am"; // 12 AM/PM Single Digit
		// t.Hours wraps at 24, so 90000 seconds shows as "1:00:00". In 12-hour mode, hour 0 shows
		// as 12 am and hour 12 as 12 pm.
		int hours = t.Hours;
		
		if( ! use24hrFormat && hours >= 12 )
		{
			hours -= 12;
			amPm = "pm";
		}
		
		if( ! use24hrFormat && hours == 0 )
		{
			hours = 12;
		}
		
		string niceTime;
		
		if( withAmPm )
		{
			niceTime = string.Format("{0}:{1:D2}:{2:D2} {3}", hours, t.Minutes, t.Seconds, amPm);
		}
		else
		{
			niceTime = string.Format("{0}:{1:D2}:{2:D2}", hours, t.Minutes, t.Seconds);
		}
		return niceTime;
	}

	public static int ConvertSecsToMins(float totalSecs)
	{
		double mins = Math.Floor(totalSecs/SecondsPerMinute);
		return (int)mins;
	}

	/// <summary>
	/// Index order s, m, h, d matches the multipliers in scaleForPostfix.
	/// </summary>
	static string[] formatPostfix = new string[]{StringUtil.GetLocalizedString("MNU_Time_s"),StringUtil.GetLocalizedString("MNU_Time_m"),StringUtil.GetLocalizedString("MNU_Time_h"),StringUtil.GetLocalizedString("MNU_Time_d")};
	static int[] scaleForPostfix = new int[]{1, SecondsPerMinute, SecondsPerHour, SecondsPerDay};

	public static string GetPrettyDaysHoursFull(int seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		// Days are whole days from TotalDays and hours the 0-23 remainder; hours are always shown,
		// so 90000 gives 1 day and 1 hour and 86400 gives 1 day and 0 hours.
		int days = (int)t.TotalDays;
		int hours = t.Hours;

		string str = days > 0 ? days + StringUtil.GetLocalizedString("MNU_Time_d") : string.Empty;
		
		str += hours + StringUtil.GetLocalizedString("MNU_Time_h");
		return str;
	}

	public static string GetPrettyHM(int seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		// TotalHours does not wrap at a day, so 90000 seconds gives 25 hours and 0 minutes.
		int hours = (int)t.TotalHours;
		int minutes = t.Minutes;
		
		string str = hours > 0 ? hours + StringUtil.GetLocalizedString("MNU_Time_h") : string.Empty;

		str += minutes + StringUtil.GetLocalizedString("MNU_Time_m");
		return str;
	}

	public static string GetPrettyS(int seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		int secs = t.Seconds;

		string str = secs + StringUtil.GetLocalizedString("MNU_Time_s");
		return str;
	}

	public static string GetPrettySNoS(int seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		int secs = t.Seconds;
		
		string str = secs.ToString();
		return str;
	}

	public static string GetPrettyHoursMinsSecs(float totalSecs, bool withSecPrecision = true, bool min1Minute = false)
	{
		string timeStr = string.Empty;
		
		TimeSpan t = TimeSpan.FromSeconds(totalSecs);
		// t.Hours wraps at 24 and days are dropped, so 90061 seconds gives 1 hr, 1 min and 1 sec;
		// without an hour part the text starts with a space.
		int hours = t.Hours;
		int minutes = t.Minutes;
		int secs = t.Seconds;
		
		if( hours > 0 )
		{
			string hourStr = StringUtil.GetLocalizedString("MNU_Time_hrs");
			
			if (hours == 1)
			{
				hourStr = StringUtil.GetLocalizedString("MNU_Time_hr");
			}
			
			timeStr += string.Format("{0} {1}", hours, hourStr);
		}
		
		if( minutes > 0 )
		{
			string minuteStr = StringUtil.GetLocalizedString("MNU_Time_mins");
			
			if (minutes == 1)
			{
				minuteStr = StringUtil.GetLocalizedString("MNU_Time_min");
			}
			
			timeStr += string.Format(" {0} {1}", minutes, minuteStr);
		}
		
		if( withSecPrecision && secs > 0 )
		{
			string secondStr = StringUtil.GetLocalizedString("MNU_Time_secs");
			
			if (secs == 1)
			{
				secondStr = StringUtil.GetLocalizedString("MNU_Time_sec");
			}
			
			timeStr += string.Format(" {0} {1}", secs, secondStr);
		}
		
		if( ! withSecPrecision )
		{
			// With min1Minute, a total of 60 seconds or less, such as 45, reads as one minute
			// instead of an empty string.
			if( min1Minute && totalSecs <= SecondsPerMinute )
			{
				string secondStr = StringUtil.GetLocalizedString("MNU_Time_min");
				
				timeStr = string.Format("1 {0}", secondStr);
			}
		}
		
		// Zero seconds gives "0 sec" only with second precision; otherwise an under-a-minute total
		// without min1Minute returns an empty string.
		if( timeStr == string.Empty )
		{
			if( withSecPrecision )
			{
				string secondStr = StringUtil.GetLocalizedString("MNU_Time_sec");
				
				timeStr = string.Format("0 {0}", secondStr);
			}
		}
		
		return timeStr;
	}
		
	
	// Turns a timespan like "1d" into the equivalent seconds
	// format is a postfix of the necessary time units, followed by an amount
	// IE "5h" , "15d"
	public static float SecondsFromString( string s )
	{
		float f;
		
		// Suffixes are tried from seconds to days and the first one found is removed; if the rest
		// does not parse, the loop goes on with the stripped text. With the hour suffix, an input
		// of 5 gives 5 * 3600 = 18000.
		for( int i = 0; i < formatPostfix.Length; i++ )
		{
			if( s.Contains(formatPostfix[i]) )
			{
				s = s.Replace(formatPostfix[i], string.Empty);
				if( float.TryParse( s, out f ) )
				{
					f *= scaleForPostfix[i];
					return f;
				}
			}
		}
		
		if (float.TryParse (s, out f))
		{
			return f;
		}

		// A failed TryParse leaves f at 0, so unparsable text gives 0.
		return f;
	}

	public static string StringFromSeconds( float seconds )
	{
		string k = seconds + StringUtil.GetLocalizedString("MNU_Time_s");
		
		// Checks the largest unit first and can give a fraction: 5400 gives 1.5 hours; values
		// below 1, including 0 and negatives, use the seconds form.
		for( int i = formatPostfix.Length - 1; i >= 0; i-- )
		{
			if( seconds >= scaleForPostfix[i] )
			{				
				return ((seconds/scaleForPostfix[i])) + formatPostfix[i];
			}
		}
		return k;
	}
	
	
	/// <summary>
	/// timeBreaks holds ascending boundaries of a repeating cycle, with one result slot per segment
	/// between neighbouring breaks; time is walked backwards from currentTime, wrapping from the
	/// first segment to the last, and each slot counts how much of the subtracted time fell in it.
	/// </summary>
	public static int[] CircularCountdown( int currentTime, int timeToSubstract, int[] timeBreaks, bool collapseStartEnd = false)
	{
		int[] result = new int[timeBreaks.Length - 1];

		// find current break pointer
		int currentBreakIdx = 0;
		for( var i = 0; i < timeBreaks.Length - 1; i++ )
		{
			if( currentTime < timeBreaks[i+1] )
			{
				currentBreakIdx = i;
				break;
			}	
		}
		
		// With breaks {0, 10, 20, 30}, currentTime 15 and 12 to subtract: segment 1 takes 5 (15
		// down to 10), segment 0 takes the other 7, and the result is {7, 5, 0}; zero or negative
		// time to subtract leaves all zeros.
		while( timeToSubstract > 0 )
		{
			var dur = timeBreaks[currentBreakIdx];
			
			var lastPartOfResource = currentTime - dur;
			var mintemp = Math.Min( lastPartOfResource, timeToSubstract );
		
			timeToSubstract -= lastPartOfResource;
			currentTime = timeBreaks[currentBreakIdx];
						
			result[currentBreakIdx] += mintemp;
				
			currentBreakIdx--;
			
			if( currentBreakIdx < 0 )
			{
				currentBreakIdx = timeBreaks.Length - 2;
				currentTime = timeBreaks[timeBreaks.Length - 1];
			}
		}

		if (collapseStartEnd) {
			int[] collapsedResult = new int[timeBreaks.Length - 2];

			for (int i = 0; i < collapsedResult.Length; i++) {
				collapsedResult[i] = result[i];
			}

			// The last segment is folded into the first, so the two ends of the cycle count as one
			// segment.
			collapsedResult[0] += result[result.Length-1];

			return collapsedResult;
		}

		return result;
	}
	
	public static float TimeTillLocalMidnight()
	{
		var toMidnight = DateTime.Now - DateTime.Today;
		// DateTime.Now - DateTime.Today is the time since local midnight, taken from a fixed
		// 86400-second day.
		float d = SecondsPerDay - (float)toMidnight.TotalSeconds;
		return d;
	}

	public static int RoundUpSecondsToMinute(int seconds)
	{
		// 61 gives 120 and 120 stays; a negative input has a remainder of 0 or below and is
		// returned unchanged.
		int remainingSecs = seconds%SecondsPerMinute;
		if (remainingSecs > 0)
		{
			return seconds + (SecondsPerMinute - remainingSecs);
		}

		return seconds;
	}
	
	public static long TotalSeconds( this DateTime dateTime)
	{
		// The epoch here has Kind Unspecified and subtraction ignores Kind, so seconds count in
		// whatever zone dateTime holds; the cast drops any fractional second.
		TimeSpan t = dateTime - new DateTime (1970, 1, 1);
		var secondsSinceEpoch = (long)t.TotalSeconds;
		return secondsSinceEpoch;
	}
}
