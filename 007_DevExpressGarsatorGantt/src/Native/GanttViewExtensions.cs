/*
 * Extension methods that give the Gantt code typed shortcuts into GanttView. They cover casts of
 * the focused node and active view, field names for the binding sources, the task and satellite
 * data controllers, lookup of nodes and resources by key, connector routing, scroll-bound padding,
 * delayed strip line tooltips and the last visible date. Most of them forward to view state. The
 * lookup, routing, padding and tooltip helpers apply rules of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt.Native {
	internal static class GanttViewExtensions {
		public static GanttNode FocusedNode(this GanttView view) {
			return (GanttNode)view.FocusedNode;
		}
		/// <summary>
		/// A field is editable when the data provider does not report the mapped field as
		/// read-only.
		/// </summary>
		public static bool AllowEditing(this GanttView view, GanttColumnBindingSource mapping) {
			return !view.DataProvider.IsColumnReadonly(view.FieldName(mapping), false);
		}
		/// <summary>
		/// There is one overload per binding-source kind, and each resolves the mapping data for
		/// that kind.
		/// </summary>
		public static string NonCalculatedFieldName(this GanttView view, GanttColumnBindingSource mapping) {
			return view.GetMappingData(mapping).NonCalculatedFieldName();
		}
		public static string NonCalculatedFieldName(this GanttView view, GanttPLColumnBindingSource mapping) {
			return view.GetMappingData(mapping).NonCalculatedFieldName();
		}
		public static string NonCalculatedFieldName(this GanttView view, GanttRColumnBindingSource mapping) {
			return view.GetMappingData(mapping).NonCalculatedFieldName();
		}
		public static string NonCalculatedFieldName(this GanttView view, GanttRLColumnBindingSource mapping) {
			return view.GetMappingData(mapping).NonCalculatedFieldName();
		}
		public static string FieldName(this GanttView view, GanttColumnBindingSource mapping) {
			return view.GetMappingData(mapping).FieldName();
		}
		public static string ActualTaskKeyFieldName(this GanttView view) {
			return view.TaskKeyFieldNameData.ActualFieldName;
		}
		public static string ActualTaskParentFieldName(this GanttView view) {
			return view.TaskParentFieldNameData.ActualFieldName;
		}
		public static GanttDataController TasksController(this GanttView view) {
			return view.DataProvider.Controller;
		}
		public static GanttSatelliteDataController<GanttPLColumnBindingSource> PredecessorLinksController(this GanttView view) {
			return view.PredecessorLinksProcessor.DataController;
		}
		public static GanttSatelliteDataController<GanttRColumnBindingSource> ResourcesController(this GanttView view) {
			return view.ResourcesProcessor.DataController;
		}
		public static GanttSatelliteDataController<GanttRLColumnBindingSource> ResourceLinksController(this GanttView view) {
			return view.ResourceLinksProcessor.DataController;
		}
		public static IEnumerable<GanttNode> Nodes(this GanttView view) {
			return view.DataProvider.RootNode.GetChildren();
		}
		public static IEnumerable<GanttResourceData> Resources(this GanttView view) {
			return view.ResourceDataByKey.Values;
		}
		/// <summary>
		/// Flattens the outgoing connectors of every node that Nodes returns.
		/// </summary>
		public static IEnumerable<GanttConnectorData> OutgoingConnectors(this GanttView view) {
			return view.Nodes().SelectMany(x => x.OutgoingConnectors);
		}
		/// <summary>
		/// Right carries the found data and Left carries the unresolved key. A null key gives
		/// Left(GanttView.NullTask) and never reaches the dictionary. An entry that is present but
		/// uninitialized is treated like a missing one and gives Left(key).
		/// </summary>
		static Either<object, TData> TryFindItemData<TData>(Dictionary<object, TData> dataDictionary, object key, Func<TData, bool> isInitialized) {
			if(key == null)
				return Either<object, TData>.Left(GanttView.NullTask);
			TData data;
			if(!dataDictionary.TryGetValue(key, out data) || !isInitialized(data))
				return Either<object, TData>.Left(key);
			return Either<object, TData>.Right(data);
		}
		public static Either<object, GanttNode> TryFindNode(this GanttView view, object key) {
			return TryFindItemData(view.NodeByKey, key, x => x.IsInitialized);
		}
		public static Either<object, GanttResourceData> TryFindResourceData(this GanttView view, object key) {
			return TryFindItemData(view.ResourceDataByKey, key, x => x.IsInitialized);
		}
		public static GanttConnector GetConnector(this GanttView view, GanttConnectorData connectorData) {
			DevExpress.Utils.Guard.ArgumentNotNull(connectorData, nameof(connectorData));
			// The result is null when the rows panel or its connectors control is absent, and
			// otherwise whatever ConnectorsControl.GetConnector returns.
			return view.GanttRowsPanelContainerControl?.ConnectorsControl?.GetConnector(connectorData);
		}
		public static void RouteConnectors(this GanttView view, IEnumerable<GanttConnector> connectors) {
			// Only connectors that still have data, non-negative begin and end indices and no
			// points yet are routed. No routing call is made when none qualify.
			var objects = connectors.Where(x => x != null && x.GetConnectorData() != null && x.BeginPoint.Index >= 0 && x.EndPoint.Index >= 0 && x.Points == null).ToArray();
			if(objects.Length != 0)
				view.GanttConnectorRouter.RouteConnectors(view, objects);
		}
		public static void ProvideRowHandleForElement(this DependencyObject source, DependencyObject target) {
			var parentRow = DataViewBase.FindParentRow(source);
			// When there is no parent row, the target gets the row handle int.MinValue.
			var rowHandle = parentRow != null ? DataViewBase.GetRowHandle(parentRow) : new RowHandle(int.MinValue);
			DataViewBase.SetRowHandle(target, rowHandle);
		}
		public static GanttRowData GetRowData(this GanttView view, GanttNode node) {
			// Returns null when the row data at the node's handle is not GanttRowData.
			return node.With(x => view.GetRowData(x.RowHandle) as GanttRowData);
		}
		public static GanttView View(this DependencyObject source) {
			return DataControlBase.GetActiveView(source) as GanttView;
		}
		public static bool AllowEditAction(this GanttView view, Func<GanttView, bool?> getProtectionPropertyValue) {
			// Edit actions are off when the view has no navigation. Otherwise the protection
			// property applies when it has a value, and the view's AllowEditing applies when it
			// returns null.
			if(view.NavigationStyle == GridViewNavigationStyle.None)
				return false;
			return getProtectionPropertyValue(view) ?? view.AllowEditing;
		}
		const double defaultScrollPadding = 10.0;
		static TR InflateScrollBounds<TR>(Func<double, TR> getBounds, Func<TR, double, TR> inflateBounds, double size, double? scrollPadding) {
			// The padding is the requested value, or 10 by default, capped at size/4, and that cap
			// is floored at zero. Size 30 with no padding gives min(10, 7.5) = 7.5, and size 100
			// gives 10. Size 0 gives 0, so the bounds come back uninflated.
			double actualscrollPadding = Math.Min(scrollPadding ?? defaultScrollPadding, Math.Max(0.0, size / 4.0));
			TR initialBounds = getBounds(size);
			return actualscrollPadding != 0.0 ? inflateBounds(initialBounds, actualscrollPadding) : initialBounds;
		}
		public static TR InflateHorizontalScrollBounds<TR>(this GanttView view, Func<double, TR> getBounds, Func<TR, double, TR> inflateBounds, double? scrollPadding = null) {
			return InflateScrollBounds(getBounds, inflateBounds, view.ChartWidth, scrollPadding);
		}
		public static TR InflateVerticalScrollBounds<TR>(this GanttView view, Func<double, TR> getBounds, Func<TR, double, TR> inflateBounds, double? scrollPadding = null) {
			// The vertical size is the rendered height of the scroll content presenter.
			return InflateScrollBounds(getBounds, inflateBounds, view.ScrollContentPresenter.RenderSize.Height, scrollPadding);
		}
		public static void HideStripLineToolTip(this GanttView view) {
			view.GanttRowsPanelContainerControl.HideStripLineToolTip();
		}
		public static Action ShowStripLineToolTip(this GanttView view, StripLineControl stripLineControl, Func<Point> getMousePosition) {
			// With neither a tooltip nor a template there is nothing to show, so a no-op cancel
			// action is returned.
			if(stripLineControl.StripLine.ToolTip == null && stripLineControl.StripLine.ToolTipTemplate == null)
				return () => { };
			var cts = new CancellationTokenSource();
			// Shows the tooltip after StripLineShowToolTipDelay on the caller's synchronization
			// context, so the method must be called on a thread that has one. The continuation
			// runs only if the delay finished without cancellation.
			Task.Delay(view.StripLineShowToolTipDelay, cts.Token).ContinueWith(x => {
				view.GanttRowsPanelContainerControl.ShowStripLineToolTip(new StripLineToolTipData(stripLineControl.StripLine, stripLineControl.StripLineRange), stripLineControl, getMousePosition().Y);
			}, cts.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
			// The returned action cancels a pending display and disposes the token source. It does
			// not hide a tooltip that is already shown.
			return () => {
				cts.Cancel();
				cts.Dispose();
			};
		}
		public static int ActualTopRowIndex(this GanttView view) {
			// The index of the first row in scroll order, taken from the root node container.
			return view.RootNodeContainer.StartScrollIndex;
		}
		public static DateTime LastVisibleDate(this GanttView view) {
			// Adds the chart width multiplied by Scale to the first visible date, then applies
			// Correct to the result.
			return view.AddDuration(view.FirstVisibleDate, view.TimescaleController.Scale.MultiplyExact(view.ChartWidth), true).Correct();
		}
	}
}
