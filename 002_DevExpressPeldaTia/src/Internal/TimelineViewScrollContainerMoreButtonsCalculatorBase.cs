/*
 * Builds up and down scroll "more" buttons for each cell of a scrollable timeline cell container.
 * CreateMoreButtons returns an empty collection unless more buttons are enabled, the container
 * scroll bar is shown and per-cell maximum positions exist. When counts are shown, it sorts
 * appointments into each cell and counts how many lie above or below the visible range. Otherwise
 * it compares the cell's maximum position with the scroll offset. Each button gets a direction,
 * interval, resource and count, and then bounds anchored to the cell's right edge. Subclasses
 * decide which cell an appointment fits and supply its top and bottom scroll positions.
 */
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
namespace DevExpress.PeldaTia.Internal {
    abstract class TimelineViewScrollContainerMoreButtonsCalculatorBase<T> : MoreButtonsCalculatorBase<T> {
        /// <summary>
        /// Used only when counts are shown, to assign each appointment to the cell at the given
        /// index.
        /// </summary>
        protected abstract bool IsFitToCell(int cellIndex, SchedulerViewCellBase cell, T appointmentView);
        /// <summary>
        /// The result is compared against CalculateScrollOffset, so it must be in the same scroll
        /// coordinates.
        /// </summary>
        protected abstract int CalculateAppointmentScrollPosition(T info, SchedulerViewCellContainer cellContainer);
        /// <summary>
        /// The result is compared against the container height plus the scroll offset.
        /// </summary>
        protected abstract int CalculateAppointmentBottomScrollPosition(T info, SchedulerViewCellContainer cellContainer);
        protected TimelineViewScrollContainerMoreButtonsCalculatorBase(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
        }
        /// <summary>
        /// The cast throws if the view info given to the constructor is not a TimelineViewInfo.
        /// </summary>
        TimelineViewInfo ViewInfo { get { return (TimelineViewInfo)base.ViewInfo; } }
        public override MoreButtonCollection CreateMoreButtons(IList<T> intermediateResult, SchedulerViewCellContainer cellContainer) {
            MoreButtonCollection result = new MoreButtonCollection();
            if (!ViewInfo.View.ShowMoreButtons || !ViewInfo.ShouldShowContainerScrollBar())
                return result;
            // Indexed by cell index below, so it must hold at least one entry per cell.
            if (cellContainer.MaxAppointmentPositionByCells == null)
                return result;
            for (int i = 0; i < cellContainer.Cells.Count; i++) {
                SchedulerViewCellBase cell = cellContainer.Cells[i];
                List<T> infos = null;
                // Appointments are sorted into cells only when counts are shown. With infos left
                // null both counts stay zero, and the buttons rest on scroll positions alone in
                // that mode.
                if (ViewInfo.ShowNumbersInMoreButtons) {
                    infos = new List<T>();
                    // The query runs at once inside AddRange, so capturing the loop variables i
                    // and cell is safe here.
                    infos.AddRange(intermediateResult.Cast<T>().Where(x => IsFitToCell(i, cell, x)));
                }
                // This check only needs a non-negative position and a scroll offset above zero;
                // when counts are shown, the real decision is the count inside CreateUpMoreButton,
                // which may still return null.
                if (IsAboveVisibleArea(cellContainer, cellContainer.MaxAppointmentPositionByCells[i])) {
                    MoreButton moreButton = CreateUpMoreButton(cellContainer, cell, infos);
                    if (moreButton != null)
                        result.Add(moreButton);
                }
                // This is the visible bottom in scroll coordinates. For example, a height of 200
                // with an offset of 50 gives 250, so an appointment ending at 260 is counted as
                // hidden below.
                int containerBottom = cellContainer.Bounds.Height + cellContainer.CalculateScrollOffset();
                int appointmentCount = infos == null ? 0 : infos.Count(x => CalculateAppointmentBottomScrollPosition(x, cellContainer) > containerBottom);
                // With counts, a down button needs at least one hidden appointment. Without
                // counts, it needs the cell's maximum position to pass the visible bottom.
                if (infos == null ? IsBelowVisibleArea(cellContainer, cellContainer.MaxAppointmentPositionByCells[i]) : appointmentCount > 0)
                    result.Add(CreateDownMoreButton(cellContainer, cell, infos));
            }
            return result;
        }
        MoreButton CreateUpMoreButton(SchedulerViewCellContainer cellContainer, SchedulerViewCellBase cell, List<T> infos) {
            // Counts appointments whose top is above the scroll offset. For example, with an
            // offset of 40, an appointment starting at 10 is counted. With infos null the count
            // stays 0, but the button is still built.
            int appointmentCount = infos == null ? 0 : infos.Count(x => CalculateAppointmentScrollPosition(x, cellContainer) < cellContainer.CalculateScrollOffset());
            if (appointmentCount == 0 && infos != null)
                return null;
            ScrollMoreButton moreButton = new ScrollMoreButton(cellContainer, ViewInfo.PaintAppearance.MoreButton, ViewInfo.PaintAppearance.MoreButtonHovered);
            moreButton.DirectionUp = true;
            moreButton.Interval = cell.Interval;
            moreButton.Resource = cell.Resource;
            moreButton.AppointmentCount = appointmentCount;
            CalculateUpMoreButtonBounds(moreButton, cell);
            return moreButton;
        }
        MoreButton CreateDownMoreButton(SchedulerViewCellContainer cellContainer, SchedulerViewCellBase cell, List<T> infos) {
            ScrollMoreButton moreButton = new ScrollMoreButton(cellContainer, ViewInfo.PaintAppearance.MoreButton, ViewInfo.PaintAppearance.MoreButtonHovered);
            // This recomputes the same count as the caller, so both must use the same bottom
            // formula.
            if (infos != null)
                moreButton.AppointmentCount = infos.Count(x => CalculateAppointmentBottomScrollPosition(x, cellContainer) > cellContainer.Bounds.Height + cellContainer.CalculateScrollOffset());
            moreButton.DirectionUp = false;
            moreButton.Interval = cell.Interval;
            moreButton.Resource = cell.Resource;
            CalculateDownMoreButtonBounds(moreButton, cell);
            return moreButton;
        }
        void CalculateUpMoreButtonBounds(MoreButton moreButton, SchedulerViewCellBase cell) {
            Rectangle cellBounds = cell.Bounds;
            Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo.View?.Control?.DirectXProvider?.DirectXPaint, null), moreButton, cellBounds);
            MoreButtonPainter painter = ViewInfo.Painter.MoreButtonPainter;
            SkinPaddingEdges contentPadding = painter.ContentPadding;
            // The painter offset is applied only to buttons that have content.
            Point moreButtonOffset = moreButton.HasContent ? painter.Offset : Point.Empty;

