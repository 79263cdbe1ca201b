/*
 * Supplies the Gantt view's tree data: it creates the GanttDataController and the GanttNode root,
 * adds columns for the view's task mappings, and routes reads and writes of those columns through
 * the mapping data. Column population adds complex columns for dotted mapping paths. It adds
 * unbound columns for mappings without a path, for calculated values and for the date range.
 * GetCustomUnboundData and SetCustomUnboundData then serve those same field names.
 */
using System;
using System.Linq;
using DevExpress.Data.TreeList;
using DevExpress.Data.TreeList.DataHelpers;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt.Native {
	public class GanttDataProvider : TreeListDataProvider, IDataProvider {
		public GanttDataProvider(GanttView view) : base(view) { }
		public new GanttView View { get { return (GanttView)base.View; } }
		protected override TreeListDataController CreateDataController() {
			return new GanttDataController(this);
		}
		protected internal new GanttDataController Controller { get { return (GanttDataController)base.Controller; } }
		public override bool EndCurrentRowEdit() {
			// Ending a row edit goes through the view, which receives the base implementation as a
			// callback.
			return View.EndCurrentRowEdit(() => base.EndCurrentRowEdit());
		}
		protected internal new GanttNode RootNode { get { return (GanttNode)base.RootNode; } }
		TreeListNodeBase IDataProvider.CreateRootNode(TreeListDataControllerBase controller) {
			return new GanttNode(Either.AsLeft((GanttDataController)controller));
		}
		#region ColumnsPopulating: Complex columns, unbound columns
		internal override DevExpress.Data.ComplexColumnInfoCollection GetComplexColumns() {
			var columns = base.GetComplexColumns();
			// With the unbound data helper, no mapping columns are added; GetUnboundColumns makes
			// the same check.
			if(DataHelper is TreeListUnboundDataHelper) return columns;
			var bindingPaths =
				GanttColumnBindingSources.All
					.Select((x) => View.GetMappingData(x).Path())
					.Where((x) => !x.IsEmptyOrDot() && x.Contains('.'));
			foreach(var path in bindingPaths)
				columns.Add(path);
			return columns;
		}
		internal override DevExpress.Data.UnboundColumnInfoCollection GetUnboundColumns() {
			var columns = base.GetUnboundColumns() ?? new DevExpress.Data.UnboundColumnInfoCollection();
			if(DataHelper is TreeListUnboundDataHelper) return columns;
			var bindings = View.GetColumnSourceMappings().Select((x) => x.MappingData);
			// A mapping with no path gets an unbound column, and each mapping that can be
			// calculated also gets a calculated column.
			foreach(var data in bindings)
				if(data.HasMapping && data.AsPath() == null)
					columns.Add(new DevExpress.Data.UnboundColumnInfo(data.UnboundColumnFieldName, data.UnboundColumnType, false));
			foreach(var data in bindings.Where((x) => x.CanCalculate()))
				columns.Add(new DevExpress.Data.UnboundColumnInfo(data.CalculatedColumnFieldName, data.UnboundColumnType, false));
			columns.Add(new DevExpress.Data.UnboundColumnInfo(GanttView.DateRangeFieldName, DevExpress.Data.UnboundColumnType.Object, true));
			return columns;
		}
		#endregion
		#region UnboundData: MappingProviders, NodeProperties
		internal override object GetCustomUnboundData(TreeListNodeBase nodeBase, string propertyName, object value) {
			var node = (GanttNode)nodeBase;
			// Names are resolved in this order: the date range column, then calculated node data,
			// then mapped columns, and finally the base implementation for any other name. A
			// binding source that has no actual mapping returns the incoming value unchanged.
			if(propertyName == GanttView.DateRangeFieldName) return node.Range;
			if(GanttNode.GetCalculatedData(propertyName, node, ref value)) return value;
			var bindingSource = GanttView.GetMappingByUnboundColumnFieldName(propertyName);
			if(bindingSource == null)
				return base.GetCustomUnboundData(node, propertyName, value);
			var data = View.GetMappingData(bindingSource.Value);
			if(!data.HasMapping) return value;
			return data.ConvertUnbound(node, this);
		}
		internal override void SetCustomUnboundData(TreeListNodeBase nodeBase, string propertyName, object value) {
			var node = (GanttNode)nodeBase;
			if(node.SetCalculatedData(View, propertyName, value)) return;
			var bindingSource = GanttView.GetMappingByUnboundColumnFieldName(propertyName);
			if(bindingSource == null) {
				base.SetCustomUnboundData(nodeBase, propertyName, value);
				return;
			}
			var data = View.GetMappingData(bindingSource.Value);
			// The write is dropped when the field has no mapping, when its path is empty or a dot,
			// or when ConvertBackUnbound returns no value.
			if(!data.HasMapping || data.Path.IsEmptyOrDot()) return;
			var unboundData = data.ConvertBackUnbound(node, value);
			if(unboundData.HasValue)
				View.SetNodeValueCore(node, data.Path, unboundData.ToValue());
		}
		#endregion
	}
}
