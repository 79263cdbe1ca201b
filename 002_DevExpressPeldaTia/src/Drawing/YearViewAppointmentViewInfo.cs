/*
 * Holds layout data for one appointment drawn in the year view and picks the skin element names
 * for its start and end edges. The three rectangles store its left, center and right areas. Both
 * edge properties try a same-day border first, then a plain border, then a gradient area.
 */
using System.Drawing;
using DevExpress.Skins;
namespace DevExpress.PeldaTia.Drawing {
	public class YearViewAppointmentViewInfo : HorizontalAppointmentViewInfo {
		public YearViewAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneEngine) : base(appointment, timeZoneEngine) {
		}
		internal Rectangle LeftAreaBounds { get; set; }
		internal Rectangle CenterAreaBounds { get; set; }
		internal Rectangle RightAreaBounds { get; set; }
		protected internal override string EndBorderSkinElementName {
			get {
				if (SameDay && HighlightLongAppointments)
					return SchedulerSkins.SkinAppointmentSameDayRightBorder;
				if (HasRightBorder) 
					return SchedulerSkins.SkinAppointmentRightBorder;
				// YearViewPainterSkin.CreateAppointmentPainter checks that the skin defines both
				// gradient-area elements before it picks the year-view appointment painter.
				return SchedulerSkins.SkinAppointmentRightGradientArea;
			}
		}
		protected internal override string StartBorderSkinElementName {
			get {
				if (SameDay && HighlightLongAppointments) 
					return SchedulerSkins.SkinAppointmentSameDayLeftBorder;
				if (HasLeftBorder) 
					return SchedulerSkins.SkinAppointmentLeftBorder;
				return SchedulerSkins.SkinAppointmentLeftGradientArea;
			}
		}
	}
}
