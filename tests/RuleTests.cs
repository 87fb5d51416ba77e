using System;
using Xunit;

namespace FensaTra
{
    public class RuleTests
    {
        /// <summary>
        /// A known plugin type registers under its own code, an unknown one under none.
        /// </summary>
        [Fact]
        public void PluginTypeMapsToItsCheckTypeOrNone()
        {
            Assert.Equal(1019, PluginTypeMapping.MappingPluginToTypeId(1019, 7));
            Assert.Equal(0, PluginTypeMapping.MappingPluginToTypeId(20, 7));
        }

        /// <summary>
        /// Log file dates read from the 08:00 epoch; weeks run Monday to Sunday, months whole; Unix
        /// time counts from UTC midnight 1970 whatever the input's kind.
        /// </summary>
        [Fact]
        public void DateTimeBLLDatesWeeksAndMonths()
        {
            Assert.Equal("1970-01-01", DateTimeBLL.Format2Date(0));
            Assert.Equal("1970-01-02", DateTimeBLL.Format2Date(16 * 3600));

            DateTime date = new DateTime(2024, 2, 10);
            Tuple<int, int> week = DateTimeBLL.WeekStartEndSecondByDate(date);
            Assert.Equal(DateTimeBLL.DateDaybreakSecond(new DateTime(2024, 2, 5)), week.Item1);
            Assert.Equal(7 * 86400, week.Item2 - week.Item1 + 1);

            Tuple<int, int> month = DateTimeBLL.MonthStartEndSecondByDate(date);
            Assert.Equal(DateTimeBLL.DateDaybreakSecond(new DateTime(2024, 2, 1)), month.Item1);
            Assert.Equal(29 * 86400, month.Item2 - month.Item1 + 1);

            DateTime utc = new DateTime(2024, 2, 10, 0, 0, 0, DateTimeKind.Utc);
            Assert.Equal(1707523200, DateTimeBLL.DateTimeToUnixTimestamp(utc.ToLocalTime()));
            Assert.Equal(1707523200, DateTimeBLL.DateTimeToUnixTimestamp(utc));
        }
    }
}
