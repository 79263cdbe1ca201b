/*
 * Draws a whole scheduler view by delegating to a set of sub-painters that Initialize builds
 * through factory methods, most of which subclasses override. Draw paints in layers: borders, cell
 * containers, headers, today borders, then appointments and the time indicator under the shared
 * skin lock, then "more" buttons, navigation buttons and cell context buttons, so later layers
 * cover earlier ones. Initialize must run before Draw or HideSelection, because the painter
 * properties are null until then. The status section fills each cell with the colour of its
 * highest-ranked overlapping appointment.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.DPI;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using DevExpress.PeldaTia;
using DevExpress.Utils.ContextItems;
using System.Linq;
using System.Drawing.Imaging;
namespace DevExpress.PeldaTia.Drawing {
	public abstract class ViewPainter : ViewPainterBase {
		bool hideSelection;
		/// <summary>
		/// Returns without drawing when the object is null. It refreshes the context button layout
		/// first, so the painter reads the current view info.
		/// </summary>
		internal static void DrawContextButtons(GraphicsCache cache, SupportContextItemObject supportContextButtonObject, Rectangle bounds) {
			if(supportContextButtonObject == null)
				return;
			supportContextButtonObject.CheckContextButtonsLayout();
			ContextItemCollectionPainter painter = new ContextItemCollectionPainter();
			painter.Draw(new ContextItemCollectionInfoArgs(supportContextButtonObject.ContextButtonsViewInfo, cache, bounds));
		}
		protected ViewPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// The creation order matters: the tab button panel painter is passed into
		/// HeaderTabPainter, which is in turn passed into TabAreaPainter. Only StatusPainter and
		/// NavigationButtonPainter are null-checked, so the other factories must return non-null or
		/// the ScaleDPI assignments throw.
		/// </summary>
		public override void Initialize() {
			HorizontalHeaderPainter = CreateHorizontalHeaderPainter();
			VerticalHeaderPainter = CreateVerticalHeaderPainter();
			AppointmentPainter = CreateAppointmentPainter();
			MoreButtonPainter = CreateMoreButtonPainter();
			NavigationButtonPainter = CreateNavigationButtonPainter();
			HeaderTabButtonsPanelPainter = CreateHeaderTabButtonsPanelPainter();
			TabAreaButtonPanelPainter = CreateTabAreaButtonsPanelPainter();
			HeaderTabPainter = CreateHeaderTabPainter(HeaderTabButtonsPanelPainter);
			TabAreaPainter = CreateTabAreaPainter(HeaderTabPainter);
			HorizontalHeaderPainter.ScaleDPI = ScaleDPI;
			VerticalHeaderPainter.ScaleDPI = ScaleDPI;
			AppointmentPainter.ScaleDPI = ScaleDPI;
			if(AppointmentPainter.StatusPainter != null) {
				AppointmentPainter.StatusPainter.ScaleDPI = ScaleDPI;
				AppointmentPainter.StatusPainter.Initialize();
			}
			MoreButtonPainter.ScaleDPI = ScaleDPI;
			HeaderTabPainter.ScaleDPI = ScaleDPI;
			TabAreaPainter.ScaleDPI = ScaleDPI;
			if(NavigationButtonPainter != null)
				NavigationButtonPainter.ScaleDPI = ScaleDPI;
		}
		#region Properties
		public SchedulerHeaderPainter HorizontalHeaderPainter { get; private set; }
		public SchedulerHeaderPainter VerticalHeaderPainter { get; private set; }
		public AppointmentPainter AppointmentPainter { get; private set; }
		public MoreButtonPainter MoreButtonPainter { get; private set; }
		public NavigationButtonPainter NavigationButtonPainter { get; private set; }
		public SchedulerHeaderPainter TabAreaPainter { get; private set; }
		public SchedulerHeaderPainter HeaderTabPainter { get; private set; }
		internal DevExpress.DalratraEditors.ButtonPanel.BaseButtonsPanelPainter HeaderTabButtonsPanelPainter { get; private set; }
		internal DevExpress.DalratraEditors.ButtonPanel.BaseButtonsPanelPainter TabAreaButtonPanelPainter { get; private set; }
		/// <summary>
		/// Forwards the flag to both header painters, so it needs Initialize to have run.
		/// </summary>
		public virtual bool HideSelection {
			get { return hideSelection; }
			set {
				hideSelection = value;
				HorizontalHeaderPainter.HideSelection = value;
				VerticalHeaderPainter.HideSelection = value;
			}
		}
		public virtual int ViewAndScrollbarVerticalSeparatorWidth { get { return 0; } }
		public virtual int ViewAndScrollbarHorizontalSeparatorHeight { get { return 0; } }
		public virtual int ViewAreaOverlap { get { return 0; } }
		public virtual bool EnhancedBorderCalculation { get { return false; } }
		#endregion
		#region Create Method
		protected internal virtual SchedulerHeaderPainter CreateTabAreaPainter(SchedulerHeaderPainter tabPainter) {
			return new TabAreaPainter(IsRightToLeft, tabPainter);
		}
		protected internal virtual DevExpress.DalratraEditors.ButtonPanel.BaseButtonsPanelPainter CreateHeaderTabButtonsPanelPainter() {
			return new SchedulerTabHeaderButtonPanelPainter();
		}
		protected internal virtual DevExpress.DalratraEditors.ButtonPanel.BaseButtonsPanelPainter CreateTabAreaButtonsPanelPainter() {
			return new SchedulerTabAreaButtonPanelPainter();
		}
		protected internal virtual SchedulerHeaderPainter CreateHeaderTabPainter(ObjectPainter buttonPainter) {
			return new SchedulerHeaderTabPainter(IsRightToLeft, buttonPainter);
		}
		protected virtual MoreButtonPainter CreateMoreButtonPainter() {
			return new MoreButtonPainter(IsRightToLeft);
		}
		protected internal abstract ViewPainterBase SelectCellsLayoutPainter();
		protected internal abstract SchedulerHeaderPainter CreateHorizontalHeaderPainter();
		protected internal abstract SchedulerHeaderPainter CreateVerticalHeaderPainter();
		protected internal abstract NavigationButtonPainter CreateNavigationButtonPainter();
		protected internal abstract AppointmentPainter CreateAppointmentPainter();
		protected internal abstract AppearanceDefaultInfo[] GetDefaultAppearances();
		#endregion
		#region Draw
		/// <summary>
		/// Unlike Initialize, this does not check StatusPainter for null, so an appointment painter
		/// without a status painter throws here.
		/// </summary>
		internal virtual void ForceImageCacheRecreation() {
			AppointmentPainter.StatusPainter.IsInDirectXBitmapDrawing = true;
		}
		internal virtual void ResetImageCacheRecreation() {
			AppointmentPainter.StatusPainter.IsInDirectXBitmapDrawing = false;
		}
		/// <summary>
		/// During a dragging animation, only the appointments and the animator's frame are painted,
		/// and the normal layers are skipped entirely.
		/// </summary>
		public virtual void Draw(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			SchedulerControl control = viewInfo.View.Control;
			if(control.ShouldDrawDraggingAnimation) {
				DrawDraggingAnimationFrame(cache, viewInfo);
				return;
			}
			DrawBorders(cache, viewInfo);
			DrawCellContainers(cache, viewInfo);
			DrawHeaders(cache, viewInfo);
			DrawHighlightTodayAdornerBorders(cache, viewInfo);
			// Appointment drawing is serialized with any other code that holds the same global
			// skin lock.
			lock(DevExpress.PeldaTia.Native.SchedulerSkinManager.GlobalLock) {
				DrawAppointmentsAndTimeIndicator(cache, viewInfo);
			}
			DrawMoreButtons(viewInfo, cache);
			DrawNavigationButtons(cache, viewInfo, viewInfo.NavigationButtons, control);
			DrawCellContextButtons(cache, viewInfo);
		}
		protected virtual void DrawDraggingAnimationFrame(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			SchedulerControl control = viewInfo.View.Control;
			// The animator prepares its frame before the appointments are drawn beneath it.
			control.DraggingAnimator.PrepareFramePainting();
			lock(SchedulerSkinManager.GlobalLock) {
				DrawAppointments(cache, viewInfo);
			}
			control.DraggingAnimator.DrawAnimationFrame(cache);
		}
		/// <summary>
		/// This overload only unpacks the cache and the control, and then uses the same gating as
		/// the main overload.
		/// </summary>
		public void DrawNavigationButtons(GraphicsInfoArgs e, SchedulerViewInfoBase viewInfo) {
			SchedulerControl control = viewInfo.View.Control;
			GraphicsCache cache = e.Cache;
			DrawNavigationButtons(cache, viewInfo, viewInfo.NavigationButtons, control);
		}
		void DrawCellContextButtons(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
		}
		/// <summary>
		/// The time indicator is painted after the appointments when it should appear over them,
		/// and before them otherwise.
		/// </summary>
		protected virtual void DrawAppointmentsAndTimeIndicator(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			bool drawOverAppointment = ShowTimeIndicatorOverAppointment(viewInfo.View);
			if(drawOverAppointment)
				DrawTimeIndicatorOverAppointments(cache, viewInfo);
			else
				DrawTimeIndicatorUnderAppointments(cache, viewInfo);
		}
		/// <summary>
		/// Only DayView and TimelineView carry this option; any other view draws the indicator
		/// underneath.
		/// </summary>
		bool ShowTimeIndicatorOverAppointment(SchedulerViewBase view) {
			DayView dayView = view as DayView;
			if(dayView != null)
				return dayView.TimeIndicatorDisplayOptions.ShowOverAppointment;
			TimelineView timelineView = view as TimelineView;
			return timelineView != null && timelineView.TimeIndicatorDisplayOptions.ShowOverAppointment;
		}
		void DrawTimeIndicatorUnderAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			DrawTimeIndicator(cache, viewInfo);
			DrawAppointments(cache, viewInfo);
		}
		void DrawTimeIndicatorOverAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			DrawAppointments(cache, viewInfo);
			DrawTimeIndicator(cache, viewInfo);
		}
		protected virtual void DrawTimeIndicator(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
		}
		protected internal virtual void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			if(viewInfo.View.SuppressDrawAppointments)
				return;
			AppointmentPainter.DrawAppointments(cache, viewInfo);
		}
		public virtual void DrawBorders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
		}
		public virtual void DrawHeaders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
		}
		protected internal virtual void DrawCellContainers(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
		}
		/// <summary>
		/// Visits every cell of every container. The per-cell hook does nothing by default, so
		/// subclasses supply the actual border drawing.
		/// </summary>
		protected internal virtual void DrawHighlightTodayAdornerBorders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			foreach(SchedulerViewCellContainer container in viewInfo.CellContainers)
				DrawHighlightTodayContainerAdornerBordersCore(cache, viewInfo, container);
		}
		protected virtual void DrawHighlightTodayContainerAdornerBordersCore(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container) {
			foreach(BorderObjectViewInfo cell in container.Cells)
				DrawHighlightTodayCellAdornerBordersCore(cache, viewInfo, cell);
		}
		protected virtual void DrawHighlightTodayCellAdornerBordersCore(GraphicsCache cache, SchedulerViewInfoBase viewInfo, BorderObjectViewInfo cell) {
		}
		protected internal virtual void DrawMoreButtons(SchedulerViewInfoBase viewInfo, GraphicsCache cache) {
			if(!CanDrawMoreButtons(viewInfo))
				return;
			// The Select is lazy, so the dictionary is enumerated inside the callee while this
			// lock is still held.
			foreach(SchedulerViewCellContainer container in viewInfo.CellContainers) { 
				Dictionary<TimeIntervalWrapper, MoreButton[]> dict = container.MoreButtons;
				lock (dict) {
					DrawMoreButtons(cache, container, dict.Select<KeyValuePair<TimeIntervalWrapper, MoreButton[]>, MoreButton[]>(item => { return item.Value; }));
				}
			}
		}
		/// <summary>
		/// Views that render through the adorner layer draw only during the adorner pass. Other
		/// views follow SuppressDrawNavigationButtons, the same flag that gates the navigation
		/// buttons.
		/// </summary>
		protected bool CanDrawMoreButtons(SchedulerViewInfoBase viewInfo) {
			SchedulerViewBase view = viewInfo.View;
			if(view.SupportsAdornerLayerRender) {
				if(!view.InAdornerLayerRendering)
					return false;
			}
			else {
				if(view.SuppressDrawNavigationButtons)
					return false;
			}
			return true;
		}
		internal void DrawMoreButtons(GraphicsCache cache, SchedulerViewCellContainer container, IEnumerable<MoreButton[]> moreButtonsSet) {
			// In relative layout, button positions are relative to the container content. For
			// example, with ContentBounds.Y = 40, a button at y = 10 lands at y = 50, and the
			// clipper's maximum bounds move by the same amount.
			if(container.AppointmentLayoutMode == AppointmentLayoutMode.Relative) {
				cache.TranslateTransform(0, container.ContentBounds.Y, MatrixOrder.Prepend);
				IntersectClipper.OffsetMaximumBounds(cache, 0, container.ContentBounds.Y);
			}
			try {
				foreach(MoreButton[] moreButtons in moreButtonsSet)
					DrawMoreButtonsCore(cache, moreButtons);
			}
			finally {
				// The finally block undoes the shift with the negated offset, so later drawing is
				// not displaced even if a button throws.
				if(container.AppointmentLayoutMode == AppointmentLayoutMode.Relative) {
					cache.TranslateTransform(0, -container.ContentBounds.Y, MatrixOrder.Prepend);
					IntersectClipper.OffsetMaximumBounds(cache, 0, -container.ContentBounds.Y);
				}
			}
		}
		protected virtual void DrawMoreButtonsCore(GraphicsCache cache, MoreButton[] moreButtons) {
			// Entries equal to MoreButton.Empty mark slots with nothing to draw.
			for(int i = moreButtons.Length, j = 0; j < i; j++) {
				if(moreButtons[j] != MoreButton.Empty)
					MoreButtonPainter.Draw(cache, moreButtons[j]);
			}
		}
		protected virtual void DrawMoreButtonsCore(GraphicsCache cache, MoreButtonCollection moreButtons) {
			// Locks the collection so that its count and items stay consistent while it is being
			// iterated.
			lock(moreButtons) {
			   for(int i = moreButtons.Count, j = 0; j < i; j++) {
				if(moreButtons[j] != MoreButton.Empty)
					MoreButtonPainter.Draw(cache, moreButtons[j]);
				}
			}
		}
		/// <summary>
		/// Uses the same adorner-layer and suppression gating as CanDrawMoreButtons. The collection
		/// is locked while each button is passed to NavigationButtonPainter with the control.
		/// </summary>
		protected internal virtual void DrawNavigationButtons(GraphicsCache cache, SchedulerViewInfoBase viewInfo, NavigationButtonCollection navigationButtons, SchedulerControl control) {
			if(viewInfo.View.SupportsAdornerLayerRender) {
				if(!viewInfo.View.InAdornerLayerRendering)
					return;
			}
			else {
				if(viewInfo.View.SuppressDrawNavigationButtons)
					return;
			}
			lock (navigationButtons) {
				for(int i = navigationButtons.Count, j = 0; j < i; j++) {
					NavigationButtonPainter.Draw(cache, navigationButtons[j], control);
				}
			}
		}
		public virtual void DrawViewAndScrollBarSeparator(GraphicsCache cache, Rectangle bounds) {
		}
		protected virtual bool ShouldDrawCellStatus(SchedulerViewCellBase cell) {
			return true;
		}
		#endregion
		#region AppointmentStatus
		/// <summary>
		/// By default every cell is visible. Returning -1 makes DrawCellStatusesCore skip the whole
		/// container.
		/// </summary>
		protected virtual int GetFirstVisibleIndex(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer column) {
			return 0;
		}
		protected virtual int GetLastVisibleIndex(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer column) {
			return column.Cells.Count - 1;
		}
		/// <summary>
		/// Uses the view's current scroll offset.
		/// </summary>
		protected virtual void DrawCellStatusesCore(SchedulerBrushCache brushCache, GraphicsCache cache, SchedulerViewInfoBase viewInfo, IEnumerable<AppointmentViewInfo> appointments, TimeInterval containerInterval) {
			DrawCellStatusesCore(brushCache, cache, viewInfo, viewInfo.ScrollOffset, appointments, containerInterval);
		}
		protected virtual void DrawCellStatusesCore(SchedulerBrushCache brushCache, GraphicsCache cache, SchedulerViewInfoBase viewInfo, int scrollOffset, IEnumerable<AppointmentViewInfo> appointments, TimeInterval containerInterval) {
			// The outer clip is saved once and restored at the end. Each column's clip is restored
			// on both the skip path and the normal path, so the clips never stack up.
			GraphicsClipState oldClipState = cache.ClipInfo.SaveClip();
			for(int j = 0; j < viewInfo.CellContainers.Count; j++) {
				SchedulerViewCellContainer column = viewInfo.CellContainers[j];
				GraphicsClipState clip = cache.ClipInfo.SaveAndSetClip(column.ClipBounds);
				int lastVisibleIndex = GetLastVisibleIndex(viewInfo, column);
				int firstVisibleIndex = GetFirstVisibleIndex(viewInfo, column);
				if(firstVisibleIndex == -1) {
					cache.ClipInfo.RestoreClipRelease(clip);
					continue;
				}
				for(int i = firstVisibleIndex; i <= lastVisibleIndex; i++) {
					SchedulerViewCellBase cell = column.Cells[i];
					// The offset must be set before ScrollBounds is read, because the visibility
					// test below uses the scrolled position.
					cell.ScrollOffset = scrollOffset;
					// Cells lying entirely outside the maximum clip bounds are skipped.
					if(!cache.ClipInfo.MaximumBounds.Contains(cell.ScrollBounds) && !cache.ClipInfo.MaximumBounds.IntersectsWith(cell.ScrollBounds))
						continue;
					// Only cells whose interval lies wholly inside the container interval are
					// filled.
					if(containerInterval.Contains(cell.Interval)) 
						DrawCellStatusCore(brushCache, cache, viewInfo, appointments, cell);
				}
				cache.ClipInfo.RestoreClipRelease(clip);
			}
			cache.ClipInfo.RestoreClipRelease(oldClipState);
		}
		internal virtual void DrawTabAreaCorners(GraphicsCache cache, SchedulerViewInfoBase viewInfo) { }
		/// <summary>
		/// Among appointments on the cell's resource whose interval covers the cell, the one with
		/// the strictly highest rank wins, and ties keep the earlier one. For example, Tentative
		/// (2) then Busy (3) picks Busy, and a later Busy does not replace it. OutOfOffice is the
		/// top rank, so the loop stops once it is found. Ranks start at 0, so a rank-0 appointment
		/// is never chosen.
		/// </summary>
		protected void DrawCellStatusCore(SchedulerBrushCache brushCache, GraphicsCache cache, SchedulerViewInfoBase viewInfo, IEnumerable<AppointmentViewInfo> appointments, SchedulerViewCellBase cell) {
			if(!ShouldDrawCellStatus(cell))
				return;
			AppointmentViewInfo appointmentViewInfo = null;
			int priority = 0;
			foreach(AppointmentViewInfo item in appointments) {
				if(item.Resource != cell.Resource)
					continue;
				if(!item.AppointmentInterval.Contains(cell.Interval)) 
					continue;
				int statusTypePriority = GetStatusTypePriority(item.Status.Type);
				if(statusTypePriority <= priority)
					continue;
				priority = statusTypePriority;
				appointmentViewInfo = item;
				if(appointmentViewInfo.Status.Type == AppointmentStatusType.OutOfOffice)
					break;
			}
			if(appointmentViewInfo != null && appointmentViewInfo.Status.Type != AppointmentStatusType.Free) {
				AppointmentStatusType statusType = appointmentViewInfo.Status.Type;
				Color color =  appointmentViewInfo.GetAppointmentColor(viewInfo);
				// The brush comes from the cache keyed by both colour and status type, so
				// different statuses can fill the same colour differently.
				cache.FillRectangle(brushCache.GetBrush(color, statusType), cell.ScrollContentBounds);
			}
		}
		/// <summary>
		/// Ties go to the first argument. For example, Busy and Busy returns type1, and Tentative
		/// against OutOfOffice returns OutOfOffice.
		/// </summary>
		protected AppointmentStatusType GetMorePriorityStatusType(AppointmentStatusType type1, AppointmentStatusType type2) {
			int priority1 = GetStatusTypePriority(type1);
			int priority2 = GetStatusTypePriority(type2);
			if(priority2 <= priority1)
				return type1;
			return type2;
		}
		/// <summary>
		/// Ranks run from 4 for OutOfOffice down to 1 for WorkingElsewhere. Any type not listed,
		/// such as Free, ranks 0.
		/// </summary>
		int GetStatusTypePriority(AppointmentStatusType type) {
			switch(type) {
				case AppointmentStatusType.OutOfOffice:
					return 4;
				case AppointmentStatusType.Busy:
					return 3;
				case AppointmentStatusType.Tentative:
					return 2;
				case AppointmentStatusType.WorkingElsewhere:
					return 1;
			}
			return 0;
		}
		#endregion
	}
}
