/*
 * Wraps one resource object from the bound source as a change-notifying item whose Name, Key and
 * Color are filled in by the view's resource mappings. Update asks each of the three resource
 * mapping objects of a GanttView to refresh this item and ORs together the Changes flags they
 * report. The editable wrapper is created only when EditableData is first read, and name changes
 * are passed to it only after that.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt
{
	public sealed class GanttResourceData : DevExpress.Mvvm.BindableBase, IItemData
	{
		/// <summary>
		/// Bit flags, so Update can OR results from several mappings: a name and a color change
		/// together give Name | Color = 0x05.
		/// </summary>
		[Flags]
		internal enum Changes
		{
			None = 0x00,
			Name = 0x01,
			Key = 0x02,
			Color = 0x04
		}
		internal GanttResourceData(object content)
		{
			Content = content;
		}
		EditableResourceLinkData editableData;
		bool IItemData.IsEditingInProgress { get; set; }
		bool IItemData.DataInvalidated { get { return DataInvalidated; } set { DataInvalidated = value; } }
		internal bool IsAttached;
		internal bool IsInitialized;
		internal bool DataInvalidated;
		internal bool AttachOnInitialize;
		internal void UpdateEditableDataResourceName()
		{
			// A null wrapper means nothing has asked for editable data yet, so there is nothing to
			// notify.
			if (editableData != null) editableData.NotifyNameChanged();
		}
		internal EditableResourceLinkData EditableData
		{
			get
			{
				if (editableData == null) editableData = new EditableResourceLinkData(this);
				return editableData;
			}
		}
		internal ObservableCollection<GanttResourceLinkData> ResourceLinks = new ObservableCollection<GanttResourceLinkData>();
		public object Content { get; }
		internal Color? ActualColor { get; set; }
		string _Name;
		public string Name
		{
			get { return _Name; }
			internal set
			{
				// Equal values raise no PropertyChanged, so re-applying the same mapped value is
				// silent.
				if (value == _Name)
					return;
				var oldValue = _Name;
				_Name = value;
				RaisePropertyChanged("Name");
			}
		}
		object _Key;
		public object Key
		{
			get { return _Key; }
			internal set
			{
				// The operands are typed object, so == compares references: two separately boxed
				// copies of the same number count as different and raise PropertyChanged.
				if (value == _Key)
					return;
				var oldValue = _Key;
				_Key = value;
				RaisePropertyChanged("Key");
			}
		}
		Color? _Color;
		public Color? Color
		{
			get { return _Color; }
			internal set
			{
				if (value == _Color)
					return;
				var oldValue = _Color;
				_Color = value;
				RaisePropertyChanged("Color");
			}
		}
		internal Changes Update(string propertyName, GanttView view)
		{
			Changes changes = Changes.None;
			// A null or empty property name refreshes every mapping; otherwise each mapping gets
			// the name to decide whether it applies.
			bool all = string.IsNullOrEmpty(propertyName);
			changes |= view.ResourceNameMappingData.UpdateItem(this, all, propertyName);
			changes |= view.ResourceKeyMappingData.UpdateItem(this, all, propertyName);
			changes |= view.ResourceColorMappingData.UpdateItem(this, all, propertyName);
			return changes;
		}
	}
}
