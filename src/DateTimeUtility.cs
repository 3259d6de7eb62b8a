using System;

// Global namespace: CommonDataProvider calls these without importing Utilities.

public static class DateTimeUtility
{
    /// <summary>
    /// Whole seconds since 1970-01-01 UTC, now.
    /// </summary>
    public static long GetUnixTimestamp()
    {
        return DateTime.UtcNow.ToUnixTimestamp();
    }
}

public static class DateTimeExtensions
{
    /// <summary>
    /// Whole seconds since 1970-01-01 UTC; a local time is converted to UTC first.
    /// </summary>
    public static long ToUnixTimestamp(this DateTime dateTime)
    {
        return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeSeconds();
    }
}
