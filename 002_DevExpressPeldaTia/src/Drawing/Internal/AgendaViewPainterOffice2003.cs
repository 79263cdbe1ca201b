/*
 * Office 2003 visual style of the agenda painter. It creates Office 2003 horizontal header,
 * vertical header and navigation button painters, passing each the right-to-left flag given to the
 * constructor. It also lists the default appearances those painters use.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing.Internal;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewPainterOffice2003 : AgendaViewPainter {
        public AgendaViewPainterOffice2003(bool isRightToLeft) : base(isRightToLeft) {
        }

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
        /// The entries match the flat painter's in kind, order and alignment, but come from the
        /// Office 2003 helpers. Header and alternate captions are near-aligned, additional captions
        /// far-aligned, resource captions centered, and selections and cell header captions
        /// far-aligned. The appointment appearance is aligned to the top. After the navigation
        /// button entries come two extra more-button appearances, normal and hovered.
        /// </summary>
        protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
            return new AppearanceDefaultInfo[] {
                HeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(HorzAlignment.Near),
                HeaderAppearanceOffice2003Helper.CreateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
                HeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
                HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Near),
                HeaderAppearanceOffice2003Helper.CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
                HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),
                HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
                HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionLineAppearance(),
                HeaderAppearanceOffice2003Helper.CreateSelectionAppearance(HorzAlignment.Far),
                HeaderAppearanceOffice2003Helper.CreateHeaderSelectionAppearance(HorzAlignment.Far),
                HeaderAppearanceOffice2003Helper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Far),
                CellHeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(HorzAlignment.Far),
                CellHeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
                CellHeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far),
                CellHeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),
                AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Top),
                NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonAppearance(),
                NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonDisabledAppearance(),
                MoreButtonAppearanceHelper.CreateOffice2003Appearance(),
                MoreButtonAppearanceHelper.CreateOffice2003AppearanceHovered(),
            };
        }
    }
}
