/*
 * Builds the node tree that the printing engine walks to lay out a printed Gantt view. The root
 * yields one child: a grid group node when only the tree list is printed, and otherwise a page
 * manager that splits rows into pages. The page manager pulls rows from its enumerator and
 * measures each one as a row control. It stops a page when the height runs out and records the
 * page's rows and connectors in a per-page connector map. Each finished page becomes a leaf detail
 * node shown through the view's page container template. The enumerator and the row data cache
 * keep their state across pages, so pages must be requested in order.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Printing;
using DevExpress.Garsator.Grid;
using DevExpress.DalratraPrinting.DataNodes;
namespace DevExpress.Garsator.Gantt.Native {
	abstract class GanttPrintingNodeBase : IDataNode {
		protected readonly GanttPrintingDataTreeBuilder treeBuilder;
		public IDataNode Parent { get; }
		public int Index { get; }
		/// <summary>
		/// These nodes never request explicit page breaks.
		/// </summary>
		public bool PageBreakBefore { get { return false; } }
		public bool PageBreakAfter { get { return false; } }
		public abstract bool IsDetailContainer { get; }
		public abstract bool CanGetChild(int index);
		public abstract IDataNode GetChild(int index);
		protected GanttPrintingNodeBase(GanttPrintingDataTreeBuilder treeBuilder, IDataNode parent, int index) {
			this.treeBuilder = treeBuilder;
			Parent = parent;
			Index = index;
		}
	}
	sealed class GanttRootPrintingNode : GanttPrintingNodeBase, IRootDataNode {
		readonly Func<IDataNode> createChildNode;
		public GanttRootPrintingNode(GanttPrintingDataTreeBuilder treeBuilder, Size pageSize, PrintWholeGanttInfo ganttPrintInfo)
			: base(treeBuilder, null, -1) {
			// The child is created on every GetChild call, so the print area is read at that
			// moment.
			createChildNode = () => {
				if(treeBuilder.View.PrintArea == PrintArea.TreeList)
					return new GridGroupRootPrintingNode(treeBuilder, this, pageSize);
				else
					return new GanttPageManagerPrintingNode(treeBuilder, this, pageSize, ganttPrintInfo);
			};
		}
		public override bool IsDetailContainer { get { return false; } }
		/// <summary>
		/// The root has exactly one child, at index 0.
		/// </summary>
		public override bool CanGetChild(int index) {
			return index == 0;
		}
		public override IDataNode GetChild(int index) {
			return createChildNode();
		}
		public int GetTotalDetailCount() {
			return -1;
		}
		/// <summary>
		/// Disposing the root notifies the tree builder.
		/// </summary>
		void IDisposable.Dispose() {
			treeBuilder.OnRootNodeDispose();
		}
	}
	sealed partial class GanttPageManagerPrintingNode : GanttPrintingNodeBase, IVisualGroupNodeFixedFooter {
		const int PageLastRowBottomBorderThickness = 1;
		readonly Size pageSize;
		readonly Lazy<Size> pageSizeWithoutHeaders;
		readonly EnumeratorWithFinish rowEnumerator;
		readonly RowDataCache rowDataCache;
		readonly PrintWholeGanttInfo ganttPrintInfo;
		readonly Func<GanttNode, bool> skipNode;
		PrintConnectorDataMap connectorDataMap;
		/// <summary>
		/// Measuring with infinite size lets the row take its desired height, and the arrange step
		/// makes ActualHeight valid for the page height calculation.
		/// </summary>
		static ContentControl CreateRowPrintControl(RowViewInfo rowViewInfo) {
			var rowPrintControl = new ContentControl() {
				Content = new RowContent() { Content = rowViewInfo.Content },
				ContentTemplate = rowViewInfo.Template
			};
			rowPrintControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			rowPrintControl.Arrange(new Rect(new Point(0, 0), rowPrintControl.DesiredSize));
			return rowPrintControl;
		}
		/// <summary>
		/// Example: a FirstOnPage row with no headers visible and a forced bottom border gets
		/// Thickness(0,1,0,1); with headers visible it gets Thickness(0,0,0,1). A LastOnPage row
		/// always gets a bottom border of 1. Positions other than the four listed throw.
		/// </summary>
		static Thickness GetGanttRowBorderThickness(GanttPrintRowInfo rowInfo, bool forceUseBottomBorder) {
			var topBorderThickness = rowInfo.IsPrintColumnHeadersVisible || rowInfo.IsPrintBandHeadersVisible
						? 0
						: PageLastRowBottomBorderThickness;
			var bottomBorderThickness = forceUseBottomBorder ? PageLastRowBottomBorderThickness : 0;
			switch(rowInfo.RowPosition) {
				case RowPosition.FirstOnPage:
					return new Thickness(0, topBorderThickness, 0, bottomBorderThickness);
				case RowPosition.SecondHeader:
					return new Thickness(0, 0, 0, bottomBorderThickness);
				case RowPosition.LastOnPage:
					return new Thickness(0, 0, 0, PageLastRowBottomBorderThickness);
				case RowPosition.Siblings:
					return new Thickness(0, 0, 0, bottomBorderThickness);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		/// <summary>
		/// Returns null when no print date range is set or when it contains the whole data range.
		/// Otherwise it returns a predicate that skips nodes whose date range does not intersect
		/// the print range.
		/// </summary>
		static Func<GanttNode, bool> SkipNode(GanttView view) {
			var printDateRange = view.PrintDateRange;
			if(printDateRange != null && !printDateRange.Value.Contains(view.NavigationController.DataRange))
				return x => !x.GetDateTimeRange().IntersectsWith(printDateRange.Value, true);
			return null;
		}
		/// <summary>
		/// Example: a page height of 1000 with a header measuring 80 leaves 920. The result is
		/// clamped at 0 when the header is taller than the page.
		/// </summary>
		Size CalculateAvailablePageSize(Size totalPageSize) {
			var headerHeight = GetHeader(false).Return(x => CreateRowPrintControl(x).ActualHeight, () => 0.0);
			return new Size(totalPageSize.Width, Math.Max(0.0, totalPageSize.Height - headerHeight));
		}
		/// <summary>
		/// The constructor advances to the first item so Current is valid at once. Once enumeration
		/// ends, CanMove stays false and the inner enumerator is never advanced again.
		/// </summary>
		sealed class EnumeratorWithFinish {
			readonly DevExpress.Garsator.Grid.Native.VirtualItemsEnumerator enumerator;
			public bool CanMove { get; private set; } = true;
			public EnumeratorWithFinish(DevExpress.Garsator.Grid.Native.VirtualItemsEnumerator enumerator) {
				this.enumerator = enumerator;
				MoveNext();
			}
			public bool MoveNext() {
				return CanMove = CanMove && enumerator.MoveNext();
			}
			public RowNode Current => (RowNode)enumerator.Current;
		}
		/// <summary>
		/// Reuses RowData objects across pages. Reset rewinds the index, so each page reuses the
		/// objects created for earlier pages and the list only grows when a page holds more rows
		/// than any page before it.
		/// </summary>
		sealed class RowDataCache {
			readonly Func<RowData> factory;
			readonly List<RowData> cache = new List<RowData>(32);
			int index;
			public RowDataCache(Func<RowData> factory) {
				this.factory = factory;
			}
			public RowData GetOrAdd() {
				if(index == cache.Count)
					cache.Add(factory());
				return cache[index++];
			}
			public void Reset() {
				index = 0;
			}
		}
		public override bool CanGetChild(int index) {
			// Pages remain while a row template is set and the enumerator has rows left.
			return treeBuilder.PrintRowTemplate != null && rowEnumerator.CanMove;
		}
		public override IDataNode GetChild(int index) {
			return BuildPage(index, ShouldPrintHeaders(index));
		}
		/// <summary>
		/// Headers print only when column headers are enabled, and then either on every page or
		/// only on the first page if PrintHeadersOnFirstPageOnly is set.
		/// </summary>
		bool ShouldPrintHeaders(int pageIndex) {
			return treeBuilder.View.ActualPrintColumnHeaders && (RepeatHeaderEveryPage || pageIndex == 0);
		}
		GanttPagePrintingNode BuildPage(int pageIndex, bool printHeaders) {
			rowDataCache.Reset();
			var rows = new List<ContentControl>();
			// The new map starts where the previous page ended and carries the connectors that are
			// still visible.
			connectorDataMap = connectorDataMap.CreateNextPage();
			var availableRowHeight = printHeaders ? pageSizeWithoutHeaders.Value.Height : pageSize.Height;
			GanttPrintRowInfo rowInfo = null;
			do {
				var rowData = rowDataCache.GetOrAdd(); 
				PrintingNodeHelper.UpdateRowData(rowData, treeBuilder.RootNodeContainer, rowEnumerator.Current);
				var node = ((GanttRowData)rowData).Node();
				// A skipped node still gets a zero-height entry in the map so row indexes stay
				// aligned. The continue statement jumps to the loop condition, so the enumerator
				// still advances.
				if(skipNode?.Invoke(node) == true) {
					connectorDataMap.SkipNode(node);
					continue;
				}
				var tmpRowInfo = (GanttPrintRowInfo) GridPrintingHelper.GetPrintRowInfo(rowData);
				// On a page without headers, the first row takes the FirstOnPage position with a
				// top indent border.
				if(!printHeaders && rowInfo == null) {
					tmpRowInfo.ShowIndentTopBorder = true;
					tmpRowInfo.IsPrintColumnHeadersVisible = false;
					tmpRowInfo.RowPosition = RowPosition.FirstOnPage;
				}
				// This border is provisional; the last row on the page is updated after the loop.
				tmpRowInfo.GanttRowBorderThickness = GetGanttRowBorderThickness(tmpRowInfo, false);
				var rowViewInfo = new RowViewInfo(treeBuilder.PrintRowTemplate, rowData);
				var rowControl = CreateRowPrintControl(rowViewInfo);
				var rowHeight = rowControl.ActualHeight;
				availableRowHeight -= rowHeight;
				// An overflowing row is discarded without advancing the enumerator, so it becomes
				// the first row of the next page. The first row of a page is always kept, even
				// when it is taller than the page.
				if(availableRowHeight < 0 && rowInfo != null)
					break;				
				rowInfo = tmpRowInfo;
				rows.Add(rowControl);
				connectorDataMap.ProcessNode(node, rowControl, rowHeight);
			} while(rowEnumerator.MoveNext());
			// The last row placed on the page gets a forced bottom border.
			rowInfo.Do(x => x.GanttRowBorderThickness = GetGanttRowBorderThickness(x, true));
			return new GanttPagePrintingNode(treeBuilder, this, new PrintGanttPageInfo(rows, connectorDataMap.GetConnectors(), ganttPrintInfo, treeBuilder.GetShowGridElement()), pageIndex);
		}
		#region IVisualGroupNodeFixedFooter
		public override bool IsDetailContainer { get { return true; } }
		public GroupUnion Union { get { return GroupUnion.WithFirstDetail; } }
		public bool RepeatHeaderEveryPage { get { return !treeBuilder.View.PrintHeadersOnFirstPageOnly; } }
		public RowViewInfo GetHeader(bool allowContentReuse) {
			return PrintingNodeHelper.GetHeader(treeBuilder);
		}
		public RowViewInfo GetFooter(bool allowContentReuse) {
			return PrintingNodeHelper.GetFooter(treeBuilder);
		}
		public RowViewInfo GetFixedFooter(bool allowContentReuse) {
			return PrintingNodeHelper.GetFixedFooter(treeBuilder);
		}
		#endregion
	}
	/// <summary>
	/// A leaf node for one built page.
	/// </summary>
	sealed class GanttPagePrintingNode : GanttPrintingNodeBase, IVisualDetailNode {
		readonly PrintGanttPageInfo pagePrintInfo;
		public GanttPagePrintingNode(GanttPrintingDataTreeBuilder treeBuilder, IDataNode parent, PrintGanttPageInfo pagePrintInfo, int index)
			: base(treeBuilder, parent, index) {
			this.pagePrintInfo = pagePrintInfo;
		}
		/// <summary>
		/// Returns null when the view has no page container template.
		/// </summary>
		public RowViewInfo GetDetail(bool allowContentReuse) {
			var pageContainerTemplate = pagePrintInfo.View.PrintPageContainerTemplate;
			if(pageContainerTemplate != null)
				return new RowViewInfo(pageContainerTemplate, pagePrintInfo);
			return null;
		}
		public override bool CanGetChild(int index) {
			return false;
		}
		public override IDataNode GetChild(int index) {
			throw new NotImplementedException();
		}
		public override bool IsDetailContainer { get { return false; } }
	}
}
