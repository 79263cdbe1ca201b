using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Svg;
using DevExpress.DalratraEditors;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Resources;
using DevExpress.PeldaTia.UI;
using System.Linq;
using DevExpress.Data;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.DalratraEditors.Registrator;
namespace DevExpress.PeldaTia {
	/// <summary>
	/// Carries the resource and category of a clicked navigator button. Because it derives from
	/// CancelEventArgs, a handler can cancel the click.
	/// </summary>
	internal class SchedulerButtonClickEventArgs : CancelEventArgs {
		internal SchedulerButtonClickEventArgs(Resource resource, ResourceCategory category) {
			this.Resource = resource;
			this.ResourceCategory = category;
		}
		public Resource Resource { get; }
		public ResourceCategory ResourceCategory { get; }
	}
	[TypeConverter("System.ComponentModel.ExpandableObjectConverter, System")]
	public class SchedulerResourceNavigatorButtons : ControlNavigatorButtons {
		public SchedulerResourceNavigatorButtons(SchedulerResourceNavigator navigator) : base(navigator) {
			if (navigator == null)
				Exceptions.ThrowArgumentException("navigator", navigator);
		}
		protected override NavigatorButtonCollectionBase CreateNavigatorButtonCollection() {
			return new SchedulerResourceNavigatorButtonCollection(this);
		}
		protected override NavigatorButtonsViewInfo CreateViewInfo() {
			return new SchedulerResourceNavigatorButtonsViewInfo(this);
		}
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override NavigatorButton Edit { get { return base.Edit; } }
		/// <summary>
		/// The edit buttons are hidden in the designer and never serialized, so they are not
		/// offered on the resource navigator.
		/// </summary>
		protected override bool ShouldSerializeEdit() { return false; }
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override NavigatorButton EndEdit { get { return base.EndEdit; } }
		protected override bool ShouldSerializeEndEdit() { return false; }
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override NavigatorButton CancelEdit { get { return base.CancelEdit; } }
		protected override bool ShouldSerializeCancelEdit() { return false; }
	}
	public class DateNavigatorSelectionManager : DalratraEditors.Controls.CalendarSelectionManager {
		public DateNavigatorSelectionManager(DalratraEditors.Controls.CalendarControlBase calendar) : base(calendar) {
			DateNavigator = Calendar as DateNavigator;
			Controller = DateNavigator.Controller;
		}
		private DateNavigator DateNavigator { get; }
		private DateNavigatorController Controller { get; }
		private bool ViewWasDecremented { get; set; }
		protected internal SchedulerDateRangeCollection Selection => (SchedulerDateRangeCollection)base.Selection;
		public override void Clear() {
			base.Clear();
			ViewWasDecremented = false;
		}
		/// <summary>
		/// Remembers whether setting the date changed the calendar view, for example by drilling
		/// down from a month or year view. The scroll that follows on mouse-up is then suppressed
		/// for that click.
		/// </summary>
		protected override void ProcessDayNumberClick(DalratraEditors.Calendar.CalendarCellViewInfo cell, Action<DateTime, bool> setEditDateHandler) {
			DalratraEditors.Controls.DateEditCalendarViewType prevView = DateNavigator.View;
			// The date is set under the sync lock so that the navigator does not resynchronise its
			// selection halfway through the click.
			DateNavigator.SyncSelectionLocker.DoLockedAction(() => setEditDateHandler(cell.Date, false));
			ViewWasDecremented = !(prevView == DateNavigator.View);
		}
		protected override bool CanScrollCalendarOnMouseUp(DalratraEditors.Calendar.CalendarHitInfoType hitInfoType) {
			if (ViewWasDecremented)
				return false;
			if (hitInfoType != DalratraEditors.Calendar.CalendarHitInfoType.Cell)
				return false;
			if (!DateNavigator.CanSyncSelection)
				return false;
			return DateNavigator.View == DalratraEditors.Controls.DateEditCalendarViewType.MonthInfo;
		}
		protected override void ApplySelectionRestrictions() {
			Controller.SyncSelection();
		}
		protected override DateTime AdjustSelectionStart(DateTime start, DateTime end) {
			// The cell under the mouse-down point anchors the adjustment. When there is no such
			// cell, the start date is used instead.
			return DateNavigator.AdjustSelectionStart(DownInfo?.Cell?.Date ?? start, start, end);
		}
		protected override DateTime AdjustSelectionEnd(DateTime start, DateTime end) {
			return DateNavigator.AdjustSelectionEnd(DownInfo?.Cell?.Date ?? start, start, end);
		}
	}
	/// <summary>
	/// Named group of resources. Id defaults to the category instance itself, so two categories
	/// created without an explicit id never compare equal by id.
	/// </summary>
	public class ResourceCategory : INotifyPropertyChanged, IResourceCategory {
		internal static IEqualityComparer<ResourceCategory> IdEqualityComparer { get; } = new Internal.ResourceCategoryEqualityComparerById();
		private Resource active;
		private string caption;
		SchedulerLocker UpdateLocker { get; } = new SchedulerLocker();
		internal ResourceCategory(object id) : this() {
			this.Id = id;
		}
		public ResourceCategory() {
			ResourceBaseCollection resources = new ResourceBaseCollection();
			// The subscription is made before Resources is assigned, so resources added by the
			// other constructors already raise ResourceAdded and update the selection.
			SubscribeResources(resources);
			Resources = resources;
			this.Id = this;
		}
		public ResourceCategory(IEnumerable<Resource> resources) : this() {
			foreach (var resource in resources) {
				Resources.Add(resource);
			}
		}
		public IList<Resource> Resources { get; private set; }
		public Resource SelectedResource {
			get { return active; }
			// Setting a resource that is not in Resources, including null when the list has no
			// null, is silently ignored.
			set {
				if (SelectedResource == value)
					return;
				if (!Resources.Contains(value))
					return;
				active = value;
				RaisePropertyChanged("SelectedResource");
			}
		}
		public string Caption {
			get { return caption; }
			set {
				if (Caption == value)
					return;
				caption = value;
				RaisePropertyChanged("Caption");
			}
		}
		internal event EventHandler<Internal.ResourceAddedToCategoryEventArgs> ResourceAdded;
		internal object Id { get; private set; }
		internal bool IsUpdating => UpdateLocker.IsLocked;
		internal bool IsReadOnly { get; set; }
		object IResourceCategory.Id => Id;
		internal event PropertyChangedEventHandler PropertyChanged;
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
			add { PropertyChanged += value; }
			remove { PropertyChanged -= value; }
		}
		internal void RemoveIfExists(Resource resource) {
			int index = Resources.IndexOf(resource);
			if (index < 0)
				return;
			Resources.RemoveAt(index);
		}
		internal Resource GetResourceById(object id) {
			// Throws if id is null, because Equals is called on the id.
			return Resources.FirstOrDefault(r => id.Equals(r.Id));
		}
		internal bool Intersect(ResourceIdCollection ids) {
			return Resources.Any(r => ids.Contains(r.Id));
		}
		internal ResourceCategory Clone(ResourceBaseCollection availableResources) {
			var result = new ResourceCategory(this.Id);
			result.Caption = this.Caption;
			foreach (Resource resource in Resources) {
				if (availableResources.Contains(resource))
					result.Resources.Add(resource);
			}
			// The selection is copied only when some resources survive the filter. If the old
			// selection was filtered out, the setter ignores it and the first remaining resource
			// stays selected.
			if (result.Resources.Count > 0) {
				result.SelectedResource = this.SelectedResource;
			}
			return result;
		}
		/// <summary>
		/// Rebuilds the list from storage by id. Resources with a null id are dropped, and the
		/// whole rebuild runs under the lock so that listeners see an updating state.
		/// </summary>
		internal void ReloadResources(IResourceStorage storage) {
			using (UpdateLocker.Lock()) {
				IList<object> ids = new List<object>();
				foreach (Resource resource in Resources) {
					if (object.ReferenceEquals(resource.Id, null))
						continue;
					ids.Add(resource.Id);
				}
				Resources.Clear();
				foreach (object id in ids) {
					// Whatever the storage returns for an id is added unchecked, which can include
					// null.
					Resources.Add(storage.GetResourceById(id));
				}
			}
		}
		void RaisePropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		void SubscribeResources(ResourceBaseCollection resources) {
			resources.CollectionChanged += OnResourcesCollectionChanged;
		}
		void OnResourcesCollectionChanged(object sender, DevExpress.Utils.CollectionChangedEventArgs<Resource> e) {
			using (UpdateLocker.Lock()) {
				// Keeps a valid selection after every change; the selection becomes null when the
				// list is emptied.
				if (SelectedResource == null || !Resources.Contains(SelectedResource))
					SelectedResource = Resources.FirstOrDefault();
				if (e.Action == Utils.CollectionChangedAction.Add)
					RaiseResourceAdded(e.Element);
				// A Reset re-announces every resource, so the owning collection re-enforces
				// uniqueness for all of them.
				if (e.Action == Utils.CollectionChangedAction.Reset)
					foreach (var item in Resources) {
						RaiseResourceAdded(item);
					}
			}
			// This is raised after the lock is released, so the collection treats the change as a
			// final one rather than an update.
			RaisePropertyChanged("Resources");
		}
		bool IResourceCategory.Intersect(ResourceIdCollection ids) {
			return Intersect(ids);
		}
		Resource IResourceCategory.GetResourceById(object id) {
			return GetResourceById(id);
		}
		void RaiseResourceAdded(Resource resource) {
			ResourceAdded?.Invoke(this, new Internal.ResourceAddedToCategoryEventArgs(resource));
		}
	}
	/// <summary>
	/// Enforces that each resource belongs to only one category. Adding a resource to one category
	/// removes it from the others, and a category left empty is removed.
	/// </summary>
	public class ResourceCategoryCollection : SchedulerCollectionBase<ResourceCategory> {
		SchedulerLocker UpdateLocker { get; } = new SchedulerLocker();
		internal ResourceCategoryCollection() : base(Utils.DXCollectionUniquenessProviderType.InnerList) { }
		internal bool IsUpdating => UpdateLocker.IsLocked;
		protected override bool IsIndexCacheEnabled => false;
		internal event EventHandler ContentChanged;
		protected override bool OnRemove(int index, ResourceCategory value) {
			UnsubscribeGroup(value);
			return base.OnRemove(index, value);
		}
		protected override bool OnInsert(int index, ResourceCategory value) {
			// Empty categories are rejected on insert.
			if (value.Resources.Count == 0)
				return false;
			using (UpdateLocker.Lock()) {
				foreach (Resource resource in value.Resources) {
					EnsureResourceUniqueForAllGroups(value, resource);
				}
			}
			SubscribeGroup(value);
			return base.OnInsert(index, value);
		}
		protected override bool OnClear() {
			ForEach(x => UnsubscribeGroup(x));
			return base.OnClear();
		}
		void SubscribeGroup(ResourceCategory category) {
			category.ResourceAdded += OnGroupResourceAdded;
			INotifyPropertyChanged notifier = category;
			if (notifier != null)
				notifier.PropertyChanged += OnResourceCategoryPropertyChanged;
		}
		void OnResourceCategoryPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (IsUpdateLocked)
				return;
			var resCat = (ResourceCategory)sender;
			// While the category is updating, the collection's lock is held during the
			// notification, so handlers can read IsUpdating.
			using (resCat.IsUpdating ? UpdateLocker.Lock() : null) {
				ContentChanged(this, e);
			}
		}
		void UnsubscribeGroup(ResourceCategory category) {
			category.ResourceAdded -= OnGroupResourceAdded;
			INotifyPropertyChanged notifier = category;
			if (notifier != null)
				notifier.PropertyChanged -= OnResourceCategoryPropertyChanged;
		}
		void OnGroupResourceAdded(object sender, Internal.ResourceAddedToCategoryEventArgs e) {
			EnsureResourceUniqueForAllGroups(((ResourceCategory)sender), e.Resource);
		}
		/// <summary>
		/// The empty categories are collected first and removed after the loop, because removing
		/// them inside the loop would modify the collection while it is being enumerated.
		/// </summary>
		void EnsureResourceUniqueForAllGroups(ResourceCategory senderGroup, Resource newResource) {
			using (senderGroup.IsUpdating ? UpdateLocker.Lock() : null) {
				var emptyGroups = new List<ResourceCategory>();
				foreach (ResourceCategory category in this) {
					if (senderGroup == category)
						continue;
					category.RemoveIfExists(newResource);
					if (category.Resources.Count == 0)
						emptyGroups.Add(category);
				}
				emptyGroups.ForEach(x => Remove(x));
			}
		}
	}
}
