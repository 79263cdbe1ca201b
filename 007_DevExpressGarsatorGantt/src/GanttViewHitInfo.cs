/*
 * Works out which part of a Gantt view lies under a point or element, extending tree list hit info
 * with Gantt areas such as tasks, connectors, strip lines and resources. The static factories
 * hit-test the visual tree using each element's Gantt hit-test visibility. They pass the element
 * found, plus an optional row-transparent element, to the constructor, which walks up the tree so
 * the nearest acceptor records results through the Gantt visitor. Results have two slots, main and
 * additional, each set only once. HitTest prefers the additional slot.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
	public sealed class GanttViewHitInfo : TreeListViewHitInfo {
		GanttViewHitTest? hitTestResult;
		GanttViewHitTest? additionalHitTestResult;

		internal static GanttViewHitInfo CalcGanttHitInfo(DependencyObject d, ITableView view) {
			return new GanttViewHitInfo(DataViewBase.GetStartHitTestObject(d, view.ViewBase), view);
		}
		/// <summary>
		/// This point overload can also report the first row-transparent element the hit test
		/// meets, which is passed on as the additional element.
		/// </summary>
		internal static GanttViewHitInfo CalcGanttHitInfo(Point point, ITableView view) {
			UIElement additionalElement;
			var element = HitTestUIElement(view.ViewBase, point, out additionalElement);
			return new GanttViewHitInfo(DataViewBase.GetStartHitTestObject(element, view.ViewBase), point, additionalElement, view);
		}
		/// <summary>
		/// Returns empty when the event's original source counts as hit-test visible. Otherwise it
		/// repeats the hit test at the mouse position, skipping non-visible elements with their
		/// subtrees, and returns the first UIElement hit, or empty if none is found.
		/// </summary>
		internal static Option<UIElement> SkipElementOnHitTest(GanttView view, MouseButtonEventArgs e) {
			if(GanttView.GetHitTestVisibility((DependencyObject)e.OriginalSource).IsVisible())
				return Option<UIElement>.Empty;
			var filterCallback = new HitTestFilterCallback(x => GanttView.GetHitTestVisibility(x).IsVisible() ? HitTestFilterBehavior.Continue : HitTestFilterBehavior.ContinueSkipSelfAndChildren);
			UIElement hitTestResult = null;
			var resultCallback = new HitTestResultCallback(x => {
				hitTestResult = x.VisualHit as UIElement;
				if(hitTestResult == null)
					return HitTestResultBehavior.Continue;
				return HitTestResultBehavior.Stop;
			});
			VisualTreeHelper.HitTest(view, filterCallback, resultCallback, new PointHitTestParameters(e.GetPosition(view)));
			return hitTestResult.ToOption();
		}
		/// <summary>
		/// The filter skips non-UIElements, hidden or hit-test-disabled elements and
		/// Gantt-invisible ones, together with their children. The callback keeps the first
		/// row-transparent hit as the additional element and stops at the first hit that counts as
		/// visible. Hits that don't count still overwrite mainResult, so with no visible hit it
		/// holds the last one seen.
		/// </summary>
		static UIElement HitTestUIElement(UIElement element, Point point, out UIElement additionalElement) {
			var filterCallback = new HitTestFilterCallback(e => {
				var uiElement = e as UIElement;
				return uiElement == null || !uiElement.IsVisible || !uiElement.IsHitTestVisible || GanttView.GetHitTestVisibility(e) == GanttViewHitTestVisibility.Invisible ? HitTestFilterBehavior.ContinueSkipSelfAndChildren : HitTestFilterBehavior.Continue;
			});
			UIElement mainResult = null;
			UIElement additionalResult = null;
			var resultCallback = new HitTestResultCallback(e => {
				mainResult = e.VisualHit as UIElement;
				var visibility = GanttView.GetHitTestVisibility(mainResult);
				if(visibility == GanttViewHitTestVisibility.RowTransparent && additionalResult == null)
					additionalResult = mainResult;
				if(mainResult == null || !visibility.IsVisible())
					return HitTestResultBehavior.Continue;
				return HitTestResultBehavior.Stop;
			});
			VisualTreeHelper.HitTest(element, filterCallback, resultCallback, new PointHitTestParameters(point));
			additionalElement = additionalResult;
			return mainResult;
		}
		/// <summary>
		/// Goes up from child until root or null, and only the nearest element that has an acceptor
		/// records its hit info through a fresh default visitor.
		/// </summary>
		void AcceptAdditionalElement(DependencyObject child, ITableView root) {
			var visitor = CreateDefaultVisitor();
			for(; child != null && child != root; child = LayoutHelper.GetParent(child, false)) {
				var acceptor = GetAcceptor(child);
				if(acceptor != null) {
					acceptor.Accept(child as FrameworkElement, visitor);
					break;
				}
			}
		}
		GanttViewHitInfo(DependencyObject d, ITableView view) : this(d, default(Point?), null, view) { }
		/// <summary>
		/// For a drag thumb hit at a point, the thumb's row element is visited too. Task is then
		/// assigned directly rather than through SetGanttHitTest, so it replaces any earlier main
		/// result. The additional element is visited last, so its values only fill slots still
		/// empty.
		/// </summary>
		GanttViewHitInfo(DependencyObject d, Point? relativePoint, UIElement additionalElement, ITableView view) : base(d, relativePoint, view) {
			var dragThumb = d as GanttTaskDragThumb;
			if(dragThumb != null && relativePoint.HasValue) {
				var taskData = dragThumb.DataContext as GanttRowData;
				if(taskData != null) {
					var element = view.ViewBase.GetRowElementByRowHandle(taskData.RowHandle.Value);
					AcceptAdditionalElement(element, view);
					hitTestResult = GanttViewHitTest.Task;
				}
			}
			AcceptAdditionalElement(additionalElement, view);
		}
		/// <summary>
		/// Gantt values up to the highest TreeListViewHitTest value map one to one onto that enum;
		/// Gantt-only values above it become None.
		/// </summary>
		TreeListViewHitTest ConvertToTreeListViewHitTest(GanttViewHitTest hitTestResult) {
			if((int)hitTestResult <= (int)Enum.GetValues(typeof(TreeListViewHitTest)).Cast<TreeListViewHitTest>().Last()) {
				return (TreeListViewHitTest)hitTestResult;
			}
			return TreeListViewHitTest.None;
		}
		internal override TreeListViewHitTest HitTestCore { get { return ConvertToTreeListViewHitTest(MainHitTest); } }
		protected override GridViewHitTestVisitorBase CreateDefaultVisitor() {
			return new GanttViewHitTestVisitor(this);
		}
		internal override void SetHitTest(TableViewHitTest hitTestResult) {
			SetTreeListHitTest(GridViewHitInfoBase.ConvertToTreeListViewHitTest(hitTestResult));
		}
		internal void SetGanttHitTest(GanttViewHitTest hitTestResult) {
			if(this.hitTestResult == null) 
				this.hitTestResult = hitTestResult;
		}
		void SetGanttAdditionalHitTest(GanttViewHitTest additionalHitTestResult) {
			if(this.additionalHitTestResult == null) 
				this.additionalHitTestResult = additionalHitTestResult;
		}
		/// <summary>
		/// Tree list results are stored as Gantt values, relying on the shared numbering that
		/// ConvertToTreeListViewHitTest reverses.
		/// </summary>
		internal override void SetTreeListHitTest(TreeListViewHitTest hitTest) {
			SetGanttHitTest((GanttViewHitTest)hitTest);
		}
		/// <summary>
		/// Connector and strip line results go to the additional slot, so they win in HitTest but
		/// leave MainHitTest unchanged. The element reference is stored even if the slot was
		/// already filled.
		/// </summary>
		internal void SetConnector(GanttConnector connector) {
			SetGanttAdditionalHitTest(GanttViewHitTest.Connector);
			Connector = connector;
		}
		internal void SetStripLine(StripLineControl stripLine) {
			SetGanttAdditionalHitTest(GanttViewHitTest.StripLine);
			StripLineControl = stripLine;
		}
		internal void SetResource(GanttResourceControl resource) {
			SetGanttHitTest(GanttViewHitTest.Resource);
			Resource = resource;
		}
		GanttViewHitTest MainHitTest { get { return hitTestResult ?? GanttViewHitTest.None; } }
		public GanttViewHitTest HitTest { get { return additionalHitTestResult ?? MainHitTest; } }
		public bool InTask { get { return HitInfoInArea(HitTest, GanttViewHitTest.Task); } }
		public bool InTaskContent { get { return HitInfoInArea(HitTest, GanttViewHitTest.TaskContent); } }
		public bool InConnector { get { return HitInfoInArea(HitTest, GanttViewHitTest.Connector); } }
		public bool InTimescale { get { return HitInfoInArea(HitTest, GanttViewHitTest.Timescale); } }
		public bool InBaseline { get { return HitInfoInArea(HitTest, GanttViewHitTest.Baseline); } }
		public GanttConnector Connector { get; private set; }
		public GanttResourceControl Resource { get; private set; }
		/// <summary>
		/// Reads only the main result, so a connector or strip line drawn over a task still counts
		/// as in the row.
		/// </summary>
		public override bool InRow {
			get { return base.InRow || HitInfoInArea(MainHitTest, GanttViewHitTest.Task, GanttViewHitTest.TaskContent, GanttViewHitTest.Baseline, GanttViewHitTest.Resource); }
		}
		internal StripLineBase StripLine {
			get { return StripLineControl != null ? StripLineControl.StripLine : null; }
		}
		public StripLineControl StripLineControl { get; private set; }
	}
}
