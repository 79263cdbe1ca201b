/*
 * Lays out fixed-height appointments in a week view and in its group-by-date variant. Unless the
 * smart flag is set, the base calculator fetches appointments for each resource over the span its
 * cells cover, merges in edited appointments, and passes the combined set to the inherited
 * preparation. For each appointment it picks the resource to show, can give unlabeled appointments
 * the resource color, then computes borders. The group-by-date subclass shifts week containers
 * already marked calculated and keeps their more buttons. It then lays out only cells whose
 * container is not yet calculated, and marks a container calculated once it receives view infos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing.Native;
using DevExpress.Utils.Paint;
using System.Threading;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Drawing {
    #region WeekViewAppointmentFixedHeightLayoutCalculator
    public class WeekViewAppointmentFixedHeightLayoutCalculator : HorizontalAppointmentFixedHeightLayoutCalculator {
        public WeekViewAppointmentFixedHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter)
            : base(viewInfo, contentCalculator, cache, painter) {
            // The flag is computed once here, so later changes to the skin, the storage or the
            // label set take effect only in a new calculator.
            ColorizeUnlabeledAppointments = CanColorizeUnlabeledAppointments();
        }
        bool ColorizeUnlabeledAppointments { get; }
        /// <summary>
        /// When true, PrepareAppointments uses the inherited preparation as is; this class returns
        /// false and the group-by-date subclass returns true.
        /// </summary>
        protected virtual bool UseSmartPrepareAppointments { get { return false; } }
        protected internal override AppointmentBaseComparer CreateAppointmentComparer() {
            return ViewInfo.AppointmentComparerProvider.CreateWeekViewAppointmentComparer();
        }
        protected internal override TimeScale CreateScale() {
            return new TimeScaleDay();
        }
        protected internal override bool ShouldShowBorders(IAppointmentViewInfo viewInfo) {
            // Appointments that span more than one day always get borders; same-day appointments
            // get them only when the week view display options enable it.
            return !((IAppointmentView)viewInfo).Appointment.SameDay || ((WeekViewAppointmentDisplayOptions)ViewInfo.AppointmentDisplayOptions).ShowBordersForSameDayAppointments;
        }
        #region SmartAppointmentPrepare
        public override PreparedAppointmentsCollection PrepareAppointments(LayoutContextBase layoutContext, List<EditedAppointmentTuple> editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
            if (UseSmartPrepareAppointments)
                return base.PrepareAppointments(layoutContext, editedAppointments, cellsInfos);
            AppointmentBaseCollection prepareAppointments = new AppointmentBaseCollection();
            foreach(ResourceVisuallyContinuousCellsInfos resourceCellsInfos in cellsInfos) {
                // One query covers every cell of this resource: it runs from the earliest cell
                // start to the latest cell end, so each group needs at least one cell for Min and
                // Max to return.
                TimeInterval shiftInterval = new TimeInterval(resourceCellsInfos.CellsInfoCollection.Min(ci => ci.Interval.Start), resourceCellsInfos.CellsInfoCollection.Max(ci => ci.Interval.End));
                // A resource category, when present, takes precedence over the single resource for
                // fetching appointments.
                object resource = resourceCellsInfos.ResourceCategory ?? resourceCellsInfos.Resource;
                AppointmentBaseCollection appointments = layoutContext.GetAppointments(shiftInterval, resource, CancellationToken.None);
                // Edited appointments are merged in using the cells' own resource, not the
                // category, over the same interval.
                IncludeEditedAppointments(editedAppointments, appointments, resourceCellsInfos.Resource, shiftInterval);
                prepareAppointments.AddRange(appointments);
            }
            // Appointments gathered for all resources go to the inherited overload in one
            // collection.
            return base.PrepareAppointments(prepareAppointments, cellsInfos);
        }
        #endregion
        protected internal override void CalculateViewInfoProperties(AppointmentIntermediateViewInfoCore intermediateResult, IVisuallyContinuousCellsInfo cellsInfo) {
            var viewInfo = intermediateResult.ViewInfo as AppointmentViewInfo;
            viewInfo.Resource = GetActualResource(intermediateResult.Appointment, cellsInfo);
            // Only appointments whose label has the none color id are recolored; labeled ones keep
            // their label color.
            if (ColorizeUnlabeledAppointments) {
                var scheduler = ViewInfo as SchedulerViewInfoBase;
                var label = (AppointmentLabel)scheduler.View.Control.DataStorage.Appointments.Labels.GetById(viewInfo.Appointment.LabelKey);
                if (label.ColorId == SchedulerColorId.NoneLabel)
                    viewInfo.ResourceColor = scheduler.View.GetResourceColor(viewInfo.Resource.Id);
            }
            // Borders are calculated last, after the resource and color are settled.
            CalculateViewInfoBorders(intermediateResult);
        }
        protected override void CalculateMoreButtonLayout(MoreButton moreButton, SchedulerViewCellBase cell) {
            var currentViewInfo = ViewInfo as WeekViewInfo;
            // Without a week view info, or when numbers in more buttons are off, the inherited
            // layout is used unchanged.
            if (currentViewInfo == null || !currentViewInfo.ShowNumbersInMoreButtons) {
                base.CalculateMoreButtonLayout(moreButton, cell);
                return;
            }
            Rectangle availableBounds = cell.ContentBounds;
            int viewInfoHeight = availableBounds.Y;
            AppointmentPainter painter = currentViewInfo.Painter.AppointmentPainter;
            // The border on the leading side sets the horizontal inset: the right border in
            // right-to-left layouts, the left border otherwise.
            int horizInterspacing = this.Painter.IsRightToLeft ? cell.RightBorderBounds.Width : cell.LeftBorderBounds.Width;
            // Content is inset by the painter's left padding plus the border, and narrowed by both
            // paddings and the border.
            Rectangle contentBounds = new Rectangle(
                                          cell.ContentBounds.X + painter.LeftPadding + horizInterspacing,
                                          viewInfoHeight,
                                          cell.ContentBounds.Width - painter.LeftPadding - painter.RightPadding - horizInterspacing,
                                          cell.ContentBounds.Height
                                          );
            MoreButtonPainter buttonPainter = currentViewInfo.Painter.MoreButtonPainter;
            Skins.SkinPaddingEdges contentMargins = buttonPainter.ContentPadding;
            int preferredWidth = cell.ContentBounds.Width;
            int preferredHeight = currentViewInfo?.LongMoreButtonHeight ?? 0;
            int left = contentBounds.Left;
            int right = contentBounds.Right;
            // With cell X=100, width 80, paddings 2 and 2 and border 1, contentBounds spans 103 to
            // 178. Left-to-right, max(103, 178-80=98) gives 103; right-to-left, min(178, 103) also
            // gives 103, so the button starts at the inset left edge.
            int contentLeft = IsRightToLeft ? Math.Min(right, left) : Math.Max(left, right - preferredWidth);
            // Continuing the example, the width is min(80, 178-103) = 75, which keeps the button
            // inside the padded content.
            int contentWidth = Math.Min(preferredWidth, contentBounds.Right - left);
            // The button sits at the bottom of the cell: with bottom 200, height 20 and
            // interspacing 2, its top is 200-20-1-2 = 177.
            int bottom = contentBounds.Bottom - preferredHeight - 1 - this.Painter.VerticalInterspacing;
            moreButton.Bounds = new Rectangle(contentLeft, bottom, contentWidth, preferredHeight);
            // Inner bounds are narrowed horizontally by the skin's content padding and vertically
            // by the appointment painter's top and bottom padding.
            moreButton.ContentBounds = new Rectangle(
                                           contentLeft + contentMargins.Left,
                                           bottom + painter.TopPadding,
                                           contentWidth - contentMargins.Width,
                                           preferredHeight - (painter.TopPadding + painter.BottomPadding)
                                       );
        }
        /// <summary>
        /// Measures the text "+1" in the button's appearance, wrapped to the available width.
        /// </summary>
        Size CalculateMoreButtonContentSize(GraphicsCache cache, MoreButton moreButton, Rectangle availableBounds) {
            return moreButton.Appearance.CalcTextSize(cache, "+1", availableBounds.Width).ToSize();
        }
        /// <summary>
        /// True only when the view enables colorizing unlabeled appointments, a control exists, and
        /// the skin turns the option on. Data storage must also exist, and at least one label must
        /// have the none color id.
        /// </summary>
        bool CanColorizeUnlabeledAppointments() {
            var scheduler = ViewInfo as SchedulerViewInfoBase;
            if (scheduler == null || !scheduler.ColorizeUnlabeledAppointments || scheduler.View.Control == null)
                return false;
            if (!SkinPainterHelper.GetSkinBooleanProperty(scheduler.View.Control.LookAndFeel, Skins.SchedulerSkins.OptUseAppointmentColorization))
                return false;
            var storage = scheduler.View.Control.DataStorage;
            if (storage == null)
                return false;
            var label = storage.Appointments.Labels.FirstOrDefault(l => ((AppointmentLabel)l).ColorId == SchedulerColorId.NoneLabel);
            if (label == null)
                return false;
            return true;
        }
        /// <summary>
        /// Falls back in order: to the cells' resource when there are no visible cells, when the
        /// first cell has no category, when the resource is the empty one, or when it matches the
        /// appointment's ResourceId. After that it tries the category's resource with that id, then
        /// the first category resource listed in the appointment's ResourceIds, and finally the
        /// cells' resource.
        /// </summary>
        Resource GetActualResource(Appointment appointment, IVisuallyContinuousCellsInfo cellsInfos) {
            var result = cellsInfos.Resource;
            SchedulerViewCellBaseCollection cells = cellsInfos?.VisibleCells;
            if (cells == null || cells.Count == 0)
                return result;
            var category = cells[0].ResourceCategory;
            if (category == null || result == ResourceEmpty.Resource)
                return result;
            if (result.Id.Equals(appointment.ResourceId))
                return result;
            var actualResource = category.GetResourceById(appointment.ResourceId);
            if (actualResource != null)
                return actualResource;
            actualResource = category.Resources.FirstOrDefault(r => appointment.ResourceIds.Contains(r.Id));
            return actualResource ?? result;
        }
    }
    #endregion
    #region WeekViewGroupByDateAppointmentFixedHeightLayoutCalculator
    public class WeekViewGroupByDateAppointmentFixedHeightLayoutCalculator : WeekViewAppointmentFixedHeightLayoutCalculator {
        /// <summary>
        /// Read only by ShouldRecalcSnapToCells.
        /// </summary>
        bool actualCompressWeekEnd;
        public WeekViewGroupByDateAppointmentFixedHeightLayoutCalculator(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter, bool actualCompressWeekEnd)
            : base(viewInfo, contentCalculator, cache, painter) {
                this.actualCompressWeekEnd = actualCompressWeekEnd;
        }
        protected override bool UseSmartPrepareAppointments {
            get {
                return true;
            }
        }
        internal bool ActualCompressWeekEnd { get { return this.actualCompressWeekEnd; } }
        protected internal override bool ShouldRecalcSnapToCells(AppointmentViewInfoCollection snapResult) {
            // Snapping is redone only when it produced no view infos and weekend compression is in
            // effect.
            return snapResult.Count == 0 && ActualCompressWeekEnd;
        }
        public override void CalculateLayout(AppointmentsLayoutResult result, LayoutContextBase layoutContext, AppointmentBaseCollection editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
            var cellsInfosCollection = cellsInfos.SelectMany(ci => ci.CellsInfoCollection).OfType<IVisuallyContinuousCellsInfo>();
            // Distinct ensures that each container shared by several cell infos is shifted once;
            // non-month containers become null and are skipped below.
            var singleWeekInfos = cellsInfosCollection.Select(ci => ci.ScrollContainer as MonthSingleWeekViewInfo).Distinct();
            // Containers marked calculated keep their earlier view infos, which are shifted into
            // place instead of being laid out again.
            foreach(MonthSingleWeekViewInfo weekViewInfo in singleWeekInfos)
                if (weekViewInfo != null && weekViewInfo.IsCalculated)
                    ViewBaseItemsBoundsShifter.CreateShifter(weekViewInfo).ShiftAppointmentViewInfoBounds();
            // More buttons of calculated containers are shifted per cell info and added to the
            // result, skipping null entries.
            foreach(IVisuallyContinuousCellsInfo cellInfo in cellsInfosCollection) {
                var singleWeekViewInfo = cellInfo.ScrollContainer as MonthSingleWeekViewInfo;
                if (singleWeekViewInfo != null && singleWeekViewInfo.IsCalculated) {
                    ViewBaseItemsBoundsShifter.CreateShifter(singleWeekViewInfo).ShiftMoreButtonsBounds(cellInfo.MoreButtons);
                    foreach(var moreButtion in cellInfo.MoreButtons) {
                        if (moreButtion != null)
                            result.MoreButtons.Add(moreButtion);
                    }
                }
            }
            // The inherited layout runs after shifting; the cell set returned by
            // PrepareCellInfoCollection excludes calculated containers.
            base.CalculateLayout(result, layoutContext, editedAppointments, cellsInfos);
        }
        #region PrepareCellInfoCollection
        /// <summary>
        /// Keeps only cells whose container is a SingleWeekViewInfo not yet calculated; cells with
        /// any other container, or none, are dropped.
        /// </summary>
        protected override VisuallyContinuousCellsInfoCollection PrepareCellInfoCollection(ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
            VisuallyContinuousCellsInfoCollection resultCollection = new VisuallyContinuousCellsInfoCollection();
            var visuallyContinuousCells = cellsInfos.SelectMany(ci => ci.CellsInfoCollection);
            foreach(var visuallyContinuousCell in visuallyContinuousCells) {
                SingleWeekViewInfo container = visuallyContinuousCell.ScrollContainer as SingleWeekViewInfo;
                if (container != null && !container.IsCalculated)
                    resultCollection.Add(visuallyContinuousCell);
            }
            return resultCollection;
        }
        #endregion
        protected override void CopyCalculatedAppointmentViewInfosToCellContainer(AppointmentViewInfoCollection appointmentViewInfos, IVisuallyContinuousCellsInfo cellsInfo) {
            base.CopyCalculatedAppointmentViewInfosToCellContainer(appointmentViewInfos, cellsInfo);
            SingleWeekViewInfo weekViewInfo = cellsInfo.ScrollContainer as SingleWeekViewInfo;
            // A container that received no view infos stays uncalculated, so its cells are laid
            // out again on the next pass.
            if (weekViewInfo != null && weekViewInfo.AppointmentViewInfos.Count > 0)
                weekViewInfo.IsCalculated = true;
        }
    }
    #endregion
}
