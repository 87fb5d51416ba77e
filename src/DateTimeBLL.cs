/*
 * Converts between DateTime values, second and millisecond timestamps and formatted date and time
 * strings. Most second-stamp helpers go through ConvertDateTimeInt, which counts seconds from the
 * Unix epoch moved into the local zone. Day, week and month ranges are built from the midnight
 * stamps of DateDaybreakSecond. GetDateTimeByTimeStamp works the other way from a fixed 1970-01-01
 * 08:00 start, while GetTimeStamp, GetTimeStamp2 and CurrentMillisStamp count from the UTC clock.
 */
using System;

namespace FensaTra
{
    /// <summary>
    /// 时间日期操作类
    /// </summary>
    public class DateTimeBLL
    {

        /// <summary>
        /// TryParse writes DateTime.MinValue into t on failure, so an unparsable string returns
        /// MinValue rather than the current time.
        /// </summary>
        public static DateTime GetDateTimeByString(string s)
        {
            DateTime t = DateTime.UtcNow;
            DateTime.TryParse(s, out t);

            return t;
        }

        /// <summary>
        /// 根据时间戳获取时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeByTimeStamp(long timeStamp)
        {
            try
            {
                // Counts timeStamp seconds from 1970-01-01 08:00 with an unspecified kind, e.g.
                // 86400 gives 1970-01-02 08:00. A stamp beyond DateTime's range makes AddSeconds
                // throw, and the current UTC time is returned instead.
                DateTime dateTimeStart = new DateTime(1970, 1, 1, 8, 0, 0);
                return dateTimeStart.AddSeconds(timeStamp);
            }
            catch (Exception)
            {
                return DateTime.UtcNow;
            }
        }

        public static string Format2Date(DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Used by Agent for log file names; the stamp goes back through GetDateTimeByTimeStamp and
        /// is formatted as yyyy-MM-dd.
        /// </summary>
        public static string Format2Date(int secondStamp)
        {
            var date = GetDateTimeByTimeStamp(secondStamp);
            return date.ToString("yyyy-MM-dd");
        }

        public static string GetTimeHHMMSSByDateTime(DateTime dt)
        {
            return dt.ToLongTimeString();
        }

        public static string GetTimeHHMMSSByTimeStamp(long timeStamp)
        {
            return GetDateTimeByTimeStamp(timeStamp).ToLongTimeString();
        }

        public static string GetTimeHHMMSS()
        {
            return DateTime.Now.ToLongTimeString();
        }

        public static string GetTimeHHMMSS(long timeStamp)
        {
            return GetDateTimeByTimeStamp(timeStamp).ToLongTimeString();
        }

        public static string GetDateTimeYYMMDDHHMMSS()
        {
            // Passes the UTC-based second count of GetTimeStamp through GetDateTimeByTimeStamp, so
            // the shown time is the UTC time moved forward eight hours.
            return GetDateTimeYYMMDDHHMMSS(GetTimeStamp());
        }

        public static string GetDateTimeYYMMDDHHMMSS(long timestamp)
        {
            DateTime dt = GetDateTimeByTimeStamp(timestamp);

            return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="dateTime">时间</param>
        /// <returns>long</returns>
        public static long DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // A local time is taken to UTC first; UTC and unspecified times count as given.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
            // Example: a UTC time of 1970-01-02 00:00 gives 86400; Convert.ToInt64 rounds
            // fractional seconds.
            return Convert.ToInt64(((dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime) - start).TotalSeconds);
        }

        public static int CurrentTimeInt()
        {
            return ConvertDateTimeInt(DateTime.Now);
        }

        /// <summary>
        /// 当前时间戳
        /// </summary>
        /// <returns></returns>
        public static int CurrentSecondStamp()
        {
            return ConvertDateTimeInt(System.DateTime.Now);
        }

        public static long CurrentMillisStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds);
        }

        /// <summary>
        /// 固定时间戳（根据小时分钟秒转换）
        /// </summary>
        /// <param name="hh"></param>
        /// <param name="MM"></param>
        /// <param name="ss"></param>
        /// <returns></returns>
        public static int SecondStamp(int hh, int MM, int ss)
        {
            // Adds hh:MM:ss to today's midnight stamp, e.g. 8, 30, 0 gives midnight + 30600. The
            // values are not range-checked, so 25 hours reaches into tomorrow.
            var totalSeconds = (hh * 60 * 60) + (MM * 60) + ss;
            var daybreak = TodayDaybreakSecond();
            return daybreak + totalSeconds;
        }

        /// <summary>
        /// 将c# DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="time">时间</param>
        /// <returns>int</returns>
        public static int ConvertDateTimeInt(System.DateTime time)
        {
            // The epoch has an unspecified kind, so ToLocalTime reads it as UTC and moves it into
            // the local zone; subtracting it from a local time then gives Unix seconds. The result
            // is truncated toward zero by the int cast.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (int)(time - startTime).TotalSeconds;
        }

        /// <summary>
        /// 获取时分秒[HH:MM:SS]
        /// </summary>
        /// <param name="dateTime"></param>
        public static string GetTimeHHMMSSByDateTime2(DateTime dateTime)
        {
            return string.Format("{0:T}", dateTime);
        }

        public static string GetTimeHHMMSSNow()
        {
            return GetTimeHHMMSSByDateTime2(DateTime.Now);
        }

