/*
 * A day header cell in the scheduler, drawn without wrapping, that reports hits as a header cell,
 * allows an abbreviated caption and routes custom drawing to the day header event. The graphics
 * cache is held only while that event runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.ComponentModel;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region DayHeader
	public class DayHeader : SchedulerNoWrappedHeader {
		string captionFormat = string.Empty;
		public DayHeader(BaseHeaderAppearance appearance)
			: base(appearance) {
		}
		public DayHeader() {
		}
		[
		Description("Gets a value identifying the type of the visual element located under the test point.")
		]
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.HeaderCell; } }
		protected internal override bool AllowAbbreviatedCaption { get { return true; } }
		internal string CaptionFormat {
			get { return captionFormat; }
			set { captionFormat = value; }
		}
		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			// Cache is set for the handler's use and cleared in finally, even if the handler
			// throws, so the header keeps no cache after the call.
			Cache = cache;
			try {
				CustomDrawObjectEventArgs e = new CustomDrawObjectEventArgs(this, this.Bounds, defaultDrawDelegate);
				// With a null provider no event is raised, and the result is the Handled value of
				// the unused args.
				if(customDrawProvider != null)
					customDrawProvider.RaiseCustomDrawDayHeader(e);
				return e.Handled;
			}
			finally {
				Cache = null;
			}
		}
		protected internal override string GetActualCaption() {
			// A null or empty Caption becomes a single space, so this never returns an empty
			// string.
			if (!string.IsNullOrEmpty(Caption))
				return Caption;
			else
				return " ";
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new DayHeader();
		}
		protected internal override SchedulerHeaderSimpleContentLayoutCalculator CreateSimpleContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult  preliminaryResult) {
			return base.CreateSimpleContentLayoutCalculator(preliminaryResult);
		}
		/// <summary>
		/// The whole header rectangle is returned, whatever painter is passed.
		/// </summary>
		protected internal override Rectangle GetHighlightTodayTopBorderBounds(BorderObjectPainter painter) {
			return Bounds;
		}
	}
	#endregion
}
