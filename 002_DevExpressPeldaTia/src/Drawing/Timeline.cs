/*
 * Represents one timeline row laid out by a TimelineViewInfo, either for a single resource or for
 * a resource category. Both constructors take the scroll info from the view info and switch to
 * relative appointment layout when per-pixel auto-height scrolling is on. Setting different bounds
 * clears IsCalculated so the layout is computed again, and the work-time calculator is built from
 * the view's inner view and the timeline's work days.
 */
#region Using Directives

using System;
using DevExpress.PeldaTia;
using DevExpress.Skins;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
using System.Drawing;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region Timeline
	public class Timeline : TimelineBase {
		public Timeline(TimelineViewInfo viewInfo, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(viewInfo, resource, interval, colorSchema) {
			Initialize(viewInfo);
		}
		/// <summary>
		/// A category is reduced to its selected resource for the base constructor before any
		/// category check is made.
		/// </summary>
		public Timeline(TimelineViewInfo viewInfo, ResourceCategory resourceCategory, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(viewInfo, resourceCategory.SelectedResource, interval, colorSchema) {
			Initialize(viewInfo);
			// The category is stored only when a category shows the appointments of all its
			// resources. Otherwise the timeline carries just the category's selected resource.
			if(this.ViewInfo.View.Control.OptionsView.ResourceCategories.AppointmentDisplayMode == AppointmentDisplayMode.AllResources)
				this.ResourceCategory = resourceCategory;
		}
		public override Rectangle Bounds {
			get { return base.Bounds; }
			set {
				// Equal bounds return early, so reassigning the same rectangle keeps the already
				// calculated layout.
				if(Bounds.Equals(value))
					return;
				base.Bounds = value;
				IsCalculated = false;
			}
		}
		void Initialize(TimelineViewInfo viewInfo) {
			// A null view info leaves ScrollInfo null and keeps the default appointment layout
			// mode.
			ScrollInfo = viewInfo != null ? viewInfo.PerPixelScrollInfo : null;
			if(viewInfo == null || !viewInfo.IsPerPixelAutoHeightScroll)
				return;
			AppointmentLayoutMode = DevExpress.PeldaTia.Drawing.AppointmentLayoutMode.Relative;
		}
		/// <summary>
		/// This cast throws if TimelineSupport holds anything other than a TimelineViewInfo.
		/// </summary>
		internal TimelineViewInfo ViewInfo { get { return (TimelineViewInfo)TimelineSupport; } }
		protected internal override TimelineWorkTimeCalculatorBase CreateWorkTimeCalculator() { return new TimelineWorkTimeCalculator(ViewInfo.View.InnerView, WorkDays); }
	}
	#endregion
}
