using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace DevExpress.PeldaTia.Drawing {
	public class WinNavigationButtonCalculator : NavigationButtonCalculator {
		public WinNavigationButtonCalculator(SchedulerControl control, SchedulerViewInfoBase viewInfo) : base(control.InnerControl, control.InnerControl.ActiveView) {
			this.Control = control;
			this.ViewInfo = viewInfo;
		}
		protected internal SchedulerControl Control { get; }
		protected internal SchedulerViewInfoBase ViewInfo { get; }
		/// <summary>
		/// Builds placeholder pairs for every visible resource before appointments are examined, so
		/// buttons can show while the full calculation runs. Returns null when buttons cannot be
		/// shown at all.
		/// </summary>
		internal PrevNextAppointmentIntervalPairCollection CalculatePreliminary(PrevNextAppointmentIntervalPairCollection prevResult) {
			if (!CanShowNavigationButtons())
				return null;
			NavigationButtonsDataCriteriaCalculator criteriaCalculator = CreateCriteriaCalculator();
			// An empty appointment collection and Always visibility are passed so every resource
			// yields a pair, whatever its appointments.
			ResourcePredicatePairCollection pairs = criteriaCalculator.Calculate(View.VisibleResources, View.FilteredResources, new AppointmentBaseCollection(), NavigationButtonVisibility.Always);
			PrevNextAppointmentIntervalPairCollection preliminaryResult = new PrevNextAppointmentIntervalPairCollection();
			foreach (ResourceAppointmentsPredicatePair pair in pairs) {
				var prevPair = prevResult?.Find(x => x.Resource == pair.Resource);
				// Intervals and visibility carry over from the previous result for the same
				// resource; a resource new to this pass gets null intervals and is visible only
				// when the actual setting is Always.
				PrevNextAppointmentIntervalPair preliminaryPair = new PrevNextAppointmentIntervalPair(pair.Resource, prevPair?.PrevAppointmentInterval, prevPair?.NextAppointmentInterval) {
					PrevVisible = prevPair?.PrevVisible ?? CalculateActualNavigationButtonVisibility() == NavigationButtonVisibility.Always,
					NextVisible = prevPair?.NextVisible ?? CalculateActualNavigationButtonVisibility() == NavigationButtonVisibility.Always
				};
				preliminaryResult.Add(preliminaryPair);
			}
			return preliminaryResult;
		}
		/// <summary>
		/// Updates the preliminary pairs in place and returns that same collection. On cancellation
		/// it is returned part-way, so some pairs may still hold their preliminary values.
		/// </summary>
		public override PrevNextAppointmentIntervalPairCollection Calculate(PrevNextAppointmentIntervalPairCollection preliminaryResult, System.Threading.CancellationToken token) {
			if (!CanShowNavigationButtons())
				return preliminaryResult;
			AppointmentBaseCollection visibleAppointments = GetVisibleAppointments();
			NavigationButtonsDataCriteriaCalculator criteriaCalculator = CreateCriteriaCalculator();
			NavigationButtonVisibility navigationButtonVisibility = CalculateActualNavigationButtonVisibility();
			ResourcePredicatePairCollection pairs = criteriaCalculator.Calculate(View.VisibleResources, View.FilteredResources, visibleAppointments, navigationButtonVisibility);
			PrevNextAppointmentIntervalPairCollection targetPairs;
			// No criteria pairs means no resource can navigate, so every button is hidden and the
			// intervals are left as they were.
			if (pairs.Count <= 0) {
				foreach (PrevNextAppointmentIntervalPair pair in preliminaryResult) {
					if (token.IsCancellationRequested)
						break;
					pair.PrevVisible = false;
					pair.NextVisible = false;
				}
				return preliminaryResult;
			}
			targetPairs = CalculatePairs(pairs, token);
			// A cancelled pair calculation may be incomplete, so its result is not merged.
			if (token.IsCancellationRequested)
				return preliminaryResult;
			foreach (PrevNextAppointmentIntervalPair pair in preliminaryResult) {
				if (token.IsCancellationRequested)
					return preliminaryResult;
				// A resource absent from the target pairs, or a null target collection, gives null
				// intervals, which hides both buttons in the automatic mode.
				var otherPair = targetPairs?.Find(x => x.Resource == pair.Resource);
				NavigationButtonVisibility navigationButtonVisibilityCurrent = CalculateActualNavigationButtonVisibility();
				if (navigationButtonVisibilityCurrent == NavigationButtonVisibility.Never) {
					pair.PrevVisible = false;
					pair.NextVisible = false;
				}
				else if (navigationButtonVisibilityCurrent == NavigationButtonVisibility.Always) {
					pair.PrevVisible = true;
					pair.NextVisible = true;
				}
				else {
					// In the remaining mode a button shows only when an appointment interval
					// exists in that direction.
					pair.PrevVisible = otherPair?.PrevAppointmentInterval != null;
					pair.NextVisible = otherPair?.NextAppointmentInterval != null;
				}
				// The intervals are copied in every mode, so with Always a button can be visible
				// while its interval is null.
				pair.NextAppointmentInterval = otherPair?.NextAppointmentInterval;
				pair.PrevAppointmentInterval = otherPair?.PrevAppointmentInterval;
			}
			return preliminaryResult;
		}
		protected internal override bool CanShowNavigationButtons() {
			if (base.CanShowNavigationButtons()) return true;
			return false;
		}
		protected internal override AppointmentBaseCollection GetVisibleAppointments() {
			return Control.AppointmentChangeHelper.GetActualVisibleAppointments(ViewInfo.View.LayoutContext.GetAllAppointments());
		}
		protected internal override bool UseGroupByNoneCriteriaCalculator() {
			SchedulerViewBase view = ViewInfo.View;
			return view.ActualGroupType == SchedulerGroupType.None;
		}
		protected override int GetAppointmentsCount() {
			SchedulerViewBase view = ViewInfo.View;
			return view.LayoutContext.GetAllAppointments().Count;
		}
	}
	/// <summary>
	/// Draws only the separator under the navigation bar; it is suppressed entirely when group
	/// support is enabled.
	/// </summary>
	public class DateNavigationBarPainter : ViewPainterBase {
		public DateNavigationBarPainter(bool enableGroupSupport) : base(false) {
			EnableGroupSupport = enableGroupSupport;
		}
		public Color BackColor { get { return GetBackColor(); } }
		public Color ForeColor { get { return GetForeColor(); } }
		public Color SeparatorLineColor { get { return GetSeparatorLineColor(); } }
		public virtual int StatusLineWidth { get { return 1; } }
		public virtual int VerticalOffset { get { return 0; } }
		public virtual bool ShowBottomLineOnTimeRuler { get { return !EnableGroupSupport; } }
		public virtual bool ShowBottomLine { get { return !EnableGroupSupport; } }
		protected bool EnableGroupSupport { get; }
		public virtual void Draw(GraphicsCache cache, DateNavigationBarViewInfo viewInfo) {
			if (!ShowBottomLine || !viewInfo.Visible)
				return;
			List<Rectangle> bottomLineBounds = viewInfo.BottomLineBounds;
			int lineWidth = ScaleDPI.ScaleVertical(DateNavigationBarViewInfo.BottomLineHeight);
			// Lowers the line by the scaled width beyond one pixel so a thicker pen stays below
			// the content; with width 2 the line sits one pixel under ContentBounds.Bottom.
			int bottomLineY = viewInfo.ContentBounds.Bottom + (lineWidth - 1);
			// Paints over the full content width in the background colour first, so the separator
			// is then drawn only over the segments in BottomLineBounds.
			if (!viewInfo.ShowLineOnTimeRuler) {
				Rectangle bounds = viewInfo.ContentBounds;
				Pen backgroundPen = cache.GetPen(BackColor, lineWidth);
				cache.DrawLine(backgroundPen, new Point(bounds.Left - VerticalOffset, bottomLineY),
					new Point(bounds.Right + VerticalOffset, bottomLineY));
			}
			Pen registerPen = cache.GetPen(SeparatorLineColor, lineWidth);
			foreach (Rectangle item in bottomLineBounds)
				cache.DrawLine(registerPen, new Point(item.Left - VerticalOffset, bottomLineY),
							   new Point(item.Right - 1 + VerticalOffset, bottomLineY));
		}
		protected virtual Color GetBackColor() {
			return SystemColors.Control;
		}
		protected virtual Color GetForeColor() {
			return SystemColors.ControlText;
		}
		protected virtual Color GetSeparatorLineColor() {
			return SystemColors.ControlDark;
		}
	}
	public class DateNavigationBarViewInfo {
		public const int BottomLineHeight = 1;
		public DateNavigationBarViewInfo() {
			this.BottomLineBounds = new List<Rectangle>();
		}
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public string Caption { get; set; }
		public string BackButtonCaption { get; set; }
		public string ForwardButtonCaption { get; set; }
		public string TodayButtonCaption { get; set; }
		public Rectangle ContentBounds { get; set; }
		public bool Visible { get; internal set; }
		public bool ShowTodayButton { get; set; }
		public bool ShowNavigationButtons { get; set; }
		public bool ShowViewSelectorButton { get; set; }
		public CalendarButtonOptions CalendarButtonOptions { get; set; } = new CalendarButtonOptions();
		internal Rectangle Bounds { get; set; }
		internal List<Rectangle> BottomLineBounds { get; set; }
		internal bool ShowLineOnTimeRuler { get; set; }
		/// <summary>
		/// Rebuilds the segment list from scratch each call. In a day view with cell containers and
		/// no time-ruler line, the segment spans the containers at the top of the cell area;
		/// otherwise it is one scaled-pixel strip at the bottom of the bar.
		/// </summary>
		internal void CalculateBottomLineBounds(SchedulerViewInfoBase viewInfo, Rectangle scrollBarBounds) {
			BottomLineBounds.Clear();
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			if (dayViewInfo != null && !ShowLineOnTimeRuler && dayViewInfo.CellContainers.Count > 0) {
				// In right-to-left layouts the last container is leftmost, so the span runs from
				// its left edge to the first container's right edge.
				if (dayViewInfo.View.Control.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
					BottomLineBounds.Add(Rectangle.FromLTRB(
						dayViewInfo.CellContainers[dayViewInfo.CellContainers.Count - 1].Bounds.Left,
						dayViewInfo.CellContainerBounds.Top,
						dayViewInfo.CellContainers[0].Bounds.Right,
						dayViewInfo.CellContainerBounds.Top));
				else
					BottomLineBounds.Add(Rectangle.FromLTRB(
						dayViewInfo.CellContainers[0].Bounds.Left,
						dayViewInfo.CellContainerBounds.Top,
						dayViewInfo.CellContainers[dayViewInfo.CellContainers.Count - 1].Bounds.Right,
						dayViewInfo.CellContainerBounds.Top));
				// A visible date-time scroll bar gets its own segment along its top edge.
				if (dayViewInfo.DateTimeScrollBarVisible)
					BottomLineBounds.Add(RectUtils.GetTopSideRect(scrollBarBounds, viewInfo.ScaleDPI.ScaleVertical(1)));
			}
			else
				BottomLineBounds.Add(RectUtils.GetBottomSideRect(this.Bounds, viewInfo.ScaleDPI.ScaleVertical(1)));
		}
	}
}
