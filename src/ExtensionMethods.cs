/*
 * Extension helpers that convert between DateTime and whole Unix-epoch seconds, and round integers
 * to the nearest ten.
 */
using System;

public static class ExtensionMethods
{
    public static Int32 ToTimeStamp(this DateTime dateTime)
    {
        Int32 unixTimestamp;
        DateTime currentTime = dateTime.ToUniversalTime();
        DateTime unixEpoch = new DateTime(1970, 1, 1);
        // The cast drops fractional seconds.
        unixTimestamp = (Int32)(currentTime.Subtract(unixEpoch)).TotalSeconds;

        return unixTimestamp;
    }
    public static DateTime ToDateTime(this Int32 timeStamp)
    {
        DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Add the number of seconds in UNIX timestamp to be converted.
        dtDateTime = dtDateTime.AddSeconds(timeStamp).ToLocalTime();

        return dtDateTime;
    }
    public static int Nearest10(this int value)
    {
        // 14 becomes 10, while 15 and 17 become 20.
        if (value % 10 != 0)
        {
            if (value % 10 >= 5)
            {
                value += (10 - (value % 10));
            }
            else
            {
                value -= value % 10;
            }
        }
        return value;
    }
}
