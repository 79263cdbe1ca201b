/*
 * Abstract base for year-view cell layout calculators that work with a list of single-month view
 * infos. CalcLayout first runs the subclass's month layout for the given bounds and then appends
 * the preliminary layout result's cell containers to the view info. Because of that order, the
 * preliminary result must be complete by the time CalcMonthsLayout returns. Months starts empty
 * and is filled by subclasses.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerYearBasedViewCellsLayoutCalculator (abstract class)
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class SchedulerYearBasedViewCellsLayoutCalculator : SchedulerViewCellsLayoutCalculator {
		protected SchedulerYearBasedViewCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
			Months = new List<SingleMonthViewInfo>();
		}
		#region Properties
		/// <summary>
		/// The cast throws if the painter is not a SingleMonthPainter.
		/// </summary>
		internal SingleMonthPainter ContainerPainter { get { return (SingleMonthPainter)Painter; } }
		#endregion
		#region ViewInfo
		protected internal new YearViewInfo ViewInfo { get { return (YearViewInfo)base.ViewInfo; } }
		#endregion
		internal List<SingleMonthViewInfo> Months { get; }
		public override void CalcLayout(Rectangle bounds) {
			CalcMonthsLayout(bounds);
			ViewInfo.CellContainers.AddRange(ViewInfo.PreliminaryLayoutResult.CellContainers);
		}
		public abstract void CreateMonths();
		public abstract void CalcMonthsLayout(Rectangle bounds);
		/// <summary>
		/// Returns one anchor rectangle per header, in header order; an empty collection gives an
		/// empty array.
		/// </summary>
		protected internal virtual Rectangle[] GetAnchorBounds(SchedulerHeaderCollection headers) {
			int count = headers.Count;
			Rectangle[] result = new Rectangle[count];
			for (int i = 0; i < count; i++) {
				result[i] = headers[i].AnchorBounds;
			}
			return result;
		}
	}
	#endregion
}
