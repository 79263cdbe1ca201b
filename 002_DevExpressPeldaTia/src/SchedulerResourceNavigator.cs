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
