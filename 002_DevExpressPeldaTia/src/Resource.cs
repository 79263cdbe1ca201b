using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region Resource
	/// <summary>Someone or something appointments are booked for; resources may form a tree through ParentId.</summary>
	public interface Resource : IPersistentObject, INotifyPropertyChanged {
		new object Id { get; }
		string Caption { get; set; }
		Color Color { get; set; }
		Image Image { get; set; }
		object ParentId { get; set; }
		bool Visible { get; set; }
		bool IsExpanded { get; set; }
		void SetId(object id);
	}
	public class ResourceBaseCollection : PersistentObjectCollection<Resource> {
		public ResourceBaseCollection() { }
		public ResourceBaseCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
		protected ResourceBaseCollection(ISchedulerStorageBase storage) : base(storage) { }
		/// <summary>A collection holding the given resources.</summary>
		public ResourceBaseCollection(IEnumerable<Resource> resources) : this() {
			AddRange(resources);
		}
		public Resource GetResourceById(object id) {
			return Find(x => Object.Equals(x.Id, id));
		}
		/// <summary>True when the collection holds a resource of the given id.</summary>
		public bool ResourceExists(object id) {
			return GetResourceById(id) != null;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Internal {
	/// <summary>What the layout asks of a resource beyond its public face: whether its row is expanded, and when that changes.</summary>
	public interface IInternalResource {
		bool IsExpanded { get; set; }
		/// <summary>How many resources lie below it in the resource tree, at any depth.</summary>
		int AllChildResourcesCount { get; }
		event EventHandler ExpandedChanged;
	}
}
namespace DevExpress.PeldaTia.Internal.Implementations {
	#region ResourceBase
	/// <summary>
	/// A resource held in memory; every change is announced through PropertyChanged (a property of a
	/// bound resource is then written back to its row by the storage).
	/// </summary>
	public abstract class ResourceBase : Resource, IIdProvider, IInternalResource, IInternalPersistentObject {
		static readonly ResourceBase empty = new ResourceInstance(EmptyResourceId.Id, "(Any)");
		/// <summary>Whether an appointment of the given resource ids shows under the resource: one of no resource shows under every resource, and every appointment under the empty one.</summary>
		internal static bool InternalMatchIdToResourceIdCollection(AppointmentResourceIdCollection resourceIds, object resourceId) {
			return Object.Equals(resourceId, EmptyResourceId.Id) || resourceIds.HasDefaultId() || resourceIds.Contains(resourceId);
		}
		readonly BatchUpdateHelper batchUpdateHelper = new BatchUpdateHelper(new DummyBatchUpdateHandler());
		readonly ItemCustomFieldCollection customFields;
		object id;
		string caption;
		Color color = Color.Empty;
		Image image;
		object parentId;
		bool visible = true;
		bool isExpanded = true;
		protected ResourceBase() : this(null, String.Empty) { }
		protected ResourceBase(object id, string caption) : this(id, caption, null) { }
		protected ResourceBase(object id, string caption, object parentId) {
			this.id = id;
			this.caption = caption;
			this.parentId = parentId;
			customFields = new ItemCustomFieldCollection(this);
			customFields.PropertyChanged += (s, e) => RaisePropertyChanged(e.PropertyName);
		}
		/// <summary>The resource that stands for "no resource"; it matches every container.</summary>
		public static Resource Empty { get { return empty; } }
		public static bool InternalAreResourceIdsCollectionsIntersect(IList<object> ids, ResourceBaseCollection resources) {
			foreach (Resource resource in resources)
				if (ids.Contains(resource.Id))
					return true;
			return false;
		}
		/// <summary>Whether the two lists of resource ids have an id in common.</summary>
		public static bool InternalAreResourceIdsCollectionsIntersect(IList<object> ids, IList<object> otherIds) {
			foreach (object id in otherIds)
				if (ids.Contains(id))
					return true;
			return false;
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler ExpandedChanged;
		/// <summary>Raised before a property changes; a handler may cancel the change.</summary>
		public event PersistentObjectStateChangingEventHandler StateChanging;
		public object Id { get { return id; } }
		public object RowHandle { get; set; }
		public CustomFieldCollection CustomFields { get { return customFields; } }
		public bool IsDisposed { get; private set; }
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		public BatchUpdateHelper BatchUpdateHelper { get { return batchUpdateHelper; } }
		public string Caption { get { return caption; } set { SetValue(ref caption, value, "Caption"); } }
		public Color Color { get { return color; } set { SetValue(ref color, value, "Color"); } }
		public Image Image { get { return image; } set { SetValue(ref image, value, "Image"); } }
		public object ParentId { get { return parentId; } set { SetValue(ref parentId, value, "ParentId"); } }
		public bool Visible { get { return visible; } set { SetValue(ref visible, value, "Visible"); } }
		public bool IsExpanded {
			get { return isExpanded; }
			set {
				if (isExpanded == value)
					return;
				isExpanded = value;
				if (ExpandedChanged != null)
					ExpandedChanged(this, EventArgs.Empty);
			}
		}
		public void SetId(object id) { SetValue(ref this.id, id, "Id"); }
		/// <summary>How many resources lie below it in the resource tree; counted when the storage sorts its resources into the tree.</summary>
		public int AllChildResourcesCount { get; internal set; }
		void IIdProvider.SetId(object id) { SetId(id); }
		void SetValue<T>(ref T field, T value, string propertyName) {
			if (Object.Equals(field, value))
				return;
			if (StateChanging != null) {
				PersistentObjectStateChangingEventArgs e = new PersistentObjectStateChangingEventArgs(this, PersistentObjectState.Modified, propertyName, field, value);
				StateChanging(this, e);
				if (e.Cancel)
					return;
			}
			field = value;
			RaisePropertyChanged(propertyName);
		}
		protected void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		public void Assign(IPersistentObject source) {
			Resource src = source as Resource;
			if (src == null)
				return;
			Caption = src.Caption;
			Color = src.Color;
			Image = src.Image;
			ParentId = src.ParentId;
			Visible = src.Visible;
			src.CustomFields.CloneTo(CustomFields);
		}
		public void Delete() { }
		public object GetSourceObject(ISchedulerStorageBase storage) { return RowHandle; }
		public object GetRow(ISchedulerStorageBase storage) { return RowHandle; }
		public object GetValue(ISchedulerStorageBase storage, string columnName) {
			return null;
		}
		public void SetValue(ISchedulerStorageBase storage, string columnName, object val) { }
		public void BeginUpdate() { batchUpdateHelper.BeginUpdate(); }
		public void EndUpdate() { batchUpdateHelper.EndUpdate(); }
		public void CancelUpdate() { batchUpdateHelper.CancelUpdate(); }
		public void Dispose() {
			RowHandle = null;
			IsDisposed = true;
		}
		public override string ToString() {
			return caption;
		}
		#region IInternalPersistentObject
		NamedItemNotificationCollection<MappingBase> IInternalPersistentObject.ActualMappings { get; set; }
		DevExpress.Data.DataColumnInfoCollection IInternalPersistentObject.RowColumns { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		bool IInternalPersistentObject.ChangeCancelled { get { return false; } set { } }
		bool IInternalPersistentObject.DeferChangingToEndUpdate { get { return false; } }
		bool IInternalPersistentObject.IsReady { get; set; }
		event PersistentObjectStateChangedEventHandler IInternalPersistentObject.StateChanged { add { } remove { } }
		event PersistentObjectStateChangingEventHandler IInternalPersistentObject.StateChanging { add { } remove { } }
		bool IInternalPersistentObject.CanDelete() { return true; }
		void IInternalPersistentObject.DeleteCore() { }
		bool IInternalPersistentObject.OnContentChanging(string propertyName, object oldValue, object newValue) { return true; }
		void IInternalPersistentObject.OnContentChanged() { }
		bool IInternalPersistentObject.RaiseChildDeleting(IPersistentObject obj) { return true; }
		bool IInternalPersistentObject.RaiseDeleting() { return true; }
		bool IInternalPersistentObject.RaiseStateChanging(PersistentObjectState state, string propertyName, object oldValue, object newValue) { return true; }
		bool IInternalPersistentObject.RaiseStateChanging(IPersistentObject obj, PersistentObjectState state, string propertyName, object oldValue, object newValue) { return true; }
		void IInternalPersistentObject.RaiseStateChanged(IPersistentObject obj, PersistentObjectState state) { }
		void IInternalPersistentObject.RaiseStateChanged(PersistentObjectState state) { }
		void IInternalPersistentObject.RollbackObjectState(IPersistentObject objectToRollback) { }
		#endregion
	}
	/// <summary>A resource a storage creates for a data row or on request.</summary>
	public class ResourceItem : ResourceBase {
		public ResourceItem() { }
		internal ResourceDataStorage ResourceStorage { get; set; }
	}
	#endregion
}
