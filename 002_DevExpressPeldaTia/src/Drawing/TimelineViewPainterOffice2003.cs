/*
 * Gives the timeline view an Office 2003 style. Each factory override returns an Office 2003
 * painter for horizontal headers, vertical headers, navigation buttons or the time indicator,
 * built with the view's right-to-left flag. GetDefaultAppearances returns the Office 2003 defaults
 * for headers, selection, appointments, navigation buttons and the more button.
 */
#region Using Directives

using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class TimelineViewPainterOffice2003 : TimelineViewPainter {
		/// <summary>
		/// Every factory below passes IsRightToLeft on, so all sub-painters share the view's text
		/// direction.
		/// </summary>
		public TimelineViewPainterOffice2003(bool isRightToLeft) : base(isRightToLeft) {
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderOffice2003Painter(IsRightToLeft);
		}
		/// <summary>
		/// Vertical headers get their own Office 2003 painter class rather than reusing the
		/// horizontal one.
		/// </summary>
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalOffice2003Painter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonOffice2003Painter(IsRightToLeft);
		}
		protected override TimeIndicatorPainter CreateTimeIndicatorPainter() {
			return new TimeIndicatorOffice2003Painter(IsRightToLeft);
		}
		/// <summary>
		/// Builds a new array of fourteen entries on every call. Nine are header, alternate,
		/// resource and selection appearances, centered horizontally. One is a top-aligned
		/// appointment appearance shared with the other styles. Two are Office 2003 navigation
		/// button states, normal and disabled, and two are more-button states, normal and hovered.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new AppearanceDefaultInfo[] {
            // headers
            HeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),

            HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),

            HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionLineAppearance(),

            HeaderAppearanceOffice2003Helper.CreateSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceOffice2003Helper.CreateHeaderSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceOffice2003Helper.CreateHeaderAlternateSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),

            // appointments
            AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(DevExpress.Utils.VertAlignment.Top),

            // navigation buttons
            NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonAppearance(),
            NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonDisabledAppearance(),
            
            // other
            MoreButtonAppearanceHelper.CreateOffice2003Appearance(),
            MoreButtonAppearanceHelper.CreateOffice2003AppearanceHovered()
            };
		}
	}
}
