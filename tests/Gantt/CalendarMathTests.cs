/*
 * Checks the calendar helper extensions against fixed dates worked out by hand: Monday-based weeks
 * and day indexes, date arithmetic that clamps at the ends of the DateTime range, conversion
 * between whole-day numbers and dates, week-rounded years under a CalendarWeekRule, and scaling of
 * TimeSpan values. Each fact calls static extension methods directly, and no state is shared
 * between the facts.
 */
using System;
using System.Globalization;
using System.Linq;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Mvvm;
using Xunit;

namespace Tests.Gantt {
    public class CalendarMathTests {
        [Fact]
        public void WeeksStartOnMondayAndIndexesRoundTrip() {
            // 2024-03-10 is a Sunday at 15:00, and its week start is midnight of Monday 4 March.
            // So Sunday closes a week rather than opening one, which matches its index of 6.
            Assert.Equal(new DateTime(2024, 3, 4), new DateTime(2024, 3, 10, 15, 0, 0).WeekStart());
            Assert.Equal(6, DayOfWeek.Sunday.Index());
            // For every index from 0 to 6, the index survives a round trip through DayOfWeek. The
            // one-day flag made from that DayOfWeek also equals the flag made straight from the
            // index.
            for(int i = 0; i < 7; i++) {
                Assert.Equal(i, DateTimeExtensions.IndexToDayOfWeek(i).Index());
                Assert.Equal(DateTimeExtensions.IndexToDayOfWeek(i).ToDays(), i.IndexToDaysOfWeek());
            }
            // Indexes lists the set flags by their Monday-based position in ascending order:
            // Monday is 0, Saturday 5 and Sunday 6.
            Assert.Equal(new[] { 0, 5, 6 }, (DaysOfWeek.Monday | DaysOfWeek.Saturday | DaysOfWeek.Sunday).Indexes());
        }

        [Fact]
        public void SafeArithmeticSaturatesAtTheCalendarEnds() {
            // One day before MaxValue plus two days would overflow, so AddSafe returns
            // DateTime.MaxValue instead of throwing.
            Assert.Equal(DateTime.MaxValue, DateTime.MaxValue.AddDays(-1).AddSafe(TimeSpan.FromDays(2)));
            // Stepping five days back from the second day of the calendar clamps to midnight of
            // its first day.
            Assert.Equal(DateTime.MinValue.Date, DateTime.MinValue.AddDays(1).AddDaysSafe(-5));
            var date = DateTime.MaxValue.AddYears(-1);
            // Adding two years would pass year 9999, so the call reports failure and leaves the
            // ref date as it was.
            Assert.False(DateTimeExtensions.TryAddYears(ref date, 2));
            Assert.Equal(DateTime.MaxValue.AddYears(-1), date);
            // Going one month back stays in range and succeeds.
            Assert.True(DateTimeExtensions.TryAddMonths(ref date, -1));
            // One month after 9999-12-05 does not exist, so the result clamps to
            // DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, new DateTime(9999, 12, 5).AddMonthsSafe(1));
        }

        [Fact]
        public void DayNumbersConvertBackToDates() {
            var date = new DateTime(2023, 2, 28);
            int days = date.DaysFloor();
            days.DaysToYearMonthDay(out int year, out int month, out int day);
            Assert.Equal((2023, 2, 28), (year, month, day));
            // The total month count from the day number splits back into the same year and month.
            days.DaysToTotalMonthDay(out int totalMonth, out int _);
            totalMonth.TotalMonthToYearMonth(out year, out month);
            Assert.Equal((2023, 2), (year, month));
            Assert.Equal(date, days.DaysToDate());
            // One second past midnight is enough for the ceiling to move to the next day number,
            // while the floor of the same instant would stay on 28 February.
            Assert.Equal(days + 1, new DateTime(2023, 2, 28, 0, 0, 1).DaysCeiling());
        }

        [Fact]
        public void WeekRoundedYearFollowsTheCalendarWeekRule() {
            // 2021-01-01 is a Friday: with first-four-day weeks and Monday starts, week 1 begins on 4 January.
            DateTimeExtensions.DateToWeekRoundedYearStartAndDayOfYear(new DateTime(2021, 1, 4), DayOfWeek.Monday, CalendarWeekRule.FirstFourDayWeek, out int start, out int dayOfYear);
            // The start comes back as a day number and dayOfYear counts from 1, so the first day
            // of week 1 gives 1.
            Assert.Equal(new DateTime(2021, 1, 4).DaysFloor(), start);
            Assert.Equal(1, dayOfYear);
            // 1 January 2021 still belongs to the last week of 2020, which began on 30 December 2019.
            DateTimeExtensions.DateToWeekRoundedYearStartAndDayOfYear(new DateTime(2021, 1, 1), DayOfWeek.Monday, CalendarWeekRule.FirstFourDayWeek, out start, out dayOfYear);
            Assert.Equal(new DateTime(2019, 12, 30).DaysFloor(), start);
            // dayOfYear is the distance from the start plus one: 30 Dec 2019 to 1 Jan 2021 is 368
            // days, so 1 January 2021 is day 369.
            Assert.Equal(new DateTime(2021, 1, 1).DaysFloor() - start + 1, dayOfYear);
        }

        [Fact]
        public void MultiplyExactKeepsTicksForLargeFactors() {
            var span = TimeSpan.FromTicks(3);
            // A large odd tick count multiplied by 1 must come back to the exact tick.
            Assert.Equal(TimeSpan.FromTicks(3000000000000001L * 3), TimeSpan.FromTicks(3000000000000001L * 3).MultiplyExact(1));
            // Three ticks times 1.5 is 4.5 ticks, and the result keeps 4 whole ticks.
            Assert.Equal(TimeSpan.FromTicks(4), span.MultiplyExact(1.5));
            Assert.Equal(TimeSpan.FromHours(36), TimeSpan.FromDays(1).MultiplyExact(1.5));
            // A zero span is lifted to the smallest positive span, one tick.
            Assert.Equal(TimeSpan.FromTicks(1), TimeSpan.Zero.GreaterThanZero());
            // Signed negates the span for Backward and keeps it as it is for Forward.
            Assert.Equal(TimeSpan.FromHours(-2), TimeSpan.FromHours(2).Signed(TimeDirection.Backward));
        }
    }
}
