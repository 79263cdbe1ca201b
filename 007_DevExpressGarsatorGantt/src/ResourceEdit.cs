/*
 * Attaches a behavior to the token lookup editor. While the editor's popup is open, the behavior
 * fills the row's EditableResourceLinks with one entry per resource of the view. ApplyToEdit adds
 * the behavior only once per editor. The behavior fills the list on PopupOpening, resets it to
 * null on PopupClosed, and unsubscribes when it is detached.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt {
	public class ResourceEditStyleSettings : TokenLookUpEditStyleSettings {
		public override void ApplyToEdit(DevExpress.Garsator.Editors.BaseEdit editor) {
			base.ApplyToEdit(editor);
			var behaviors = Interaction.GetBehaviors(editor);
			// Skips the add when one is already attached, so reapplying the settings to the same
			// editor does not double the handlers.
			if(!behaviors.Any(x => x is ResourceEditItemsSourceBehavior))
				behaviors.Add(new ResourceEditItemsSourceBehavior());
		}
	}
	public sealed class ResourceEditItemsSourceBehavior : Behavior<DevExpress.Garsator.Editors.PopupBaseEdit> {
		protected override void OnAttached() {
			base.OnAttached();
			AssociatedObject.PopupOpening += PopupOpening;
			AssociatedObject.PopupClosed += PopupClosed;
		}
		/// <summary>
		/// Looks up the row data from either an in-grid cell or an edit form cell. Any other
		/// DataContext gives null.
		/// </summary>
		GanttRowData GetRowData() {
			var cellData = AssociatedObject.DataContext as EditGridCellData;
			if(cellData != null)
				return (GanttRowData)cellData.RowData;
			var formCellData = AssociatedObject.DataContext as EditFormCellData;
			if(formCellData == null) return null;
			return formCellData.RowData.Source as GanttRowData;
		}
		void PopupOpening(object sender, DevExpress.Garsator.Editors.OpenPopupEventArgs e) {
			GetRowData().Do(rowData => {
				var taskData = rowData.Node();
				// Links without a resource are dropped before keying. ToDictionary throws if two
				// of the task's links share a resource.
				var linksDictionary = taskData != null ?
					taskData.ResourceLinks.Where(x => x.ResourceData != null).ToDictionary(x => x.ResourceData) :
					new Dictionary<GanttResourceData, GanttResourceLinkData>();
				// One entry per resource of the view, in view order: the link's editable data when
				// the task already links that resource, otherwise the resource's own editable
				// data. For example, with resources A, B and C and a link to B, the result is A's
				// data, the B link's data, then C's data.
				rowData.EditableResourceLinks = new ReadOnlyCollection<EditableResourceLinkData>(((GanttView)rowData.View).Resources()
					.Select(x => linksDictionary.TryGetValue(x, out var link) ? link.EditableData : x.EditableData)
					.ToList());
			});
		}
		void PopupClosed(object sender, DevExpress.Garsator.Editors.ClosePopupEventArgs e) {
			GetRowData().Do(rowData => {
				rowData.EditableResourceLinks = null;
			});
		}
		protected override void OnDetaching() {
			base.OnDetaching();
			AssociatedObject.PopupOpening -= PopupOpening;
			AssociatedObject.PopupClosed -= PopupClosed;
		}
	}
}
