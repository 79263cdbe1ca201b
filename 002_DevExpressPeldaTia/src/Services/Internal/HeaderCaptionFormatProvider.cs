/*
 * Adapts the caption provider interface used by the drawing code to an IHeaderCaptionService. Each
 * override casts the incoming service object to a concrete header type (DayHeader,
 * DayOfWeekHeader, SchedulerHeader, TimeScaleHeader or MonthHeader) and forwards it to the
 * matching service method, returning the service's string unchanged. The constructor falls back to
 * a new HeaderCaptionService when null is passed, so Service is set for the life of the object.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Printing;

namespace DevExpress.PeldaTia.Services.Internal {
	#region HeaderCaptionFormatProvider
	public class HeaderCaptionFormatProvider : HeaderCaptionFormatProviderBase {
		public HeaderCaptionFormatProvider(IHeaderCaptionService service) {
			Service = service ?? new HeaderCaptionService();
		}
		internal IHeaderCaptionService Service { get; }
		/// <summary>
		/// The cast throws InvalidCastException if an object of another type is passed, so callers
		/// must hand in the header type each method expects.
		/// </summary>
		public override string GetDayColumnHeaderCaption(IHeaderCaptionServiceObject header) {
			return Service.GetDayColumnHeaderCaption((DayHeader)header);
		}
		public override string GetDayOfWeekHeaderCaption(IDayOfWeekHeaderCaptionServiceObject header) {
			return Service.GetDayOfWeekHeaderCaption((DayOfWeekHeader)header);
		}
		/// <summary>
		/// The horizontal, additional and vertical week-cell captions all accept the base
		/// SchedulerHeader type rather than a more specific header class.
		/// </summary>
		public override string GetHorizontalWeekCellHeaderCaption(IHeaderCaptionServiceObject header) {
			return Service.GetHorizontalWeekCellHeaderCaption((SchedulerHeader)header);
		}
		public override string GetHorizontalWeekCellAdditionalHeaderCaption(IHeaderCaptionServiceObject header) {
			return Service.GetHorizontalWeekCellAdditionalHeaderCaption((SchedulerHeader)header);
		}
		public override string GetVerticalWeekCellHeaderCaption(IHeaderCaptionServiceObject header) {
			return Service.GetVerticalWeekCellHeaderCaption((SchedulerHeader)header);
		}
		public override string GetTimeScaleHeaderCaption(ITimeScaleHeaderCaptionServiceObject header) {
			return Service.GetTimeScaleHeaderCaption((TimeScaleHeader)header);
		}
		public override string GetDayOfWeekAbbreviatedHeaderCaption(IDayOfWeekHeaderCaptionServiceObject header) {
			return Service.GetDayOfWeekAbbreviatedHeaderCaption((DayOfWeekHeader)header);
		}
		public override string GetMonthHeaderCaption(IHeaderCaptionServiceObject header) {
			return Service.GetMonthHeaderCaption((MonthHeader)header);
		}
		public override string GetMonthAbbreviatedHeaderCaption(IHeaderCaptionServiceObject header) {
			return Service.GetMonthAbbreviatedHeaderCaption((MonthHeader)header);
		}
	}
	#endregion
}
