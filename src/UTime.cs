using System;

/// <summary>
/// Countdown and time texts for labels, counted from the device clock.
/// </summary>
public static class UTime
{
    /// <summary>
    /// "HH:MM:SS" for the seconds left, or "" when none are left.
    /// </summary>
    public static string GetCountdown(int seconds)
    {
        if (seconds <= 0)
        {
            return string.Empty;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    public static string GetCountdown(DateTime time)
    {
        return GetCountdown(SecondsTo(time));
    }

    /// <summary>
    /// "MM:SS".
    /// </summary>
    public static string ConvertSecondsToShortTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// "HH:MM:SS" left until time, "00:00:00" once it has passed.
    /// </summary>
    public static string ConvertInt2ShortTime(DateTime time)
    {
        int seconds = Math.Max(0, SecondsTo(time));
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// "HH:MM" left until time, "00:00" once it has passed.
    /// </summary>
    public static string GetShortHourTime(DateTime time)
    {
        int seconds = Math.Max(0, SecondsTo(time));
        return string.Format("{0:00}:{1:00}", seconds / 3600, seconds / 60 % 60);
    }

    /// <summary>
    /// Today's weekday, e.g. "Monday".
    /// </summary>
    public static string WeekDayName()
    {
        return DateTime.Now.DayOfWeek.ToString();
    }

    private static int SecondsTo(DateTime time)
    {
        return (int)Math.Ceiling((time - DateTime.Now).TotalSeconds);
    }
}
