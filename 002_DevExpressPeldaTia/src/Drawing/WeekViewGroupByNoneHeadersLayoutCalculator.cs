/*
 * Lays out week-view headers when nothing is grouped. The only headers it builds are date headers
 * for the empty resource, with no sub-level headers and no group separators, and both layout
 * passes are empty.
 */
using System.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Services.Implementation;
namespace DevExpress.PeldaTia.Drawing
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class WeekViewGroupByNoneHeadersLayoutCalculator : WeekViewGroupHeadersLayoutCalculator
	{
		public WeekViewGroupByNoneHeadersLayoutCalculator(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) : 
			base(cache, viewInfo, painter)
		{
		}
		/// <summary>
		/// Top-level headers are read back from the preliminary layout result's date headers, so
		/// they are whatever the preliminary pass stored there.
		/// </summary>
		protected override SchedulerHeaderCollection TopLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.DateHeaders; } }
		protected override SchedulerHeaderCollection SubLevelHeaders { get { return ViewInfo.PreliminaryLayoutResult.ResourceHeaders; } }
		/// <summary>
		/// Left empty, like ReCalcLayout, so no header bounds are computed in this layout.
		/// </summary>
		public override void CalcLayout(Rectangle bounds)
		{
		}
		protected internal override void ReCalcLayout(Rectangle bounds)
		{
		}
		protected internal override SchedulerHeaderCollection CreateTopLevelHeaders()
		{
			// Date headers are built against the empty resource with no container borders, so none
			// of them is tied to a particular resource.
			return CreateDateHeaders(DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty, null, SchedulerContainerBorders.None, true);
		}
		protected override SchedulerHeaderCollection CreateGroupSeparators()
		{
			// An empty collection means nothing is drawn between groups in the ungrouped case.
			return new SchedulerHeaderCollection();
		}
		protected internal override SchedulerHeaderCollection CreateSubLevelHeaders()
		{
			return new SchedulerHeaderCollection();
		}
	}
}
