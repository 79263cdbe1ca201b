/*
 * Lays out an appointment band for the painter. CalcViewInfo stores the draw args and derives the
 * status band and border rectangles from the incoming bounds. It then narrows the band to the
 * space between the borders and asks subclasses for the subject rectangle. With auto height on, it
 * grows the band, status band and borders to fit the subject text plus content padding. When the
 * subject is not drawn, the band and subject bounds are emptied, but the status rectangle computed
 * earlier is kept.
 */
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia {
    public abstract class AppointmentBandDrawerViewInfoBase : ObjectInfoArgs {
        Rectangle statusBandRect;
        Rectangle leftBorderBounds;
        Rectangle rightBorderBounds;

        protected AppointmentBandDrawerViewInfoBase(AppointmentBandDrawerBase owner, AppointmentViewInfo view, AppointmentBandDrawerPainterBase painter) {
            Owner = owner;
            View = view;
            Painter = painter;
            // The brush is fetched once here. A null brush turns CanDrawStatusBand off whatever
            // the draw args say.
            StatusBrush = view.Status.GetBrush();
        }

        #region Borders
        public Rectangle LeftBorderBounds => leftBorderBounds;

        public Rectangle RightBorderBounds => rightBorderBounds;
        #endregion

        public AppointmentBandDrawerBase Owner { get; }

        public bool CanDrawStatusBand => DrawArgs.AllowDrawStatus && StatusBrush != null;

        public bool CanDrawSubject => DrawArgs.AllowDrawSubject;

        public ISupportCustomDraw CustomDrawProvider => Owner.CustomDrawProvider;

        public AppointmentBandDrawArgs DrawArgs { get; private set; }

        public UserLookAndFeel LookAndFeel { get; }

        public Rectangle StatusBandRect => statusBandRect;

        public Brush StatusBrush { get; }

        public AppointmentViewInfo View { get; }

        public Rectangle SubjectBounds { get; set; }

        protected AppointmentBandDrawerPainterBase Painter { get; }

        public virtual void CalcViewInfo(GraphicsCache cache, AppointmentBandDrawArgs drawArgs) {
            // Stored first because CalcStatusBandRect reads RightToLeft from it.
            DrawArgs = drawArgs;

            Bounds = drawArgs.Bounds;

            // Status and border rectangles are measured against the full incoming bounds, before
            // the narrowing below.
            this.statusBandRect = CalcStatusBandRect();
            this.leftBorderBounds = CalcLeftBorderBounds(cache);
            this.rightBorderBounds = CalcRightBorderBounds(cache);

            if (drawArgs.AllowDrawSubject) {
                // Example: bounds from x 10 to 110, with the left border ending at 14 and the
                // right border starting at 106, give a band from 14 to 106.
                Bounds = Rectangle.FromLTRB(LeftBorderBounds.Right, Bounds.Top, RightBorderBounds.Left, Bounds.Bottom);

                SubjectBounds = CalcSubjectBounds(cache, drawArgs);

                if (drawArgs.SubjectAutoHeight) {
                    int height = CalculateBandAutoHeight(SubjectBounds.Height, Bounds.Height);
                    Bounds = Bounds.WithHeight(height);
                    // The status band takes the new height minus the status padding height, so it
                    // keeps its padding inside the grown band.
                    statusBandRect = StatusBandRect.WithHeight(height - Painter.StatusPadding.Height);
                    leftBorderBounds = LeftBorderBounds.WithHeight(height);
                    rightBorderBounds = RightBorderBounds.WithHeight(height);
                }
            }
            else {
                Bounds = Rectangle.Empty;
                SubjectBounds = Rectangle.Empty;
            }
        }

        protected virtual Rectangle CalcSubjectBounds(GraphicsCache cache, AppointmentBandDrawArgs drawArgs) => Rectangle.Empty;

        protected int CalculateBandAutoHeight(int subjectTextHeight, int defaultHeight) {
            SkinPaddingEdges padding = Painter.ContentPadding;
            // Returns the larger of the default height and the text height plus top and bottom
            // content padding. Example: text 20, padding 3 and 3, default 22 gives 26.
            if (defaultHeight < subjectTextHeight + padding.Top + padding.Bottom)
                return (subjectTextHeight + padding.Top + padding.Bottom);
            return defaultHeight;
        }
        
        protected virtual Rectangle CalcStatusBandRect() {
            // Example: left-to-right bounds (0, 0, 100, 20), status width 4 and padding left 1,
            // top 2, bottom 2 give left 1, top 2, right 4, bottom 18. Right padding is never
            // applied.
            Rectangle b = DrawArgs.RightToLeft ? Bounds.RightBoundRect(Painter.StatusBandWidth) : Bounds.WithWidth(Painter.StatusBandWidth);
            SkinPaddingEdges padding = Painter.StatusPadding;
            return Rectangle.FromLTRB(b.Left + padding.Left, b.Top + padding.Top, b.Right, b.Bottom - padding.Bottom);
        }

        #region Borders
        protected virtual Rectangle CalcLeftBorderBounds(GraphicsCache cache) => Rectangle.Empty;

        protected virtual Rectangle CalcRightBorderBounds(GraphicsCache cache) => Rectangle.Empty;
        #endregion
    }
}
