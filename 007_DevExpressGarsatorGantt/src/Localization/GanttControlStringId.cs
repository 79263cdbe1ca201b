/*
 * Declares the identifiers of the Gantt control's localizable strings. They cover timescale
 * formats and number patterns, tooltip patterns for editing dates and progress, and status texts
 * for creating and editing connectors, creating tasks and drag-drop. They also cover default
 * column headers. The last five members are obsolete and hidden from designers and IntelliSense
 * through Browsable and EditorBrowsable. Four of them name a replacement pattern id in their
 * message.
 */
using System.ComponentModel;

namespace DevExpress.Garsator.Gantt.Localization {
    // String table
    public enum GanttControlStringId {
        TimescaleYearFormat,
        TimescaleQuarterFormat,
        TimescaleMonthLongFormat,
        TimescaleMonthFormat,
        TimescaleMonthShortFormat,
        TimescaleWeekFormat,
        TimescaleWeekLongFormat,
        TimescaleDayFormat,
        TimescaleWeekDayFormat,
        TimescaleDayLongFormat,
        TimescaleHourShortFormat,
        TimescaleHourFormat,
        TimescaleHourLongFormat,
        TimescaleMinuteFormat,
        TimescaleSecondFormat,
        TimescaleMillisecondFormat,
        TimescaleQuarterNumberPattern,
        TimescaleQuarterNumberLongPattern,
        TimescaleHalfYearNumberPattern,
        TimescaleHalfYearNumberLongPattern,
        /// <summary>
        /// The editing tooltip patterns include one each for start date, finish date, milestone
        /// date and progress.
        /// </summary>
        StartDateEditingToolTipPattern,
        FinishDateEditingToolTipPattern,
        MilestoneDateEditingToolTipPattern,
        ProgressEditingToolTipPattern,
        NewConnectorCreating,
        ConnectorEditing,
        ConnectorEditingStartNode,
        ConnectorEditingFinishNode,
        NewTaskCreating,
        DragDropTask,
        NameColumnHeader,
        StartDateColumnHeader,
        FinishDateColumnHeader,
        DurationColumnHeader,
        ProgressColumnHeader,
        ResourceLinksColumnHeader,
        BaselineStartDateColumnHeader,
        BaselineFinishDateColumnHeader,
        BaselineDurationColumnHeader,
        ResourceNameColumnHeader,
        AllocationPercentageColumnHeader,
        /// <summary>
        /// Values are implicit, so inserting an id anywhere above shifts the numbers of every id
        /// after it, including these obsolete ones.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Do not use it anymore.")]
        Timescale_Week_Suffix,
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Use the GanttControlStringId.TimescaleQuarterNumberPattern instead.")]
        Timescale_Quarter_Prefix,
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Use the GanttControlStringId.TimescaleQuarterNumberLongPattern instead.")]
        Timescale_QuarterShort_Prefix,
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Use the GanttControlStringId.TimescaleHalfYearNumberPattern instead.")]
        Timescale_HalfYear_Prefix,
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("Use the GanttControlStringId.TimescaleHalfYearNumberLongPattern instead.")]
        Timescale_HalfYearFull_Prefix
    }
}
