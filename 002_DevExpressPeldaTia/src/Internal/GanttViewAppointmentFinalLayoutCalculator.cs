/*
 * Adds Gantt-specific behaviour to the fixed-height timeline final layout calculator. It reads the
 * stretch settings and vertical spacing from the Gantt view's display options rather than the
 * timeline's. After the base final layout, scroll-bar updating and dependency layout are handed to
 * the view's thread manager. When the painter caches skin element infos, the foreground colour can
 * also be adjusted.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.DalratraEditors;
using DevExpress.Utils.DPI;

namespace DevExpress.PeldaTia.Internal {
	internal class GanttViewAppointmentFinalLayoutCalculator : TimelineViewAppointmentFinalLayoutCalculator {
		public GanttViewAppointmentFinalLayoutCalculator(SchedulerViewInfoBase viewInfo, GraphicsCache cache)
			: base(viewInfo, cache) {
		}
		protected override bool StretchAppointments { get { return GanttView.AppointmentDisplayOptions.StretchAppointments; } }
		protected override StretchAppointmentsMode StretchAppointmentsMode { get { return GanttView.AppointmentDisplayOptions.StretchAppointmentsMode; } }
		protected override int AppointmentVerticalInterspacing { get { return GanttView.AppointmentDisplayOptions.InnerAppointmentVerticalInterspacing; } }
		GanttView GanttView { get { return ViewInfo.View as GanttView; } }
		/// <summary>
		/// The scroll-bar update is queued before base.AfterFinalLayoutCalculation and the
		/// dependency layout after it. Neither is queued when GanttView.ViewInfo is null.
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
			// The colour adjustment happens only on the caching path, so returning here also skips
			// it.
			if (!Painter.ShouldCacheSkinElementInfos)
				return;
			viewInfo.CachedSkinElementInfos = Painter.PrepareSkinElementInfoCache(viewInfo, ViewInfo.View.Control.ColoredSkinElementCache);
			if (GetAdjustForeColor()) 
				viewInfo.AutoAdjustForeColor(Painter);
		}
		/// <summary>
		/// Auto means the painter decides; None means no adjustment. Null options mean no
		/// adjustment.
		/// </summary>
		bool GetAdjustForeColor() {
			if (ViewInfo.AppointmentDisplayOptions == null)
				return false;
			if (ViewInfo.AppointmentDisplayOptions.AutoAdjustForeColor == AdjustColorMode.Auto)
				return Painter.CanAdjustForeColor;
			// Modes other than Auto and None always enable the adjustment.
			return ViewInfo.AppointmentDisplayOptions.AutoAdjustForeColor != AdjustColorMode.None;
		}
	}
}
