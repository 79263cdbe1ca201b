/*
 * Gives week cells their settings: weekend compression, first day of week, appearance, caption
 * format provider, and flags for border calculation and header color schemes.
 * ShouldHideCellContent decides for each cell whether its content is hidden.
 */
using System;
using DevExpress.PeldaTia.Services.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region ISupportWeekCells
	public interface ISupportWeekCells {
		bool CompressWeekend { get; }
		DayOfWeek FirstDayOfWeek { get; }
		WeekViewAppearance PaintAppearance { get; }
		HeaderCaptionFormatProviderBase GetCaptionFormatProvider();
		bool ShouldHideCellContent(SchedulerViewCellBase cell);
		bool EnhancedBorderCalculation { get; }
		bool DisableColorSchemeFormHeaders { get; }
	}
	#endregion
}
