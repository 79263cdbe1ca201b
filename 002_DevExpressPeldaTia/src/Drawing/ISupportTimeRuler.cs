/*
 * Supplies a time ruler with time zone conversion, a day view appearance, a format string provider
 * and its TimeSpan time scale.
 */
using System;
using DevExpress.PeldaTia.Services;

namespace DevExpress.PeldaTia.Drawing {
	public interface ISupportTimeRuler {
		TimeZoneHelper TimeZoneHelper { get; }
		DayViewAppearance PaintAppearance { get; }
		ITimeRulerFormatStringService GetFormatStringProvider();
		TimeSpan TimeScale { get; }
	}
}
