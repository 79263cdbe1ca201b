/*
 * Supplies the Gantt-specific parts of the tree list print builder. Each print row info carries
 * the Gantt row and timescale templates plus the chart width and first visible date computed by
 * the navigation controller, and reusable row data is created as Gantt row data.
 */
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt.Native {
	public sealed class GanttPrintingDataTreeBuilder : TreeListPrintingDataTreeBuilder {
		public new GanttView View => (GanttView)base.View;
		public GanttPrintingDataTreeBuilder(
			GanttView view,
			double totalHeaderWidth,
			BandsLayoutBase bandsLayout)
			: base(view, totalHeaderWidth, bandsLayout) { }
		/// <summary>
		/// The grid part is shown unless only the Gantt area is printed or no columns are visible.
		/// </summary>
		internal bool GetShowGridElement() {
			return View.PrintArea != PrintArea.Gantt && VisibleColumns.Count > 0;
		}
		internal override TreeListPrintRowInfo CreatePrintRowInfo() {
			var rowInfo = new GanttPrintRowInfo();
			rowInfo.ShowGridElement = GetShowGridElement();
			rowInfo.ShowAdditionalElement = View.PrintArea != PrintArea.TreeList;
			rowInfo.AdditionalElementTemplate = View.PrintGanttRowTemplate;
			rowInfo.AdditionalElementHeaderTemplate = View.PrintTimescaleTemplate;
			rowInfo.ChartWidth = View.NavigationController.CalculateGanttAreaPrintWidth();
			rowInfo.FirstVisibleDate = View.NavigationController.CalculateGanttAreaPrintFirstVisibleDate();
			return rowInfo;
		}
		protected internal override RowData CreateReusingRowData() {
			return new GanttRowData(this);
		}
	}
}
