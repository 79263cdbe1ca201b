/*
 * Reads strings from the built-in localizer through the static GetString and through Active, with
 * no other localizer set, and checks the default English texts and the date patterns used for
 * timescale headers.
 */
using System;
using System.Globalization;
using DevExpress.Garsator.Gantt.Localization;
using Xunit;

namespace Tests.Gantt {
    public class LocalizerTests {
        [Fact]
        public void ActiveLocalizerFallsBackToTheBuiltInStrings() {
            Assert.Equal("Name", GanttControlLocalizer.GetString(GanttControlStringId.NameColumnHeader));
            // The quarter pattern is a composite format: the quarter number goes in first and the
            // year second.
            Assert.Equal("Qtr 2, 2024", string.Format(GanttControlLocalizer.Active.GetLocalizedString(GanttControlStringId.TimescaleQuarterNumberLongPattern), 2, 2024));
        }

        [Fact]
        public void MonthAndWeekHeadersShowAnApostropheBeforeTheYear() {
            var date = new DateTime(2024, 1, 15);
            // The invariant culture keeps the month abbreviation the same whatever culture the
            // machine uses.
            Assert.Equal("Jan '24", date.ToString(GanttControlLocalizer.GetString(GanttControlStringId.TimescaleMonthFormat), CultureInfo.InvariantCulture));
            Assert.Equal("Jan 15 '24", date.ToString(GanttControlLocalizer.GetString(GanttControlStringId.TimescaleWeekFormat), CultureInfo.InvariantCulture));
        }
    }
}
