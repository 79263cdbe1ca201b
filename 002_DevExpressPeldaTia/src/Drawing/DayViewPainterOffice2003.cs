/*
 * Builds a day-view painter with Office 2003 styling on top of DayViewPainter. Each factory
 * override returns an Office 2003 variant of a header, navigation-button, column, time-ruler or
 * time-indicator painter, and each one receives the right-to-left flag given to the constructor.
 * GetDefaultAppearances supplies the named default colours for time-ruler parts, all-day areas,
 * headers, appointments, navigation buttons, tabs and more buttons. It mixes system colours,
 * lightened tones from the default Office 2003 palette and helper-built entries.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.PeldaTia.Drawing {
    #region DayViewPainterOffice2003
    public class DayViewPainterOffice2003 : DayViewPainter {
        /// <summary>
        /// The flag is passed to the base, read back through IsRightToLeft, and forwarded to every
        /// painter created below.
        /// </summary>
        public DayViewPainterOffice2003(bool isRightToLeft)
            : base(isRightToLeft) {
        }
        /// <summary>
        /// Horizontal and vertical headers use separate Office 2003 painter classes.
        /// </summary>
        protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
            return new SchedulerHeaderOffice2003Painter(IsRightToLeft);
        }
        protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
            return new SchedulerHeaderVerticalOffice2003Painter(IsRightToLeft);
        }
        protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
            return new NavigationButtonOffice2003Painter(IsRightToLeft);
        }
        /// <summary>
        /// Each call builds a new array, so callers can change the entries without affecting later
        /// calls.
        /// </summary>
        protected internal override DevExpress.Utils.AppearanceDefaultInfo[] GetDefaultAppearances() {
            // ControlPaint.Light and LightLight make lighter shades of the palette's Selected and
            // Separator colours. TimeRulerCurrentHourCell repeats the TimeRuler colours, and
            // TimeRulerMinuteCell is given only the TimeRuler name. TimeRulerLine and
            // TimeRulerHourLine share the same colours. The now line is red. The now area is the
            // only entry given a gradient mode, which is vertical. Each all-day area entry and its
            // Today counterpart are identical: the plain ones use ControlDark and the selected
            // ones use Window. The header and tab entries come from Office 2003 helpers, except
            // the tab header, which comes from the flat helper.
            return new DevExpress.Utils.AppearanceDefaultInfo[] {
new DevExpress.Utils.AppearanceDefaultInfo("TimeRuler", new DevExpress.Utils.AppearanceDefault(SystemColors.WindowText,
    ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Selected]),
    ControlPaint.Light(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]),
    ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]))),
new DevExpress.PeldaTia.Internal.ShadowAppearanceDefaultInfo("TimeRulerMinuteCell", "TimeRuler"),
new DevExpress.Utils.AppearanceDefaultInfo("TimeRulerCurrentHourCell", new DevExpress.Utils.AppearanceDefault(SystemColors.WindowText,
    ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Selected]),
    ControlPaint.Light(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]),
    ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]))),
new DevExpress.Utils.AppearanceDefaultInfo("TimeRulerLine", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText, ControlPaint.Light(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]),
Color.Transparent, ControlPaint.Light(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]))),
new DevExpress.Utils.AppearanceDefaultInfo("TimeRulerHourLine", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText, ControlPaint.Light(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]),
Color.Transparent, ControlPaint.Light(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.Separator]))),
new DevExpress.Utils.AppearanceDefaultInfo("TimeRulerNowLine", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText,
    Color.Red, Color.Transparent, Color.Red)),
new DevExpress.Utils.AppearanceDefaultInfo("TimeRulerNowArea", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText,
    Color.LightGoldenrodYellow, Color.Transparent, Color.Orange, System.Drawing.Drawing2D.LinearGradientMode.Vertical)),
new DevExpress.Utils.AppearanceDefaultInfo("AllDayArea", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText, SystemColors.ControlDark, Color.Transparent, SystemColors.ControlDark)),
new DevExpress.Utils.AppearanceDefaultInfo("AllDayAreaSeparator", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText, SystemColors.WindowText, Color.Transparent, SystemColors.WindowText)),
new DevExpress.Utils.AppearanceDefaultInfo("SelectedAllDayArea", new DevExpress.Utils.AppearanceDefault(SystemColors.WindowText, SystemColors.Window, Color.Transparent, SystemColors.Window)),
new DevExpress.Utils.AppearanceDefaultInfo("AllDayAreaToday", new DevExpress.Utils.AppearanceDefault(SystemColors.ControlText, SystemColors.ControlDark, Color.Transparent, SystemColors.ControlDark)),
new DevExpress.Utils.AppearanceDefaultInfo("SelectedAllDayAreaToday", new DevExpress.Utils.AppearanceDefault(SystemColors.WindowText, SystemColors.Window, Color.Transparent, SystemColors.Window)),
HeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
HeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),
HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionLineAppearance(),
HeaderAppearanceOffice2003Helper.CreateSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
HeaderAppearanceOffice2003Helper.CreateHeaderSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
HeaderAppearanceOffice2003Helper.CreateHeaderAlternateSelectionAppearance(DevExpress.Utils.HorzAlignment.Center),
AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(DevExpress.Utils.VertAlignment.Default),
NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonAppearance(),
NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonDisabledAppearance(),
HeaderAppearanceOffice2003Helper.CreateTabAreaAppearance(DevExpress.Utils.HorzAlignment.Center),
HeaderAppearanceFlatHelper.CreateTabHeaderAppearance(),
MoreButtonAppearanceHelper.CreateOffice2003Appearance(),
MoreButtonAppearanceHelper.CreateOffice2003AppearanceHovered()
            };
        }
        /// <summary>
        /// The column, time ruler and current-time indicator also get Office 2003 painters.
        /// </summary>
        protected override DayViewColumnPainter CreateColumnPainter() {
            return new DayViewColumnOffice2003Painter(IsRightToLeft);
        }
        protected override TimeRulerPainter CreateTimeRulerPainter() {
            return new TimeRulerOffice2003Painter(IsRightToLeft);
        }
        protected override TimeIndicatorPainter CreateTimeIndicatorPainter() {
            return new TimeIndicatorOffice2003Painter(IsRightToLeft);
        }
    }
    #endregion
}
