/*
 * Gives the timeline view a flat style. Each factory override returns a flat painter for
 * horizontal headers, vertical headers, navigation buttons or the time indicator, built with the
 * view's right-to-left flag. GetDefaultAppearances returns matching flat defaults for headers,
 * selection, appointments, navigation buttons and the more button.
 */
#region Using Directives
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
#endregion

namespace DevExpress.PeldaTia.Drawing {
    public class TimelineViewPainterFlat : TimelineViewPainter {
        /// <summary>
        /// Every factory below passes IsRightToLeft on, so all sub-painters share the view's text
        /// direction.
        /// </summary>
        public TimelineViewPainterFlat(bool isRightToLeft) : base(isRightToLeft) {
        }
        protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
            return new SchedulerHeaderFlatPainter(IsRightToLeft);
        }
        /// <summary>
        /// Vertical headers get their own flat painter class rather than reusing the horizontal
        /// one.
        /// </summary>
        protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
            return new SchedulerHeaderVerticalFlatPainter(IsRightToLeft);
        }
        protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
            return new NavigationButtonFlatPainter(IsRightToLeft);
        }
        protected override TimeIndicatorPainter CreateTimeIndicatorPainter() {
            return new TimeIndicatorFlatPainter(IsRightToLeft);
        }
        /// <summary>
        /// Builds a new array of fourteen entries on every call. Nine are header, alternate,
        /// resource and selection appearances, all centered horizontally. One is a top-aligned
        /// appointment appearance. Two are navigation button states, normal and disabled, and two
        /// are more-button states, normal and hovered.
        /// </summary>
        protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
            return new AppearanceDefaultInfo[] {
            // headers
            HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),

            HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),

            HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),

            HeaderAppearanceFlatHelper.CreateSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
            HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),

            // appointments
            AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(DevExpress.Utils.VertAlignment.Top),

            // navigation buttons
            NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
            NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),

            // other
            MoreButtonAppearanceHelper.CreateFlatAppearance(),
            MoreButtonAppearanceHelper.CreateFlatAppearanceHovered()
            };
        }
    }
}
