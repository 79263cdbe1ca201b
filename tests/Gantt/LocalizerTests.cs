using DevExpress.Garsator.Gantt.Localization;
using Xunit;

namespace Tests.Gantt {
    public class LocalizerTests {
        [Fact]
        public void ActiveLocalizerFallsBackToTheBuiltInStrings() {
            Assert.Equal("Name", GanttControlLocalizer.GetString(GanttControlStringId.NameColumnHeader));
            Assert.Equal("Qtr 2, 2024", string.Format(GanttControlLocalizer.Active.GetLocalizedString(GanttControlStringId.TimescaleQuarterNumberLongPattern), 2, 2024));
        }
    }
}
