/*
 * Flat visual style of the agenda painter. It creates flat horizontal header, vertical header and
 * navigation button painters, each carrying the right-to-left flag given to the constructor. It
 * also lists the default appearances those painters use.
 */
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewPainterFlat : AgendaViewPainter {
        public AgendaViewPainterFlat(bool isRightToLeft) : base(isRightToLeft) {
        }

        protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
            return new SchedulerHeaderFlatPainter(IsRightToLeft);
        }

        protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
            return new NavigationButtonFlatPainter(IsRightToLeft);
        }

        protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
            return new SchedulerHeaderVerticalFlatPainter(IsRightToLeft);
        }

        /// <summary>
        /// Alignment varies by entry. Header and alternate header captions are near-aligned, and
        /// additional captions are far-aligned. Resource captions are centered, and the selection
        /// and header selection entries are far-aligned. Cell header captions are far-aligned, and
        /// the appointment appearance is aligned to the top. The list ends with the normal and
        /// disabled navigation button appearances. Unlike the Office 2003 painter, it includes no
        /// more-button appearances.
        /// </summary>
        protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
            return new AppearanceDefaultInfo[] {
                HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Near),
                HeaderAppearanceFlatHelper.CreateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
                HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
                HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Near),
                HeaderAppearanceFlatHelper.CreateAlternateAdditionalHeaderCaptionAppearance(HorzAlignment.Far),
                HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
                HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
                HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
                HeaderAppearanceFlatHelper.CreateSelectionAppearance(HorzAlignment.Far),
                HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Far),
                HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Far),
                CellHeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Far),
                CellHeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
                CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far),
                CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
                AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Top),
                NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
                NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance()
           };
        }
    }
}
