/*
 * Defines links between appointments as a parent id, a dependent id and a link type, along with
 * their collection and an in-memory item that implements the contract. The item's property setters
 * all pass through one SetValue. It skips equal values, offers the change to StateChanging
 * handlers, who may cancel it, and only then stores the value and raises PropertyChanged. Custom
 * field changes are forwarded as PropertyChanged as well. The row-related members just return
 * RowHandle or do nothing.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region AppointmentDependency
	/// <summary>How the dependent appointment's start or finish follows the parent's.</summary>
	public enum AppointmentDependencyType { FinishToStart, StartToStart, FinishToFinish, StartToFinish }
	/// <summary>A link between two appointments, given by their ids.</summary>
	public interface AppointmentDependency : IPersistentObject, INotifyPropertyChanged {
		object ParentId { get; set; }
		object DependentId { get; set; }
		AppointmentDependencyType Type { get; set; }
	}
	public class AppointmentDependencyBaseCollection : PersistentObjectCollection<AppointmentDependency> {
		/// <summary>
		/// Unlike AppointmentBaseCollection's default, the parameterless constructor asks for no
		/// uniqueness provider (None).
		/// </summary>
		public AppointmentDependencyBaseCollection() : base(DXCollectionUniquenessProviderType.None) { }
		public AppointmentDependencyBaseCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
		protected AppointmentDependencyBaseCollection(ISchedulerStorageBase storage) : base(storage) { }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal.Implementations {
	#region AppointmentDependencyItem
	public class AppointmentDependencyItem : AppointmentDependency, IIdProvider {
		/// <summary>
		/// Begin, End and CancelUpdate only drive this helper. SetValue never checks
		/// IsUpdateLocked, so changes made inside a batch still raise their events at once.
		/// </summary>
		readonly BatchUpdateHelper batchUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
		readonly ItemCustomFieldCollection customFields;
		object id;
		object parentId;
		object dependentId;
		AppointmentDependencyType type;
		/// <summary>
		/// Both shorter constructors default the link type to FinishToStart.
		/// </summary>
		public AppointmentDependencyItem() : this(null, null, AppointmentDependencyType.FinishToStart) { }
		public AppointmentDependencyItem(object parentId, object dependentId) : this(parentId, dependentId, AppointmentDependencyType.FinishToStart) { }
		public AppointmentDependencyItem(object parentId, object dependentId, AppointmentDependencyType type) {
			this.parentId = parentId;
			this.dependentId = dependentId;
			this.type = type;
			customFields = new ItemCustomFieldCollection(this);
			// Any custom field change is re-raised as this item's PropertyChanged with the same
			// property name, without passing through StateChanging.
			customFields.PropertyChanged += (s, e) => RaisePropertyChanged(e.PropertyName);
		}
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>Raised before a property changes; a handler may cancel the change.</summary>
		public event PersistentObjectStateChangingEventHandler StateChanging;
		/// <summary>
		/// While this is null, Delete does nothing.
		/// </summary>
		internal AppointmentDependencyDataStorage AppointmentDependencyStorage { get; set; }
		public object Id { get { return id; } }
		public object RowHandle { get; set; }
		public CustomFieldCollection CustomFields { get { return customFields; } }
		public bool IsDisposed { get; private set; }
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		public BatchUpdateHelper BatchUpdateHelper { get { return batchUpdateHelper; } }
		public object ParentId { get { return parentId; } set { SetValue(ref parentId, value, "ParentId"); } }
		public object DependentId { get { return dependentId; } set { SetValue(ref dependentId, value, "DependentId"); } }
		public AppointmentDependencyType Type { get { return type; } set { SetValue(ref type, value, "Type"); } }
		/// <summary>
		/// This is an explicit interface member, so the id can only be set through IIdProvider. It
		/// still passes through SetValue, so a StateChanging handler can cancel it.
		/// </summary>
		void IIdProvider.SetId(object id) { SetValue(ref this.id, id, "Id"); }
		void SetValue<T>(ref T field, T value, string propertyName) {
			// Object.Equals handles null and boxed values, so assigning the current value raises
			// nothing. For example, setting Type to FinishToStart on a new item is a no-op.
			if (Object.Equals(field, value))
				return;
			if (StateChanging != null) {
				// Handlers receive the old and proposed values; setting Cancel leaves the field
				// untouched and raises no PropertyChanged.
				PersistentObjectStateChangingEventArgs e = new PersistentObjectStateChangingEventArgs(this, PersistentObjectState.Modified, propertyName, field, value);
				StateChanging(this, e);
				if (e.Cancel)
					return;
			}
			field = value;
			RaisePropertyChanged(propertyName);
		}
		void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// Copies through the public setters, so each copied value can be vetoed by StateChanging
		/// and raises PropertyChanged on change.
		/// </summary>
		public void Assign(IPersistentObject source) {
			AppointmentDependency src = source as AppointmentDependency;
			if (src == null)
				return;
			ParentId = src.ParentId;
			DependentId = src.DependentId;
			Type = src.Type;
			src.CustomFields.CloneTo(CustomFields);
		}
		public void Delete() {
			if (AppointmentDependencyStorage != null)
				AppointmentDependencyStorage.Items.Remove(this);
		}
		/// <summary>
		/// The item has no mapped row of its own. The source object and row are both RowHandle,
		/// column reads give null and column writes are dropped.
		/// </summary>
		public object GetSourceObject(ISchedulerStorageBase storage) { return RowHandle; }
		public object GetRow(ISchedulerStorageBase storage) { return RowHandle; }
		public object GetValue(ISchedulerStorageBase storage, string columnName) { return null; }
		public void SetValue(ISchedulerStorageBase storage, string columnName, object val) { }
		public void BeginUpdate() { batchUpdateHelper.BeginUpdate(); }
		public void EndUpdate() { batchUpdateHelper.EndUpdate(); }
		public void CancelUpdate() { batchUpdateHelper.CancelUpdate(); }
		/// <summary>
		/// Only clears RowHandle and sets IsDisposed. Event handlers stay attached, and the item
		/// stays in its storage's items.
		/// </summary>
		public void Dispose() {
			RowHandle = null;
			IsDisposed = true;
		}
	}
	#endregion
}
