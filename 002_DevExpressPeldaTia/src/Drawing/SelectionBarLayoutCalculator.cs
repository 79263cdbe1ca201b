using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SelectionBarLayoutCalculator
	/// <summary>
	/// Lays out a selection bar: a cell under each anchor header (the headers of the finest time
	/// scale), over the header's interval, its column the header's and its height the bounds'.
	/// </summary>
	public class SelectionBarLayoutCalculator : SchedulerViewLayoutCalculatorBase {
		readonly SchedulerHeaderCollection anchorHeaders;
		public SelectionBarLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter, SchedulerHeaderCollection anchorHeaders)
			: base(cache, viewInfo, painter) {
			this.anchorHeaders = anchorHeaders;
		}
		public SchedulerHeaderCollection AnchorHeaders { get { return anchorHeaders; } }
		/// <summary>The bar laid out, or null before CalcLayout.</summary>
		public SelectionBar SelectionBar { get; private set; }
		public override void CalcLayout(Rectangle bounds) {
			SelectionBar bar = new SelectionBar(View.GetResourceColorSchema(DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty, 0));
			bar.Bounds = bounds;
			foreach (SchedulerHeader header in anchorHeaders) {
				SelectionBarCell cell = new SelectionBarCell();
				cell.Interval = header.Interval;
				cell.Resource = header.Resource;
				cell.Bounds = Rectangle.FromLTRB(header.Bounds.Left, bounds.Top, header.Bounds.Right, bounds.Bottom);
				cell.ColorSchema = bar.ColorSchema;
				cell.Appearance.BackColor = bar.ColorSchema.Cell;
				cell.Appearance.BorderColor = bar.ColorSchema.CellBorderDark;
				cell.SelectionAppearance.BackColor = SystemColors.Highlight;
				cell.SelectionAppearance.BorderColor = bar.ColorSchema.CellBorderDark;
				cell.HasLeftBorder = true;
				bar.Cells.Add(cell);
			}
			SelectionBar = bar;
		}
	}
	#endregion
}
