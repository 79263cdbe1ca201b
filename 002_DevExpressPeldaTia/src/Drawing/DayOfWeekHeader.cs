/*
 * A header for one day of the week, fixed at construction, that reports hits as a day-of-week
 * element and passes custom drawing to the day-of-week event. It never takes part in today
 * highlighting.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Services.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region DayOfWeekHeader
	public class DayOfWeekHeader : SchedulerNoWrappedHeader, IDayOfWeekHeaderCaptionServiceObject {
		DayOfWeek dayOfWeek;
		public DayOfWeekHeader(BaseHeaderAppearance appearance, DayOfWeek dayOfWeek)
			: base(appearance) {
			this.dayOfWeek = dayOfWeek;
		}
		[
		Description("Gets the day of the week, associated with the current DayOfWeekHeader")
		]
		public DayOfWeek DayOfWeek { get { return dayOfWeek; } }
		[
		Description("Gets a value identifying the type of the visual element located under the test point.")
		]
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.DayOfWeek; } }
		protected internal override bool AllowAbbreviatedCaption { get { return true; } }
		/// <summary>
		/// customDrawProvider is dereferenced without a check, so callers must pass one. Cache is
		/// cleared in finally even if the handler throws.
		/// </summary>
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(this, this.Bounds, defaultDrawDelegate);
				customDrawProvider.RaiseCustomDrawDayOfWeekHeader(e);
				return e.Handled;
			}
			finally {
				Cache = null;
			}
		}
		protected override SchedulerHeader CreateCloneInstance() {
			// The clone shares this header's Appearance object and keeps its day.
			return new DayOfWeekHeader(Appearance, DayOfWeek);
		}
		/// <summary>
		/// Returns false for every view, so these headers are never highlighted as today.
		/// </summary>
		protected override bool CalcCanHighlightToday(SchedulerViewBase view) {
			return false;
		}
	}
	#endregion
}
