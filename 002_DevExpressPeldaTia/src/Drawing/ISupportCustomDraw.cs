/*
 * Lets painters raise custom-draw events on the owner, with one Raise method for each drawable
 * element: time cells, all-day area, headers, group separators, time ruler, time indicator,
 * appointment background and body, dependencies, time regions and tab headers. Most of these
 * methods take CustomDrawObjectEventArgs. The appointment flyout subject and the time region each
 * take their own argument type. BackgroundColor gives the owner's background color to painters
 * that need it.
 */
#region Using Directives

using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public interface ISupportCustomDraw {
		Color BackgroundColor { get; }
		void RaiseCustomDrawTimeCell(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayViewAllDayArea(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawResourceHeader(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawGroupSeparator(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayHeader(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawWeekViewTopLeftCorner(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayOfWeekHeader(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDayViewTimeRuler(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawTimeIndicator(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawAppointmentBackground(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawAppointment(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawDependency(CustomDrawObjectEventArgs e);
		void RaiseCustomDrawAppointmentFlyoutSubject(CustomDrawAppointmentFlyoutSubjectEventArgs e);
		void RaiseCustomDrawTimeRegion(CustomDrawTimeRegionEventArgs e);
		void RaiseCustomDrawTabHeader(CustomDrawObjectEventArgs e);
	}
}