        /// <summary>
        /// 指定日期，对应所属周的天数偏移量（比如周一偏移量是0，周天偏移是6）
        /// </summary>
        /// <param name="date">指定的时间</param>
        /// <returns>偏移量</returns>
        public static int OffsetDaysFromWeekStart(DateTime date)
        {
            int dayOffset = 0;
            // Every DayOfWeek value has a case, so the initial 0 is kept only for Monday.
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    dayOffset = 0;
                    break;
                case DayOfWeek.Tuesday:
                    dayOffset = 1;
                    break;
                case DayOfWeek.Wednesday:
                    dayOffset = 2;
                    break;
                case DayOfWeek.Thursday:
                    dayOffset = 3;
                    break;
                case DayOfWeek.Friday:
                    dayOffset = 4;
                    break;
                case DayOfWeek.Saturday:
                    dayOffset = 5;
                    break;
                case DayOfWeek.Sunday:
                    dayOffset = 6;
                    break;
            }
            return dayOffset;
        }

        /// <summary>
        /// 获取指定日期的零点时间戳（当天00:00:00的时间戳)
        /// </summary>
        /// <param name="date">指定的时间</param>
        /// <returns></returns>
        public static int DateDaybreakSecond(DateTime date)
        {
            // Finds midnight by formatting the date and parsing it back with the current culture,
            // then converts it with ConvertDateTimeInt. The time of day of date is dropped.
            return ConvertDateTimeInt(Convert.ToDateTime(date.ToString("yyyy-MM-dd") + " 00:00:00"));
        }

        /// <summary>
        /// 当天的零点时间戳（当天00:00:00的时间戳)
        /// </summary>
        /// <returns></returns>
        public static int TodayDaybreakSecond()
        {
            return DateDaybreakSecond(DateTime.Now);
        }

        /// <summary>
        /// 按一周以周一为起始日计算，根据指定时间，计算出本周的起始时间
        /// </summary>
        /// <param name="date">指定的时间</param>
        /// <returns>起始时间戳（当天00:00:00的时间戳)</returns>
        public static int WeekStartStampByDate(DateTime date)
        {
            var offsetDays = OffsetDaysFromWeekStart(date);

            // Example: a Wednesday has offset 2, so stepping back two days reaches Monday, whose
            // midnight stamp is returned.
            return DateDaybreakSecond(date.AddDays(-1 * offsetDays));
        }

        /// <summary>
        /// 根据指定时间，计算出本月开始时间
        /// </summary>
        /// <param name="date">指定的时间</param>
        /// <returns>起始时间戳（当天00:00:00的时间戳)</returns>
        public static int MonthStartSecondByDate(DateTime date)
        {
            // Steps back Day-1 days to the 1st, e.g. the 15th goes back 14 days.
            return DateDaybreakSecond(date.AddDays(-1 * (date.Day) + 1));
        }

        /// <summary>
        /// 按一周以周一为起始日计算，计算出本周的起始时间
        /// </summary>
        /// <returns>起始时间戳（当天00:00:00的时间戳)</returns>
        public static int WeekStartStamp()
        {

            var offsetDays = OffsetDaysFromWeekStart(DateTime.Now);

            return DateDaybreakSecond(DateTime.Now.AddDays(-1 * offsetDays));

        }

        /// <summary>
        /// 今天的开始时间戳（00:00:00）和当前时间戳
        /// </summary>
        /// <returns>起始时间戳（当天00:00:00）和结束时间戳</returns>
        public static Tuple<int, int> TodayCompiledTimeStamp()
        {

            int start = TodayDaybreakSecond();
            int end = ConvertDateTimeInt(System.DateTime.Now);

            return new Tuple<int, int>(start, end);

        }

        /// <summary>
        /// 昨天的开始时间（00:00:00）和结束时间戳（23：59：59）
        /// </summary>
        /// <returns>起始时间戳（昨天00:00:00的时间戳）和结束时间戳</returns>
        public static Tuple<int, int> YestodayStartEndSecond()
        {

            var yestoday = DateTime.Now.AddDays(-1);

            int start = DateDaybreakSecond(yestoday);
            // Yesterday ends one second before today's midnight, so the range is inclusive.
            int end = DateDaybreakSecond(DateTime.Now) - 1;

            return new Tuple<int, int>(start, end);

        }

        /// <summary>
        /// 按一周以周一为起始日计算，根据指定时间，计算出本周的起始与结束时间
        /// </summary>
        /// <param name="date">指定的时间</param>
        /// <returns>起始时间戳（当天00:00:00的时间戳)</returns>
        public static Tuple<int, int> WeekStartEndSecondByDate(DateTime date)
        {
            var startDate = WeekStartStampByDate(date);

            // The end is next week's Monday midnight minus one second, so the range is inclusive.
            var endDate = WeekStartStampByDate(date.AddDays(7)) - 1;


            return new Tuple<int, int>(startDate, endDate);
        }

        public static Tuple<int, int> MonthStartEndSecondByDate(DateTime date)
        {
            var startDate = MonthStartSecondByDate(date);

            // AddMonths(1) lands in the next month, and the midnight of its first day minus one
            // second ends this month.
            var endDate = MonthStartSecondByDate(date.AddMonths(1)) - 1;


            return new Tuple<int, int>(startDate, endDate);
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimeStamp()
        {
            // Seconds since the Unix epoch from the UTC clock, rounded by Convert.ToInt64;
            // GetTimeStamp2 gives milliseconds the same way.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds);
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimeStamp2()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalMilliseconds);
        }


    }
}
