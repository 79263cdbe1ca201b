/*
 * Wraps one task-to-resource assignment from the source as a change-notifying item. Task, Resource
 * and AllocationPercentage are filled by Update, which runs the view's three link mappings and ORs
 * the Changes flags they return; a null or empty property name refreshes all three. The link is
 * tied to its task node and its resource through Either values: Left holds a key not yet resolved
 * (or null), and Right holds the resolved GanttNode or GanttResourceData. Node and ResourceData
 * expose only the Right side and give null otherwise.
 */
using System;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Core;

namespace DevExpress.Garsator.Gantt
{
	public sealed class GanttResourceLinkData : DevExpress.Mvvm.BindableBase, DevExpress.Garsator.Gantt.Native.IItemData
	{
		[Flags]
		internal enum Changes
		{
			None = 0x00,
			Task = 0x01,
			Resource = 0x02,
			AllocationPercentage = 0x04
		}
		public GanttResourceLinkData(object content)
		{
			Content = content;
		}
		bool IItemData.IsEditingInProgress { get; set; }
		bool IItemData.DataInvalidated { get { return DataInvalidated; } set { DataInvalidated = value; } }
		internal bool DataInvalidated;
		internal void ResetEditableDataAllocationPercentage()
		{
			// Resets only if the editable wrapper has already been created through EditableData.
			if (editableData != null) editableData.ResetAllocationPercentage();
		}
		EditableResourceLinkData editableData;
		internal EditableResourceLinkData EditableData
		{
			get
			{
				if (editableData == null) editableData = new EditableResourceLinkData(this);
				return editableData;
			}
		}
		private bool isLoaded;
		public bool IsLoaded
		{
			get { return isLoaded; }
			internal set { SetValue(ref isLoaded, value, "IsLoaded"); }
		}
		public object Content { get; }
		public TreeListNode Node
		{
			get
			{
				// Left (an unresolved key) maps to null, and Right maps to the node itself.
				return nodeInternal.Match<GanttNode>(_ => null, x => x);
			}
		}
		/// <summary>
		/// Starts as Left(null): no key and no node.
		/// </summary>
		DevExpress.Mvvm.Native.Either<object, GanttNode> nodeInternal = DevExpress.Mvvm.Native.Either<object, GanttNode>.Left(null);
		internal DevExpress.Mvvm.Native.Either<object, GanttNode> NodeInternal
		{
			get { return nodeInternal; }
			set
			{
				if (nodeInternal.Equals(value))
					return;
				// The previous Node is captured before the assignment, so that replacing one Left
				// key with another (Node stays null) raises no notification.
				var node = Node;
				nodeInternal = value;
				if (node != Node) RaisePropertyChanged("Node");
			}
		}
		public GanttResourceData ResourceData
		{
			get
			{
				return resourceDataInternal.Match<GanttResourceData>(_ => null, x => x);
			}
		}
		DevExpress.Mvvm.Native.Either<object, GanttResourceData> resourceDataInternal = DevExpress.Mvvm.Native.Either<object, GanttResourceData>.Left(null);
		internal DevExpress.Mvvm.Native.Either<object, GanttResourceData> ResourceDataInternal
		{
			get { return resourceDataInternal; }
			set
			{
				if (resourceDataInternal.Equals(value))
					return;
				// Same pattern as NodeInternal: notify only when the visible ResourceData actually
				// changes.
				var resoruceData = ResourceData;
				resourceDataInternal = value;
				if (resoruceData != ResourceData) RaisePropertyChanged("ResourceData");
			}
		}
		object _Task;
		public object Task
		{
			get { return _Task; }
			internal set
			{
				// Object operands, so this is reference equality; a new boxed copy of an equal
				// value still counts as a change.
				if (value == _Task)
					return;
				var oldValue = _Task;
				_Task = value;
				RaisePropertyChanged("Task");
			}
		}
		object _Resource;
		public object Resource
		{
			get { return _Resource; }
			internal set
			{
				if (value == _Resource)
					return;
				var oldValue = _Resource;
				_Resource = value;
				RaisePropertyChanged("Resource");
			}
		}
		/// <summary>
		/// 1.0 applies until the allocation mapping supplies a value, and it is also the value a
		/// reset starts from.
		/// </summary>
		double _AllocationPercentage = 1.0;
		public double AllocationPercentage
		{
			get { return _AllocationPercentage; }
			internal set
			{
				// double.Equals treats NaN as equal to NaN, so assigning NaN twice raises
				// PropertyChanged only once.
				if (value.Equals(_AllocationPercentage))
					return;
				var oldValue = _AllocationPercentage;
				_AllocationPercentage = value;
				RaisePropertyChanged("AllocationPercentage");
			}
		}
		internal Changes Update(string propertyName, GanttView view)
		{
			Changes changes = Changes.None;
			bool all = string.IsNullOrEmpty(propertyName);
			changes |= view.ResourceLinkTaskMappingData.UpdateItem(this, all, propertyName);
			changes |= view.ResourceLinkResourceMappingData.UpdateItem(this, all, propertyName);
			changes |= view.ResourceLinkAllocationPercentageMappingData.UpdateItem(this, all, propertyName);
			return changes;
		}
	}
}
