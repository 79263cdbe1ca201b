/*
 * Supplies the built-in English strings for the Gantt control: timescale date formats and number
 * patterns, editing tooltips, link and task captions, and column headers. PopulateStringTable
 * fills the table through AddStrings. The static constructor registers a provider whose default
 * localizer is a GanttControlResXLocalizer, which in turn is built around a new
 * GanttControlLocalizer. Active and GetString read whichever localizer is current for
 * GanttControlStringId.
 */
using DevExpress.Utils.Localization;
using DevExpress.Utils.Localization.Internal;

namespace DevExpress.Garsator.Gantt.Localization {
    public class GanttControlLocalizer : DalratraLocalizer<GanttControlStringId> {
        /// <summary>
        /// Called only from PopulateStringTable. Each AddString pairs one GanttControlStringId with
        /// its default text, and no id appears twice.
        /// </summary>
        void AddStrings() {
            // The timescale entries are .NET DateTime format strings. In them, a backslash-escaped
            // apostrophe is a literal, so "MMM \'yy" prints the month name, an apostrophe and a
            // two-digit year.
            AddString(GanttControlStringId.TimescaleYearFormat, "yyyy");
            // In DateTime custom formats, MMMM is the full month name, MMM the abbreviated name,
            // yy a two-digit year and yyyy a four-digit year; month names follow the culture in
            // use.
            AddString(GanttControlStringId.TimescaleQuarterFormat, "MMMM yy");
            AddString(GanttControlStringId.TimescaleMonthLongFormat, "MMMM yyyy");
            AddString(GanttControlStringId.TimescaleMonthFormat, "MMM \\'yy");
            AddString(GanttControlStringId.TimescaleMonthShortFormat, @"MMM");
            AddString(GanttControlStringId.TimescaleWeekFormat, "MMM d \\'yy");
            AddString(GanttControlStringId.TimescaleWeekLongFormat, "MMMM d, yyyy");
            // dd is the zero-padded day of the month and ddd the abbreviated weekday name, so the
            // 5th prints as 05.
            AddString(GanttControlStringId.TimescaleDayFormat, "dd");
            AddString(GanttControlStringId.TimescaleWeekDayFormat, "ddd");
            AddString(GanttControlStringId.TimescaleDayLongFormat, "ddd MMM d");
            // HH is the zero-padded 24-hour clock, so 3 PM prints as 15 and 9 AM as 09.
            AddString(GanttControlStringId.TimescaleHourShortFormat, "HH");
            AddString(GanttControlStringId.TimescaleHourFormat, @"MMM d, HH");
            AddString(GanttControlStringId.TimescaleHourLongFormat, "ddd MMM d, HH");
            // mm is zero-padded minutes and ss zero-padded seconds, so 7 prints as 07.
            AddString(GanttControlStringId.TimescaleMinuteFormat, "mm");
            AddString(GanttControlStringId.TimescaleSecondFormat, "ss");
            // fff gives three digits of the fraction of a second, so 7 milliseconds prints as 007.
            AddString(GanttControlStringId.TimescaleMillisecondFormat, "fff");

            // These four are composite format patterns for string.Format, not DateTime formats.
            // {0} takes a number, so "Q{0}" with 3 gives "Q3", and the long forms also need a
            // second argument for {1}.
            AddString(GanttControlStringId.TimescaleQuarterNumberPattern, "Q{0}");
            AddString(GanttControlStringId.TimescaleQuarterNumberLongPattern, "Qtr {0}, {1}");
            AddString(GanttControlStringId.TimescaleHalfYearNumberPattern, "H{0}");
            AddString(GanttControlStringId.TimescaleHalfYearNumberLongPattern, "Half {0}, {1}");

            // {0:G} formats a DateTime with the culture's general pattern: short date plus long
            // time.
            AddString(GanttControlStringId.StartDateEditingToolTipPattern, "Start date: {0:G}");
            AddString(GanttControlStringId.FinishDateEditingToolTipPattern, "Finish date: {0:G}");
            AddString(GanttControlStringId.MilestoneDateEditingToolTipPattern, "Date: {0:G}");
            // P0 multiplies by 100 and rounds to no decimals, so 0.456 prints as 46 with the
            // culture's percent sign and spacing.
            AddString(GanttControlStringId.ProgressEditingToolTipPattern, "Progress {0:P0}");
            AddString(GanttControlStringId.NewConnectorCreating, "Creating new link");
            AddString(GanttControlStringId.ConnectorEditing, "Editing link");
            AddString(GanttControlStringId.ConnectorEditingStartNode, "Predecessor:");
            AddString(GanttControlStringId.ConnectorEditingFinishNode, "Successor:");
            AddString(GanttControlStringId.NewTaskCreating, "New task");
            AddString(GanttControlStringId.DragDropTask, "Task Name: ");

            AddString(GanttControlStringId.NameColumnHeader, "Name");
            AddString(GanttControlStringId.StartDateColumnHeader, "Start");
            AddString(GanttControlStringId.FinishDateColumnHeader, "Finish");
            AddString(GanttControlStringId.DurationColumnHeader, "Duration");
            AddString(GanttControlStringId.ProgressColumnHeader, "Progress");
            AddString(GanttControlStringId.ResourceLinksColumnHeader, "Resources");
            AddString(GanttControlStringId.BaselineStartDateColumnHeader, "Baseline Start");
            AddString(GanttControlStringId.BaselineFinishDateColumnHeader, "Baseline Finish");
            AddString(GanttControlStringId.BaselineDurationColumnHeader, "Baseline Duration");

            AddString(GanttControlStringId.ResourceNameColumnHeader, "Resource Name");
            AddString(GanttControlStringId.AllocationPercentageColumnHeader, "Allocation (%)");
        }

        /// <summary>
        /// Hides the base Active so it can be reached through this type. Get and set both go to the
        /// shared static DalratraLocalizer&lt;GanttControlStringId&gt;.Active, so a value set here
        /// is seen by every caller of either property.
        /// </summary>
        public static new DalratraLocalizer<GanttControlStringId> Active {
            get { return DalratraLocalizer<GanttControlStringId>.Active; }
            set { DalratraLocalizer<GanttControlStringId>.Active = value; }
        }
        static GanttControlLocalizer() {
            // Reading Active or GetString through this class runs this static constructor first,
            // so the default provider is in place before the first lookup.
            DalratraLocalizer<GanttControlStringId>.SetActiveLocalizerProvider(new DefaultActiveLocalizerProvider<GanttControlStringId>(CreateDefaultLocalizer()));
        }
        static DalratraLocalizer<GanttControlStringId> CreateDefaultLocalizer() {
            // The ResX localizer constructs a GanttControlLocalizer in its own constructor. When
            // this runs inside the static constructor, that constructor is not entered a second
            // time.
            return new GanttControlResXLocalizer();
        }
        /// <summary>
        /// Returns a new ResX localizer on each call, not a shared one.
        /// </summary>
        public override DalratraLocalizer<GanttControlStringId> CreateResXLocalizer() {
            return CreateDefaultLocalizer();
        }

        /// <summary>
        /// Looks the id up in whatever localizer Active currently returns, not in this instance.
        /// </summary>
        public static string GetString(GanttControlStringId id) {
            return Active.GetLocalizedString(id);
        }

        protected override void PopulateStringTable() {
            AddStrings();
        }
    }
}
