/*
 * Converts between DateTime values and Unix-epoch timestamps measured from the epoch in local
 * time, and checks whether a timestamp falls near the current time. ConvertDateTimeToInt yields
 * milliseconds, and GetTimeStamp cuts its decimal string to a leading prefix. The IsTime overloads
 * compare either a seconds value or an 8-digit prefix against now. Verifier uses the 10-digit
 * prefix as a seconds value.
 */
using System;


public class TimeHelp
{
        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <param name="time">时间</param>
        /// <param name="length">时间戳长度，默认13</param>
        /// <returns>时间戳</returns>
        public static string GetTimeStamp(DateTime time, int length =13)
        {
            // Keeps leading digits rather than rounding: the 13-digit count 1234567890123 gives
            // 1234567890 at length 10, which is whole seconds. Substring throws when length
            // exceeds the number of digits.
            string res = ConvertDateTimeToInt(time).ToString();
            return res.Substring(0, length);
        }

        /// <summary>
        /// 获取毫秒数时间戳
        /// </summary>
        /// <returns>时间戳</returns>
        public static long ConvertDateTimeToInt(DateTime time)
        {
            // ToLocalTime treats this unspecified-kind epoch as UTC, so baseTime is the epoch in
            // local wall-clock time. Subtracting it from a local DateTime gives the time elapsed
            // since the epoch.
            DateTime baseTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));//获取1970年1月1日的本地时间
            // A tick is 100 ns, so dividing by 10000 gives whole milliseconds.
            long milliseconds = (time.Ticks - baseTime.Ticks)/10000;
            return milliseconds;
        }

        /// <summary>
        /// 将时间戳转换为DateTime对象
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime ConvertStringToDateTime(string timeStamp)
        {
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 当地时区 
            // Appending four zeros multiplies the milliseconds by 10000 to get ticks: "1500"
            // becomes 15000000 ticks, which is 1.5 seconds.
            long ticks = long.Parse(timeStamp + "0000"); // 13位毫秒的时间戳再加4个0，补齐16位，时间戳的最低单元为1ticks(1ticks=100ns) 
            TimeSpan toNow = new TimeSpan(ticks);
            return dateTimeStart.Add(toNow); // 得到转换后的时间 
        }

    /// <summary>
    /// 将Unix秒数时间戳转换为本地DateTime
    /// </summary>
    /// <param name="curSeconds"></param>
    /// <returns></returns>
    public static DateTime  GetDateTimeFrom1970Ticks(long curSeconds)
    {
        //以1970 1-1 为起点
        return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))
            .AddSeconds(curSeconds);
    }

    /// <summary>
    /// 判断是否是某一个时间段
    /// </summary>
    public static bool IsTime(long time, double interval)
    {
        // time is in seconds. The result is true only when it lies strictly within interval
        // minutes before or after now, so an interval of 5 accepts plus or minus 5 minutes.
        DateTime start = GetDateTimeFrom1970Ticks(time);
        DateTime end = DateTime.Now.AddMinutes(interval);
        DateTime startDate = DateTime.Now.AddMinutes(interval * -1);
        if (start > startDate && start < end)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 根据time判断
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static bool IsTime(String time)
    {
        // Keeping 8 of the 13 millisecond digits leaves units of 100000 ms, so the value matches
        // only within the same 100-second window.
        String nowTime = GetTimeStamp(DateTime.Now, 8);
        if (nowTime.Equals(time))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
