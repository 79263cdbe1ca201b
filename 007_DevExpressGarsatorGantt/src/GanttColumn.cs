/*
 * Keeps a Gantt column's data binding in step with the view's task mappings while BindTo is set.
 * Changing BindTo, or moving the column to a new owner, calls UpdateBindingIfMapped. That method
 * clears Binding and UnboundExpression, then sets UnboundType and FieldName from the view's
 * mapping data. A flag records whether the current binding came from a mapping. Any direct change
 * to FieldName, UnboundType or UnboundExpression clears the flag, so later mapping updates leave
 * hand-set bindings alone.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using DevExpress.Data;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
	public class GanttColumn : TreeListColumn {
		public static readonly DependencyProperty BindToProperty;

		static GanttColumn() {
			DependencyPropertyRegistrator<GanttColumn>.New()
				.Register(d => d.BindTo, out BindToProperty, null, d => d.UpdateBindingIfMapped(GanttView.TaskMappingsChange.All))
				.Attributes(
					Attributes.DXDescription,
					Attributes.Category("Data")
				)
				.OverrideDefaultStyleKey();
		}
		/// <summary>
		/// Starts true so the first mapping update applies. It is set back to true at the end of
		/// UpdateBindingIfMapped because the assignments there can run the change hooks below,
		/// which clear it.
		/// </summary>
		bool bindingGeneratedFromMapping = true;
		internal void UpdateBindingIfMapped(GanttView.TaskMappingsChange mappingToUpdate) {
			// Returns early when the binding was set by hand, when BindTo is null, or when
			// BindTo's change flags share no bit with mappingToUpdate.
			if(!bindingGeneratedFromMapping || BindTo == null || ((BindTo.Value.ToMappingsChange() & mappingToUpdate) == 0)) return;
			Binding = null;
			UnboundExpression = null;
			var view = this.View();
			var mapping = view != null ? view.GetMappingData(BindTo.Value) : null;
			// mapping is null when there is no view, so this check must come before
			// mapping.HasMapping is read.
			if(view == null) {
				UnboundType = UnboundColumnType.Bound;
				FieldName = String.Empty;
			} else if(!mapping.HasMapping) {
				UnboundType = mapping.UnboundColumnType;
				FieldName = mapping.CalculatedColumnFieldName;
			}
			else {
				// A mapping that resolves to a path binds the column to it; otherwise the column
				// stays unbound under the mapping's unbound field name.
				var path = mapping.AsPath();
				if(path == null) {
					UnboundType = mapping.UnboundColumnType;
					FieldName = mapping.UnboundColumnFieldName;
				}
				else {
					UnboundType = UnboundColumnType.Bound;
					FieldName = path;
				}
			}
			bindingGeneratedFromMapping = true;
		}
		protected override void OnFieldNameChanged(string oldValue) {
			bindingGeneratedFromMapping = false;
			base.OnFieldNameChanged(oldValue);
		}
		protected override void OnUnboundTypeChanged() {
			bindingGeneratedFromMapping = false;
			base.OnUnboundTypeChanged();
		}
		internal override void OnUnboundExpressionChanged() {
			bindingGeneratedFromMapping = false;
			base.OnUnboundExpressionChanged();
		}
		protected override void OnOwnerChanged() {
			UpdateBindingIfMapped(GanttView.TaskMappingsChange.All);
			base.OnOwnerChanged();
		}
		[Description("Gets or sets a task field to which the current column is bound"), Category("Data")]
		public GanttColumnBindingSource? BindTo {
			get { return (GanttColumnBindingSource?)GetValue(BindToProperty); }
			set { SetValue(BindToProperty, value); }
		}
	}
	static class GanttColumnExtensions {
		public static GanttView View(this GanttColumn column) {
			return (GanttView)column.View;
		}
	}
}