            // Each dimension is at least MoreButtonSize. For example, a 30-pixel content width
            // plus a padding width of 4 against a MoreButtonSize width of 16 gives w = 34.
            int w = Math.Max(MoreButtonSize.Width, contentSize.Width + contentPadding.Width);
            int h = Math.Max(MoreButtonSize.Height, contentSize.Height + contentPadding.Height);
            // Right-aligned 1 pixel inside the cell. For example, a right edge of 500 with w = 34
            // and no offset gives x = 465.
            int moreButtonX = cellBounds.Right - w - 1 + moreButtonOffset.X;
            // Placed 2 pixels below the cell top. The offset Y is subtracted here but added for
            // the down button.
            int moreButtonY = cellBounds.Top + 2 - moreButtonOffset.Y;
            Rectangle moreButtonBounds = new Rectangle(moreButtonX, moreButtonY, w, h);
            // The content rectangle is the button rectangle shrunk by the painter's content
            // padding.
            Rectangle moreButtonContentBounds = new Rectangle(moreButtonX + contentPadding.Left, moreButtonY + contentPadding.Top, w - contentPadding.Width, h - contentPadding.Height);
            moreButton.Bounds = CoordConverter.Transform(cellBounds, moreButtonBounds);
            moreButton.ContentBounds = CoordConverter.Transform(moreButtonContentBounds, moreButtonBounds);
        }
        void CalculateDownMoreButtonBounds(MoreButton moreButton, SchedulerViewCellBase cell) {
            Rectangle cellBounds = cell.Bounds;
            Size contentSize = CalculateMoreButtonContentSize(GraphicsCachePool.GetCache(ViewInfo.ScaleDPI, ViewInfo.View?.Control?.DirectXProvider?.DirectXPaint, null), moreButton, cellBounds);
            MoreButtonPainter painter = ViewInfo.Painter.MoreButtonPainter;
            SkinPaddingEdges contentPadding = painter.ContentPadding;
            Point moreButtonOffset = moreButton.HasContent ? painter.Offset : Point.Empty;

            int w = Math.Max(MoreButtonSize.Width, contentSize.Width + contentPadding.Width);
            int h = Math.Max(MoreButtonSize.Height, contentSize.Height + contentPadding.Height);
            int moreButtonX = cellBounds.Right - w - 1 + moreButtonOffset.X;
            // Placed 2 pixels above the cell bottom. For example, a bottom of 300 with h = 16
            // gives y = 282.
            int moreButtonY = cellBounds.Bottom - h - 2 + moreButtonOffset.Y;
            Rectangle moreButtonBounds = new Rectangle(moreButtonX, moreButtonY, w, h);
            Rectangle moreButtonContentBounds = new Rectangle(moreButtonX + contentPadding.Left, moreButtonY + contentPadding.Top, w - contentPadding.Width, h - contentPadding.Height);
            moreButton.Bounds = CoordConverter.Transform(cellBounds, moreButtonBounds);
            moreButton.ContentBounds = CoordConverter.Transform(moreButtonContentBounds, moreButtonBounds);
        }
        /// <summary>
        /// The position is checked only for sign; any scroll offset above zero means some content
        /// lies above the view.
        /// </summary>
        bool IsAboveVisibleArea(SchedulerViewCellContainer scrollContainer, double position) {
            if (position < 0)
                return false;
            return scrollContainer.CalculateScrollOffset() > 0;
        }
        /// <summary>
        /// A negative position means there is nothing to compare, so no down button is shown.
        /// </summary>
        bool IsBelowVisibleArea(SchedulerViewCellContainer scrollContainer, double position) {
            if (position < 0)
                return false;
            int containerBottom = scrollContainer.Bounds.Height + scrollContainer.CalculateScrollOffset();
            return position > containerBottom;
        }
    }
}
