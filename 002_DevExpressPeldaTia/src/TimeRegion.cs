/*
 * Describes a span of time, optionally recurring, with excluded dates and a resource list, and
 * reports edits through INotifyPropertyChanged. Each setter ignores an unchanged value and
 * otherwise raises PropertyChanged with the property's name. The two collection setters also move
 * the change subscription from the old list to the new one, so in-place edits raise the same
 * notification as replacing the list. Intersects expands the region into intervals for a query
 * range and tests them one at a time.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia {
	public class TimeRegion : INotifyPropertyChanged {
		#region Fields
		RecurrenceInfo recurrence;
		DateTime start;
		DateTime end;
		IList<object> resourceIds;
		IList<DateTime> exceptionDates;
		/// <summary>
		/// Starts true to match the DefaultValue attribute on Editable.
		/// </summary>
		bool editable = true;
		#endregion
		/// <summary>
		/// Assigning through the setters rather than the fields attaches the collection listeners
		/// from the start; the unsubscribe step sees null and does nothing.
		/// </summary>
		public TimeRegion() {
			ResourceIds = new ResourceIdCollection();
			ExceptionDates = new ObservableCollection<DateTime>();
		}
		#region Properties
		public DateTime Start {
			get {
				return start;
			}
			set {
				if (start == value)
					return;
				start = value;
				RaisePropertyChanged("Start");
			}
		}
		public DateTime End {
			get {
				return end;
			}
			set {
				if (end == value)
					return;
				end = value;
				RaisePropertyChanged("End");
			}
		}
		public RecurrenceInfo Recurrence {
			get { return recurrence; }
			set {
				if (recurrence == value)
					return;
				this.recurrence = value;
				RaisePropertyChanged("Recurrence");
			}
		}
		public IList<object> ResourceIds {
			get { return resourceIds; }
			set {
				// Only ResourceIdCollection instances are watched; any other IList is stored, but
				// its in-place edits raise nothing.
				if (resourceIds == value)
					return;
				UnsubscribeResourceIdsEvents(ResourceIds);
				this.resourceIds = value;
				// The notification is raised after the field is set, so handlers read the new
				// list.
				RaisePropertyChanged("ResourceIds");
				SubscribeResourceIdsEvents(value);
			}
		}
		public IList<DateTime> ExceptionDates {
			get {
				return exceptionDates;
			}
			set {
				if (exceptionDates == value)
					return;
				// Any list implementing INotifyCollectionChanged is watched here, a wider rule
				// than the one for ResourceIds.
				UnsubscribeExceptionDates(ExceptionDates);
				exceptionDates = value;
				RaisePropertyChanged("ExceptionDates");
				SubscribeExceptionDates(ExceptionDates);
			}
		}
		[DefaultValue(true)]
		public bool Editable {
			get { return editable; }
			set {
				if (editable == value)
					return;
				editable = value;
				RaisePropertyChanged("Editable");
			}
		}
		internal AppearanceObject CellsAppearance { get; set; }
		#endregion
		event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Subscribers can reach the event only through the interface; RaisePropertyChanged invokes
		/// the private event behind it.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { this.PropertyChanged += value; } remove { this.PropertyChanged -= value; } }
		/// <summary>
		/// Returns true at the first interval from TimeRegionIntervalsCalculator that passes
		/// IntersectsWithExcludingBounds against the query, and false if none pass or none are
		/// produced. A null provider leaves the helper null, so intervals are compared as
		/// calculated.
		/// </summary>
		public bool Intersects(TimeInterval storageTimeZoneInterval, SchedulerControl clientTimeZoneProvider) {
			TimeZoneHelper clientHelper = clientTimeZoneProvider?.TimeZoneHelper;
			foreach (TimeInterval storageIntervalInStorageTimeZone in TimeRegionIntervalsCalculator.Calculate(this, storageTimeZoneInterval, clientHelper)) {
				// With a client helper, each interval is converted by FromClientTime before the
				// comparison.
				TimeInterval storageInterval = (clientHelper == null)
					? storageIntervalInStorageTimeZone
					: clientHelper.FromClientTime(storageIntervalInStorageTimeZone);
				if (storageInterval.IntersectsWithExcludingBounds(storageTimeZoneInterval))
					return true;
			}
			return false;
		}
		public bool Intersects(TimeInterval storageTimeZoneInterval) {
			// Without a provider, no time-zone conversion is applied.
			return Intersects(storageTimeZoneInterval, null);
		}
		void SubscribeResourceIdsEvents(IList<object> resourceIds) {
			ResourceIdCollection resourceIdsList = resourceIds as ResourceIdCollection;
			if (resourceIdsList != null)
				resourceIdsList.CollectionChanged += OnResourceIdsChanged;
		}
		void UnsubscribeResourceIdsEvents(IList<object> resourceIds) {
			ResourceIdCollection resourceIdsList = resourceIds as ResourceIdCollection;
			if (resourceIdsList != null)
				resourceIdsList.CollectionChanged -= OnResourceIdsChanged;
		}
		void OnResourceIdsChanged(object sender, CollectionChangedEventArgs<object> e) {
			RaisePropertyChanged("ResourceIds");
		}
		void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		void UnsubscribeExceptionDates(IList<DateTime> exceptionDates) {
			INotifyCollectionChanged items = exceptionDates as INotifyCollectionChanged;
			if (items != null)
				items.CollectionChanged -= OnExceptionDatesChanged;
		}
		void SubscribeExceptionDates(IList<DateTime> exceptionDates) {
			INotifyCollectionChanged items = exceptionDates as INotifyCollectionChanged;
			if (items != null)
				items.CollectionChanged += OnExceptionDatesChanged;
		}
		void OnExceptionDatesChanged(object sender, NotifyCollectionChangedEventArgs e) {
			RaisePropertyChanged("ExceptionDates");
		}
	}
}
