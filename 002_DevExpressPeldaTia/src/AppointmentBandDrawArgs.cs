/*
 * Carries one band's bounds, subject text and appearance, text direction and draw flags from the
 * caller into layout and painting. The view info keeps it from CalcViewInfo on, and the painter
 * reads it back while drawing. Only the two internal flags can change after construction.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using System.Drawing;

namespace DevExpress.PeldaTia {
    public class AppointmentBandDrawArgs {
        readonly Rectangle bounds;
        readonly string subject;
        readonly bool rightToLeft;
        readonly bool allowDrawStatus;
        readonly bool allowDrawSubject;
        readonly AppearanceObject subjectAppearance;

        public AppointmentBandDrawArgs(Rectangle bounds, string subject, AppearanceObject subjectAppearance, bool rightToLeft, bool allowDrawSubject, bool allowDrawStatus) {
            this.bounds = bounds;
            this.subject = subject;
            this.rightToLeft = rightToLeft;
            this.allowDrawStatus = allowDrawStatus;
            this.allowDrawSubject = allowDrawSubject;
            this.subjectAppearance = subjectAppearance;
        }

        public Rectangle Bounds => bounds;

        public bool RightToLeft => rightToLeft;

        /// <summary>
        /// Gets a value indicating whether to draw the status band.
        /// </summary>
        public bool AllowDrawStatus => allowDrawStatus;

        public bool AllowDrawSubject => allowDrawSubject;

        public string Subject => subject;

        /// <summary>
        /// The painter may overwrite ForeColor on this same object for contrast, so the caller's
        /// appearance object changes too.
        /// </summary>
        public AppearanceObject SubjectAppearance => subjectAppearance;
        
        /// <summary>
        /// When true the painter draws the subject through StringPainter.Default; otherwise it uses
        /// the appearance's own DrawString.
        /// </summary>
        internal bool AllowHtmlText { get; set; }

        internal bool SubjectAutoHeight { get; set; }
    }
}
