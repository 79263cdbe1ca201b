/*
 * Adds Gantt-specific behaviour to the timeline auto-height final layout calculator. Spacing and
 * minimum and maximum heights come from the Gantt view's display options. After the base final
 * layout runs, scroll-bar updating and dependency layout are handed to the view's thread manager.
 * When the painter caches skin element infos, the foreground colour can also be adjusted according
 * to AutoAdjustForeColor.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.Utils.DPI;

namespace DevExpress.PeldaTia.Internal {
	internal class GanttViewAppointmentAutoHeightFinalLayoutCalculator : TimelineViewAppointmentAutoHeightFinalLayoutCalculator {
		public GanttViewAppointmentAutoHeightFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache) : base(viewInfo, cache) {
		}
		protected override int AppointmentVerticalInterspacing { get { return GanttView.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing; } }
		protected override int AppointmentMinHeight { get { return GanttView.AppointmentDisplayOptions.AppointmentMinHeight; } }
		protected override int AppointmentMaxHeight { get { return GanttView.AppointmentDisplayOptions.AppointmentMaxHeight; } }
		GanttView GanttView { get { return ViewInfo.View as GanttView; } }
		/// <summary>
		/// The scroll-bar update is queued before the base work runs, and the dependency layout is
		/// queued after it. Both steps are skipped when the Gantt view has no view info.
		/// </summary>
		protected override void AfterFinalLayoutCalculation() {
			GanttViewInfo ganttViewInfo = GanttView.ViewInfo;
			if (ganttViewInfo != null)
				GanttView.ThreadManager.WhenAllRunningThreadsFinish<GanttViewInfo>(vi => vi.UpdateContainerScrollBars(), ganttViewInfo);
			base.AfterFinalLayoutCalculation();
			if (ganttViewInfo != null)
				GanttView.ThreadManager.WhenAllRunningThreadsFinish(() => ganttViewInfo.ExecuteDependenciesLayoutCalculator());
		}
		internal override void CacheAppointmentViewInfosSkinElementInfo(AppointmentViewInfo viewInfo) {
			// If the painter does not cache skin element infos, the foreground colour is not
			// adjusted either.
			if (!Painter.ShouldCacheSkinElementInfos)
				return;
			viewInfo.CachedSkinElementInfos = Painter.PrepareSkinElementInfoCache(viewInfo, ViewInfo.View.Control.ColoredSkinElementCache);
			if (GetAdjustForeColor())
				viewInfo.AutoAdjustForeColor(Painter);
		}
		/// <summary>
		/// Auto defers to the painter's ability; None means no adjustment.
		/// Without display options, no adjustment is made.
		/// </summary>
		bool GetAdjustForeColor() {
			if (ViewInfo.AppointmentDisplayOptions == null)
				return false;
			if (ViewInfo.AppointmentDisplayOptions.AutoAdjustForeColor == AdjustColorMode.Auto)
				return Painter.CanAdjustForeColor;
			// Any mode other than Auto and None turns the adjustment on, whatever the painter
			// reports.
			return ViewInfo.AppointmentDisplayOptions.AutoAdjustForeColor != AdjustColorMode.None;
		}
	}
}
