using System;
using System.Windows;
using DevExpress.DalratraPrinting.DataNodes;

namespace DevExpress.Garsator.Gantt.Native {
	sealed partial class GanttPageManagerPrintingNode {
		/// <summary>
		/// Walks the printed rows from the builder's root container; skipped nodes come from the
		/// view's print date range.
		/// </summary>
		public GanttPageManagerPrintingNode(GanttPrintingDataTreeBuilder treeBuilder, IDataNode parent, Size pageSize, PrintWholeGanttInfo ganttPrintInfo)
			: base(treeBuilder, parent, 0) {
			this.pageSize = pageSize;
			this.ganttPrintInfo = ganttPrintInfo;
			pageSizeWithoutHeaders = new Lazy<Size>(() => CalculateAvailablePageSize(pageSize));
			rowDataCache = new RowDataCache(() => treeBuilder.CreateReusingRowData());
			skipNode = SkipNode(treeBuilder.View);
			connectorDataMap = PrintConnectorDataMap.Seed(treeBuilder.RootNodeContainer, treeBuilder.View, skipNode);
			rowEnumerator = new EnumeratorWithFinish(new DevExpress.Garsator.Grid.Native.VirtualItemsEnumerator(treeBuilder.RootNodeContainer));
		}
	}
}
