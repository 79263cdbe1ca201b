/*
 * Holds an appointment's own fields (text, keys, time interval, resources, custom fields,
 * reminders and recurrence links) and puts each change through a two-step protocol. A setter first
 * asks PropertyChanging listeners, who can veto; it then writes the field and calls
 * OnPropertyChanged, which clears the cached original occurrence times when the interval or
 * recurrence changes. CreateRecurrenceChain picks the recurrence chain from the type: a new chain
 * for a pattern, the pattern's own chain for occurrences and exceptions, an empty chain otherwise.
 * When RowHandle is a notifying source object, its property changes are loaded back through the
 * storage's source object manager. Grouped edits share one BeginUpdate/EndUpdate batch.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using System;
using System.ComponentModel;

namespace DevExpress.PeldaTia.Internal.Implementations {
	public partial class AppointmentItem : Appointment, IPersistentObject, IBatchUpdateable, IDisposable, IIdProvider, IInternalAppointment, IInternalPersistentObject, INotifyPropertyChanged, INotifyPropertyChanging {
		/// <summary>
		/// Property names used when reminder, recurrence-info and resource-id changes are reported
		/// through the changing and changed events.
		/// </summary>
		const string STR_Reminders = "Reminders";
		const string STR_RecurrenceInfo = "RecurrenceInfo";
		const string STR_ResourceIds = "ResourceIds";
		string subject;
		string description;
		string location;
		object id;
		object rowHandle;
		TimeInterval interval;
		object labelKey;
		object statusKey;
		string timeZoneId;
		/// <summary>
		/// The ResourceId getter reads element 0, so it needs at least one id; the ResourceId
		/// setter stores EmptyResourceId.Id in place of null, so that path never leaves the
		/// collection empty.
		/// </summary>
		readonly AppointmentResourceIdCollection resourceIds;
		AppointmentType type;
		int percentComplete;
		TimeZoneEngine timeZoneEngine;
		/// <summary>
		/// For occurrences and exceptions this holds the same chain object as
		/// Pattern.RecurrenceChain, so exception lists and recurrence info are shared with the
		/// pattern.
		/// </summary>
		IRecurrenceChain recurrenceChain;
		object recurrenceInfoId;
		int recurrenceIndex;
		/// <summary>
		/// Becomes true once an index is assigned through SetRecurrenceParts, or in AssignInternal
		/// for occurrences; the final RecurrenceInfo notification in SetRecurrenceParts requires
		/// it.
		/// </summary>
		bool isRecurrenceIndexSet;
		/// <summary>
		/// Cached results of AppointmentQueryTimeCalculator. Null means the value is recomputed on
		/// the next read of OriginalOccurrenceStart or OriginalOccurrenceEnd; ResetQueryTime and
		/// the interval setters clear them.
		/// </summary>
		DateTime? queryStart;
		DateTime? queryEnd;
		readonly BatchUpdateHelper updateHelper;
		readonly ItemCustomFieldCollection customFields;
		AppointmentItem pattern;
		/// <summary>
		/// True while PropertyChanging handlers run. Any RaisePropertyChanging call made from
		/// inside a handler skips the event and returns true, so handlers that set properties are
		/// not asked again recursively.
		/// </summary>
		bool propertyChangingLock;
		bool isReady;
		AppointmentRemindersContainer appointmentReminders;
		public AppointmentItem() : this(AppointmentType.Normal) { }
		public new object Id { 
			get { return id; } 
			set { 
				// object.Equals compares boxed values by value and handles null, so assigning a
				// boxed 5 over a boxed 5 raises no events.
				if (object.Equals(id, value))
					return;
				if (!RaisePropertyChanging("Id", id, value))
					return;
				this.id = value; 
				OnPropertyChanged("Id"); 
			} 
		}
		/// <summary>
		/// Delegates to SetInterval with no explicit end; if moving the start also moves
		/// Interval.End, SetInterval reports an End change as well.
		/// </summary>
		public new DateTime Start { 
			get { return Interval.Start; } 
			set { 
				if (Interval.Start == value)
					return;
				SetInterval(value, null);
			} 
		}
		public new DateTime End { 
			get { return Interval.End; }
			set { 
				if (Interval.End == value)
					return;
				if(!RaisePropertyChanging("End", Interval.End, value))
					return;
				queryEnd = null; 
				Interval.End = value; 
				OnPropertyChanged("End");
			} 
		}
		public new TimeSpan Duration { 
			get { return Interval.Duration; }
			set { 
				if (Interval.Duration == value)
					return;
				// Duration changes are reported under the "End" property name, with the old and
				// new durations as the values.
				if (!RaisePropertyChanging("End", Interval.Duration, value))
					return;
				queryEnd = null;
				Interval.Duration = value; 
				OnPropertyChanged("End");
			} 
		}
		public new bool AllDay { 
			get { return Interval.AllDay; }
			set { 
				if (Interval.AllDay == value)
					return;
				if(!RaisePropertyChanging("AllDay", Interval.AllDay, value))
					return;
				Interval.AllDay = value; 
				OnPropertyChanged("AllDay");
			} 
		}
		public new string Subject {
			get { return subject; }
			set {
				if (subject == value)
					return;
				if(!RaisePropertyChanging("Subject", subject, value))
					return;
				subject = value; 
				OnPropertyChanged("Subject");
			}
		}
		public new string Description {
			get { return description; }
			set {
				if (description == value)
					return;
				if (!RaisePropertyChanging("Description", description, value))
					return;
				description = value; 
				OnPropertyChanged("Description");
			}
		}
		public new string Location {
			get { return location; }
			set {
				if (location == value)
					return;
				if (!RaisePropertyChanging("Location", location, value))
					return;
				location = value;
				OnPropertyChanged("Location");
			}
		}
		public new object LabelKey {
			get { return labelKey; }
			set {
				if (object.Equals(labelKey, value))
					return;
				if (!RaisePropertyChanging("LabelKey", labelKey, value))
					return;
				this.labelKey = value; 
				OnPropertyChanged("LabelKey");
			}
		}
		public new object StatusKey {
			get { return statusKey; }
			set {
				if (object.Equals(statusKey, value))
					return;
				if (!RaisePropertyChanging("StatusKey", statusKey, value))
					return;
				this.statusKey = value; 
				OnPropertyChanged("StatusKey");
			}
		}
		public new string TimeZoneId {
			get { return timeZoneId; }
			set {
				if (timeZoneId == value)
					return;
				if (!RaisePropertyChanging("TimeZoneId", timeZoneId, value))
					return;
				// The new zone id reaches the recurrence info only after the change has passed the
				// veto check.
				if(RecurrenceInfo != null)
					((IInternalRecurrenceInfo)RecurrenceInfo).SetTimeZoneId(value);
				timeZoneId = value; 
				OnPropertyChanged("TimeZoneId");
			}
		}
		public new object ResourceId {
			get { return resourceIds[0]; }
			set {
				// The early exit needs exactly one id. For example, with ids {A, B}, setting A
				// still replaces the collection with {A}.
				if (ResourceIds.Count == 1 && Object.Equals(resourceIds[0], value))
					return;
				AggregateAppointmentChangedNotification(() => {
					// A single veto check covers the whole replacement, using a one-element
					// preview collection and a Refresh action. It is skipped when nobody listens
					// or when this runs inside a changing handler.
					if (!IsDisabledRaisePropertyChanging()) {
						AppointmentResourceIdCollection collection = new AppointmentResourceIdCollection();
						collection.Add(value);
						if (!RaisePropertyChanging(STR_ResourceIds, collection, new CollectionChangedEventArgs<object>(CollectionChangedAction.Refresh, null)))
							return;
					}
					try {
						resourceIds.BeginUpdate();
						// The changing handler is detached so Clear and Add don't ask listeners
						// again item by item. CollectionChanged stays attached, so the changed
						// notification still arrives. The finally block reattaches the handler
						// even if an add throws.
						resourceIds.CollectionChanging -= new CollectionChangingEventHandler<object>(OnResourceIdsCollectionChanging);
						resourceIds.Clear();
						resourceIds.Add(value ?? EmptyResourceId.Id);
					}
					finally {
						resourceIds.CollectionChanging += new CollectionChangingEventHandler<object>(OnResourceIdsCollectionChanging);
						resourceIds.EndUpdate();
					}
				});
			}
		}
		public new AppointmentResourceIdCollection ResourceIds { get { return resourceIds; } }
		public new bool LongerThanADay { get { return Interval.LongerThanADay; } }
		public new AppointmentType Type { 
			get { return type; } 
			set {
				// Runs SetType inside a batch, with the changing event enabled.
				AggregateAppointmentChangedNotification(() => {
					SetType(value, true);
				});
			} 
		}
		public new int PercentComplete { 
			get { return percentComplete; }
			set {
				if (percentComplete == value)
					return;
				if (!RaisePropertyChanging("PercentComplete", percentComplete, value))
					return;
				this.percentComplete = value; 
				OnPropertyChanged("PercentComplete");
			}
		}
		public new object RowHandle { 
			get { return rowHandle; } 
			// Unsubscribes from the old source object before switching and subscribes to the new
			// one. Setting null leaves nothing subscribed, because the cast to
			// INotifyPropertyChanged yields null.
			internal set {
				if (object.Equals(rowHandle, value))
					return;
				if (rowHandle != null)
					UnsubscribeRowHandlePropertyChanged();
				rowHandle = value;
				SubscribeRowHandlePropertyChanged();
			} 
		}
		public new bool SameDay { get { return Interval.SameDay; } }
		public new bool IsBase { get { return type.IsBase(); } }
		/// <summary>
		/// True for every non-Normal type, including Pattern and DeletedOccurrence.
		/// </summary>
		public new bool IsRecurring { get { return type != AppointmentType.Normal; } }
		public new bool IsOccurrence { get { return type.IsOccurrence(); } }
		public new bool IsException { get { return type.IsException(); } }
		public new IRecurrenceInfo RecurrenceInfo { get { return RecurrenceChain == null ? null : RecurrenceChain.RecurrenceInfo; } }
		public new Appointment RecurrencePattern { get { return Pattern; } }
		public new bool HasExceptions { get { return RecurrenceChain.RecurrenceExceptions.Count != 0; } }
		public new int RecurrenceIndex { get { return recurrenceIndex; } }
		public bool IsDisposed { get; private set; }
		public new DateTime OriginalOccurrenceStart { 
			get {
				// Computed lazily; a single CalcQueryTime call fills both the start and the end
				// cache.
				if (!queryStart.HasValue)
					CalcQueryTime();
				return queryStart.Value;
			} 
		}
		public new DateTime OriginalOccurrenceEnd { 
			get {
				if (!queryEnd.HasValue)
					CalcQueryTime();
				return queryEnd.Value;
			} 
		}
		public new CustomFieldCollection CustomFields { get { return customFields; } }
		public new bool HasReminder {
			get { return Reminders.Count > 0; }
			// Setting false clears all reminders. Setting true adds one reminder created by the
			// container; when the value already matches, nothing happens.
			set {
				if (HasReminder == value)
					return;
				if (!value)
					Reminders.Clear();
				else
					Reminders.Add(CreateNewReminder());
			}
		}
		public new Reminder Reminder { get { return HasReminder ? Reminders[0] : null; } }
		public new ReminderCollection Reminders { get { return AppointmentReminders.Reminders; } }
		public new bool IsUpdateLocked { get { return updateHelper.IsUpdateLocked; } }
		internal AppointmentRemindersContainer AppointmentReminders { 
			// Created on first access as an empty, uncopied container, so Reminders never returns
			// null.
			get { 
				if (appointmentReminders == null) 
					CreateRemindersFromCollection(new ReminderCollection(), false); 
				return appointmentReminders; 
			} 
		}
		internal AppointmentDataStorage AppointmentStorage { get; set; }
		internal DstBehaviorType ReminderDstBehaviorType { get; set; } 
		int Appointment.LabelId {
			get {
				// A key that can't be converted yields 0. For example, "3" gives 3 and "abc" gives
				// 0. The setter stores the int, boxed, as the key.
				try {
					return Convert.ToInt32(LabelKey);
				}
				catch {
					return 0;
				}
			}
			set { LabelKey = value; }
		}
		int Appointment.StatusId {
			get {
				try {
					return Convert.ToInt32(StatusKey);
				}
				catch {
					return 0;
				}
			}
			set { StatusKey = value; }
		}
		object IPersistentObject.RowHandle {
			get { return RowHandle; }
			set { RowHandle = value; }
		}
		BatchUpdateHelper IBatchUpdateable.BatchUpdateHelper {
			get { return updateHelper; }
		}
		AppointmentBaseCollection IInternalAppointment.PatternExceptions { get { return RecurrenceChain.RecurrenceExceptions; } }
		IRecurrenceChain IInternalAppointment.RecurrenceChain { get { return RecurrenceChain; } }
		IAppointmentReminders IInternalAppointment.AppointmentReminders { get { throw new NotSupportedException(); } }
		TimeZoneEngine IInternalAppointment.TimeZoneEngine { get { return TimeZoneEngine; } set { TimeZoneEngine = value; } }
		object IInternalAppointment.RecurrenceInfoId { get { return RecurrenceInfoId; } set { RecurrenceInfoId = value; } }
		/// <summary>
		/// These members only satisfy the interface: the flag reads false and writes are dropped.
		/// </summary>
		bool IInternalPersistentObject.ChangeCancelled { get { return false; } set { } }
		bool IInternalPersistentObject.DeferChangingToEndUpdate { get { return false; } }
		NamedItemNotificationCollection<MappingBase> IInternalPersistentObject.ActualMappings { 
			get { 
				return ActualMappings; 
			} 
			set { 
				ActualMappings = (AppointmentActualMappingCollection)value; 
			} 
		}
		DataColumnInfoCollection IInternalPersistentObject.RowColumns { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		bool IInternalPersistentObject.IsReady { get { return isReady; } set { isReady = value; } }
		/// <summary>
		/// Returns true when the change may go ahead. Handlers get an AdvPropertyChangingEventArgs
		/// and veto by setting Cancel. shouldRaise only sets ShouldRaiseEvent on the args; the
		/// handlers still run and can still cancel. The lock is released in finally even if a
		/// handler throws.
		/// </summary>
		protected internal bool RaisePropertyChanging(string propertyName, object oldValue, object newValue, bool shouldRaise) {
			if (IsDisabledRaisePropertyChanging())
				return true;
			propertyChangingLock = true;
			try {
				AdvPropertyChangingEventArgs e = new AdvPropertyChangingEventArgs(propertyName, oldValue, newValue) { ShouldRaiseEvent = shouldRaise };
				PropertyChanging(this, e);
				return !e.Cancel;
			} finally {
				propertyChangingLock = false;
			}
		}
		bool IsDisabledRaisePropertyChanging() {
			// Raising is disabled when nobody subscribes or while a changing handler is running.
			return PropertyChanging == null || propertyChangingLock;
		}
		protected internal bool RaisePropertyChanging(string propertyName, object oldValue, object newValue) {
			return RaisePropertyChanging(propertyName, oldValue, newValue, true);
		}
		protected internal void OnPropertyChanged(string propertyName) {
			AggregateAppointmentChangedNotification(() => {
				// A null or empty name means everything may have changed, so the cached times are
				// reset for that case as well as for interval and recurrence changes.
				if (String.IsNullOrEmpty(propertyName) || propertyName == STR_RecurrenceInfo || propertyName == "Start" || propertyName == "End" || propertyName == "Duration")
					ResetQueryTime();
				RaisePropertyChanged(propertyName);
			});
		}
		/// <summary>
		/// Factory used by CopyCore; a derived class can override it so copies keep its own type.
		/// </summary>
		protected virtual AppointmentItem CreateAppointmentItem(AppointmentType type) {
			return new AppointmentItem(type);
		}
		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		protected void SubscribeRowHandlePropertyChanged() {
			INotifyPropertyChanged notify = RowHandle as INotifyPropertyChanged;
			if (notify != null)
				notify.PropertyChanged += OnRowHandlePropertyChanged;
		}
		protected void UnsubscribeRowHandlePropertyChanged() {
			INotifyPropertyChanged notify = RowHandle as INotifyPropertyChanged;
			if (notify != null)
				notify.PropertyChanged -= OnRowHandlePropertyChanged;
		}
		/// <summary>
		/// Pulls values from the source object into this item. An empty property name reloads every
		/// property; otherwise only that property is reloaded. The manager's suppression flag stays
		/// set during the load and is cleared in finally.
		/// </summary>
		protected void OnRowHandlePropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (AppointmentStorage == null)
				return;
			AppointmentStorage.SourceObjectManager.SuppressIngEvent = true;
			try {
				if (String.IsNullOrEmpty(e.PropertyName)) {
					AppointmentStorage.SourceObjectManager.LoadAllProperties(this);
				}
				else {
					AppointmentStorage.SourceObjectManager.LoadPropertyValue(this, e.PropertyName);
					// When times are saved per appointment, a time zone change also reloads Start
					// and RecurrenceInfo, which are read in terms of that zone.
					if (AppointmentStorage.Mappings.DateTimeSavingMode == DateTimeSavingMode.Appointment)
						if (e.PropertyName == "TimeZoneId") {
							AppointmentStorage.SourceObjectManager.LoadPropertyValue(this, "Start");
							AppointmentStorage.SourceObjectManager.LoadPropertyValue(this, STR_RecurrenceInfo);
						}
				}
			}
			catch (Exception) {
				throw;
			}
			finally {
				AppointmentStorage.SourceObjectManager.SuppressIngEvent = false;
			}
		}
		#endregion
		#region INotifyPropertyChanging Implementation
		public event PropertyChangingEventHandler PropertyChanging;
		#endregion
		#region IPersistentObject Members
		public void Assign(Appointment src) {
			// The cast throws InvalidCastException for Appointment implementations other than
			// AppointmentItem.
			AppointmentItem source = (AppointmentItem) src;
			BeginUpdate();
			try {
				SetType(source.Type, false);
				TimeZoneEngine = source.TimeZoneEngine;
				TimeZoneId = source.TimeZoneId;
				AllDay = source.AllDay;
				SetInterval(source.Start, source.End);
				Subject = source.Subject;
				Location = source.Location;
				Description = source.Description;
				StatusKey = source.StatusKey;
				LabelKey = source.LabelKey;
				PercentComplete = source.PercentComplete;
				source.CustomFields.CloneTo(CustomFields);
				// The reminders are copied, and the replacement can be vetoed by PropertyChanging
				// listeners.
				CreateRemindersFromCollection(source.Reminders, true, true);
				if (source.Type == AppointmentType.Pattern)
					RecurrenceInfo.Assign(src.RecurrenceInfo);
				if (source.IsException) {
					Pattern = source.Pattern;
					SetRecurrenceIndex(source.RecurrenceIndex);
				}
				// The changing handler stays attached here, so listeners are asked about the Clear
				// and about each added id.
				resourceIds.BeginUpdate();
				try {	
					resourceIds.Clear();
					resourceIds.AddRange(source.ResourceIds);
				}
				finally {
					resourceIds.EndUpdate();
				}
			}
			finally {
				EndUpdate();
			}
		}
		#endregion
		/// <summary>
		/// Only creates the reminder; it does not add it to Reminders.
		/// </summary>
		public Reminder CreateNewReminder() {
			return AppointmentReminders.CreateNewReminder();
		}
		public Appointment FindException(int recurrenceIndex) {
			return RecurrenceChain.FindException(recurrenceIndex);
		}
		public AppointmentBaseCollection GetExceptions() {
			// A new collection, so changes to the result don't reach the chain.
			AppointmentBaseCollection exceptions = new AppointmentBaseCollection();
			exceptions.AddRange(RecurrenceChain.RecurrenceExceptions);
			return exceptions;
		}
		public Appointment GetOccurrence(int recurrenceIndex) {
			return RecurrenceChain.GetOccurrence(recurrenceIndex);
		}
		public void SetExceptionRecurrencePattern(Appointment pattern) {
			// Does nothing for non-exceptions, and throws until the appointment has been added to
			// the items, because SetRecurrenceParts registers it with the pattern's chain.
			if (!IsException)
				return;
			if (!AddedToItems)
				throw new InvalidOperationException("This appointment must be added into the Appointments collection first.");
			SetRecurrenceParts((AppointmentItem)pattern, null, null);
			OnPropertyChanged("RecurrencePattern");
		}
		public void SetExceptionRecurrenceIndex(int index) {
			if (!IsException)
				return;
			if (!AddedToItems)
				throw new InvalidOperationException("This appointment must be added into the Appointments collection first.");
			SetRecurrenceParts(null, index, null);
			OnPropertyChanged("RecurrenceIndex");
		}
		public Appointment Copy() {
			// CopyCore produces a copy of the same type. A copied occurrence is turned into a
			// Normal appointment, with no changing event for the type.
			Appointment appointment = ((IInternalAppointment)this).CopyCore();
			if (appointment.IsOccurrence)
				((IInternalAppointment)appointment).SetTypeCore(AppointmentType.Normal);
			return appointment;
		}
		public object GetRow(ISchedulerStorageBase storage) {
			return RowHandle;
		}
		public object GetSourceObject(ISchedulerStorageBase storage) {
			return RowHandle;
		}
		public object GetValue(ISchedulerStorageBase storage, string columnName) {
			if (RowHandle == null || AppointmentStorage == null)
				return null;
			object value = null;
			// Reads the column straight from the source object; with no row or storage the result
			// is null.
			AppointmentStorage.SourceObjectManager.GetSourceObjectPropertyValue(this, RowHandle, columnName, out value);
			return value;
		}
		public void SetValue(ISchedulerStorageBase storage, string columnName, object val) {
			if (RowHandle == null || AppointmentStorage == null)
				return;
			AppointmentStorage.SourceObjectManager.SetSourceObjectPropertyValue(RowHandle, columnName, val);
		}
		public void RestoreOccurrence() {
			// For an exception that has a pattern, SetType rebuilds the data from a fresh
			// occurrence at the same index and removes the item from the pattern's exception list.
			Type = AppointmentType.Occurrence;
		}
		public void DeleteExceptions() {
			RecurrenceChain.DeleteExceptions();
		}
		public void Dispose() {
			// Detaches the reminder handlers and drops the container. Clearing RowHandle through
			// its setter also unsubscribes from the source object.
			DisposeReminders();
			ActualMappings = null;
			RowHandle = null;
			AppointmentStorage = null;
			IsDisposed = true;
		}
		public void BeginUpdate() {
			updateHelper.BeginUpdate();
		}
		public void EndUpdate() {
			updateHelper.EndUpdate();
		}
		public void CancelUpdate() {
			updateHelper.CancelUpdate();
		}
		#region AssignInternal
		/// <summary>
		/// Copies state directly into the fields, with no changing or changed events for the plain
		/// fields. Type, pattern and index are copied before CreateRecurrenceChain, because the
		/// chain is chosen from them.
		/// </summary>
		internal void AssignInternal(AppointmentItem source) {
			this.type = source.Type;
			this.pattern = source.Pattern;
			this.recurrenceIndex = source.RecurrenceIndex;
			if (IsOccurrence)
				isRecurrenceIndexSet = true;
			CreateRecurrenceChain();
			this.timeZoneEngine = source.TimeZoneEngine;
			this.timeZoneId = source.TimeZoneId;
			this.interval = source.Interval.Clone(true);
			this.subject = source.Subject;
			this.location = source.Location;
			this.description = source.Description;
			this.statusKey = source.StatusKey;
			this.labelKey = source.LabelKey;
			this.percentComplete = source.PercentComplete;
			// The handlers are detached during the clone and the batch is closed with
			// CancelUpdate; the handlers are reattached in finally.
			CustomFields.BeginUpdate();
			UnsubscribeCustomFieldsEvents();
			try {
				source.CustomFields.InternalCloneTo(this.CustomFields);
			}
			finally {
				CustomFields.CancelUpdate();
				SubscribeCustomFieldsEvents();
			}
			this.resourceIds.BeginUpdate();
			UnsubscribeResourceIdEvents();
			try {
				this.resourceIds.Clear();
				this.resourceIds.AddRange(source.ResourceIds);
			}
			finally {
				this.resourceIds.CancelUpdate();
				SubscribeResourceIdEvents();
			}
			// With cancellable set, the reminder replacement can still ask PropertyChanging
			// listeners.
			CreateRemindersFromCollection(source.Reminders, true, true);
			if (this.Type == AppointmentType.Pattern)
				((RecurrenceChain2)RecurrenceChain).RecurrenceInfoInstance.AssignInternal((RecurrenceInfo)source.RecurrenceChain.RecurrenceInfo);
		}
		/// <summary>
		/// Fills an occurrence from its pattern without changing the type. Unlike AssignInternal,
		/// it leaves the custom-field and resource handlers attached and copies no reminders.
		/// </summary>
		internal void AssignPatternDataToOccurrence(AppointmentItem pattern) {
			this.pattern = pattern;
			CreateRecurrenceChain();
			this.timeZoneEngine = pattern.TimeZoneEngine;
			this.timeZoneId = pattern.TimeZoneId;
			this.interval = pattern.Interval.Clone(true);
			this.subject = pattern.Subject;
			this.location = pattern.Location;
			this.description = pattern.Description;
			this.statusKey = pattern.StatusKey;
			this.labelKey = pattern.LabelKey;
			this.percentComplete = pattern.PercentComplete;
			CustomFields.BeginUpdate();
			try {
				pattern.CustomFields.InternalCloneTo(this.CustomFields);
			}
			finally {
				CustomFields.CancelUpdate();
			}
			this.resourceIds.BeginUpdate();
			try {
				this.resourceIds.Clear();
				this.resourceIds.AddRange(pattern.ResourceIds);
			}
			finally {
				this.resourceIds.CancelUpdate();
			}			
		}
		#endregion
		#region Pattern
		internal void SetPattern(Appointment pattern) {
			// Assigns the pattern and rebuilds the chain without registering as an exception; the
			// Pattern setter, through SetRecurrenceParts, takes care of registration.
			this.pattern = (AppointmentItem)pattern;
			CreateRecurrenceChain();
		}
		internal void SetRecurrenceIndex(int recurrenceIndex) {
			SetRecurrenceParts(null, recurrenceIndex, null);
		}
		#endregion
		#region Helpers
		protected void CreateRecurrenceChain() {
			switch (Type) {
				case AppointmentType.Normal:
					// Normal appointments drop every recurrence link, and their reminders are
					// rebuilt as a copy.
					recurrenceChain = new EmptyRecurrenceChain();
					recurrenceInfoId = null;
					pattern = null;
					CreateRemindersFromCollection(Reminders, true);
					break;
				case AppointmentType.Pattern:
					pattern = null;
					// The pattern owns a new chain, and the id comes from that chain's recurrence
					// info.
					recurrenceChain = new RecurrenceChain2(this);
					recurrenceInfoId = RecurrenceInfo.Id;
					break;
				case AppointmentType.Occurrence:
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence:
					if (Pattern != null) {
						recurrenceChain = Pattern.RecurrenceChain;
						// Only a ChangedOccurrence gets its own copy of the reminders; other
						// occurrence kinds pass the current collection to the new container
						// without copying it.
						CreateRemindersFromCollection(Reminders, Type == AppointmentType.ChangedOccurrence);
					}
					else {
						recurrenceChain = new EmptyRecurrenceChain();
						recurrenceInfoId = null;
					}
					// A type not listed in the switch leaves the chain as it was.
					if(RecurrenceInfo!=null)
						recurrenceInfoId = RecurrenceInfo.Id;
					break;
			}
		}
		void SetInterval(DateTime start, DateTime? end) {
			BeginUpdate();
			try {
				DateTime oldEnd = Interval.End;
				// If the Start change is vetoed, an explicit end is not written here, but the End
				// check below still runs. For example, with Start 10:00→11:00 vetoed and end 13:00
				// over an old end of 12:00, End still becomes 13:00 if it is allowed.
				if (Interval.Start != start && RaisePropertyChanging("Start", Interval.Start, start)) {
					queryStart = null;
					Interval.Start = start;
					if (end != null) {
						Interval.End = end.Value;
					}
					OnPropertyChanged("Start");
					// Keeps the recurrence rule's start in step with the pattern's start.
					if (Type == AppointmentType.Pattern) {
						RecurrenceInfo.Start = Start;
					}
				}
				// Without an explicit end, this reads the end after the start change. If the
				// Interval keeps its duration, moving 10:00–11:00 to start at 11:00 gives 12:00
				// and raises an End change.
				DateTime newEnd = (end != null) ? end.GetValueOrDefault() : Interval.End;
				if (newEnd == oldEnd)
					return;
				// With an explicit end, a cancelled End change puts the old end back and stops
				// here. Without one, the value is already in Interval, so the assignment below
				// writes the same value back.
				if (!RaisePropertyChanging("End", oldEnd, newEnd) && end != null) {
					Interval.End = oldEnd;
					return;
				}
				queryEnd = null;
				Interval.End = newEnd;
				OnPropertyChanged("End");
			}
			finally {
				EndUpdate();
			}
		}
		void SubscribeResourceIdEvents() {
			// Used in pairs by AssignInternal, so the bulk clone raises no per-item notifications.
			this.resourceIds.CollectionChanging += new CollectionChangingEventHandler<object>(OnResourceIdsCollectionChanging);
			this.resourceIds.CollectionChanged += new CollectionChangedEventHandler<object>(OnResourceIdsCollectionChanged);
		}
	   void UnsubscribeResourceIdEvents() {
			this.resourceIds.CollectionChanging -= new CollectionChangingEventHandler<object>(OnResourceIdsCollectionChanging);
			this.resourceIds.CollectionChanged -= new CollectionChangedEventHandler<object>(OnResourceIdsCollectionChanged);
		}
		void SubscribeCustomFieldsEvents() {
			this.customFields.PropertyChanged += OnCustomFieldChanged;
			this.customFields.PropertyChanging += OnCustomFieldChanging;
		}
		void UnsubscribeCustomFieldsEvents() {
			this.customFields.PropertyChanged -= OnCustomFieldChanged;
			this.customFields.PropertyChanging -= OnCustomFieldChanging;
		}
		/// <summary>
		/// Only detaches the handlers; the caller decides what happens to the field.
		/// </summary>
		void DisposeReminders(AppointmentRemindersContainer appointmentRemindersContainer) {
			UnsubscribeRemindersEvents(appointmentRemindersContainer);
		}
		void DisposeReminders() {
			UnsubscribeRemindersEvents(appointmentReminders);
			if (appointmentReminders != null)
				appointmentReminders = null;
		}
		/// <summary>
		/// ChangedOccurrence items, and occurrences without a pattern, get the plain container;
		/// patterns and pattern-bound Occurrence or DeletedOccurrence items get specialised ones.
		/// </summary>
		AppointmentRemindersContainer CreateReminders(bool appendSingleReminderByDefault) {
			if (Type == AppointmentType.Pattern)
				return new PatternAppointmentRemindersContainer(this, appendSingleReminderByDefault);
			if (Pattern != null && (Type == AppointmentType.Occurrence || Type == AppointmentType.DeletedOccurrence))
				return new OccurrenceAppointmentRemindersContainer(this, appendSingleReminderByDefault);
			return new AppointmentRemindersContainer(this, appendSingleReminderByDefault);
		}
		void SubscribeRemindersEvents(AppointmentRemindersContainer appointmentRemindersContainer) {
			if (appointmentRemindersContainer == null)
				return;
			appointmentRemindersContainer.PropertyChanging += OnRemindersChanging;
			appointmentRemindersContainer.PropertyChanged += OnRemindersChanged;
		}
		void UnsubscribeRemindersEvents(AppointmentRemindersContainer appointmentRemindersContainer) {
			if (appointmentRemindersContainer == null)
				return;
			appointmentRemindersContainer.PropertyChanging -= OnRemindersChanging;
			appointmentRemindersContainer.PropertyChanged -= OnRemindersChanged;
		}
		void OnRemindersChanging(object sender, CancellablePropertyChangingEventArgs e) {
			// Any reminder edit is forwarded as one Reminders change, with the current collection
			// as both the old and the new value; a veto cancels the edit.
			e.Cancel = !RaisePropertyChanging(STR_Reminders, Reminders, Reminders);
		}
		void OnRemindersChanged(object sender, PropertyChangedEventArgs e) {
			RaisePropertyChanged(STR_Reminders);
		}
		#endregion
		#region CustomField Handlers
		void OnCustomFieldChanging(object sender, PersistentObjectCancelEventArgs e) {
			// Forwards each custom-field change under the field's own property name, with its old
			// and new values.
			AdvPersistentObjectCancelEventArgs args = e as AdvPersistentObjectCancelEventArgs;
			e.Cancel = !RaisePropertyChanging(args.PropertyName, args.OldValue, args.NewValue);
		}
		void OnCustomFieldChanged(object sender, PropertyChangedEventArgs e) {
			OnPropertyChanged(e.PropertyName);
		}
		#endregion
		#region CalcQueryTime
		/// <summary>
		/// Fills both caches in one call; the getters call it only when their own cache is empty.
		/// </summary>
		void CalcQueryTime() {
			AppointmentQueryTimeCalculator.CalcQueryTime(this, out queryStart, out queryEnd);
		}
		#endregion
		#region SetRecurrenceData
		void SetRecurrenceParts(AppointmentItem newPattern, int? newIndex, object id) {
			// Index and id are stored first, so the pattern switch and the final check below see
			// them.
			if (newIndex != null) {
				isRecurrenceIndexSet = true;
				recurrenceIndex = newIndex.Value;
			}
			if (id !=null) {
				recurrenceInfoId = id;
			}
			if (newPattern != null && Pattern != newPattern) {
				// The result is not checked, so the new pattern's listeners are told about the
				// change but cannot stop the switch.
				newPattern.RaisePropertyChanging(STR_RecurrenceInfo, RecurrenceInfo, RecurrenceInfo);
				// The item moves from the old pattern's exception list to the new one's, then
				// takes the new pattern's chain and a copy of its reminders.
				if (Pattern != null)
					Pattern.RecurrenceChain.RecurrenceExceptions.Remove(this);
				newPattern.RecurrenceChain.RegisterException(this);
				SetPattern(newPattern);
				CreateRemindersFromCollection(newPattern.Reminders, true);
			}
			// When only the id is known, for example during loading, the pattern is looked up in
			// the storage's load cache. If it is found, a recursive call attaches it, and the
			// return stops the final notification from running twice.
			if(RecurrenceInfoId != null && RecurrencePattern == null && AppointmentStorage != null) {
				Appointment pattern = AppointmentStorage.AppointmentSourceObjectManager.FindPatternInLoadCache(RecurrenceInfoId);
				if(pattern != null) {
					SetRecurrenceParts((AppointmentItem) pattern, null, null);
					return;
				}
			}
			// A RecurrenceInfo change is reported only when the pattern, the id and the index are
			// all present.
			if (RecurrencePattern != null && RecurrenceInfoId != null && isRecurrenceIndexSet) {
				RaisePropertyChanging(STR_RecurrenceInfo, RecurrenceInfo, RecurrenceInfo);
				OnPropertyChanged(STR_RecurrenceInfo);
			}
		}
		#endregion
		#region ResourceIdsEvents
		void OnResourceIdsCollectionChanging(object sender, CollectionChangingEventArgs<object> e) {
			// Each add, remove or clear is forwarded with its action and element, so listeners can
			// veto it.
			e.Cancel = !RaisePropertyChanging(STR_ResourceIds, ResourceIds, new CollectionChangedEventArgs<object>(e.Action, e.Element));
		}
		void OnResourceIdsCollectionChanged(object sender, CollectionChangedEventArgs<object> e) {
			OnPropertyChanged(STR_ResourceIds);
		}
		#endregion
		#region SetAppointmentType
		public new Appointment CreateException(AppointmentType type, int recurrenceIndex) {
			return RecurrenceChain.CreateException(type, recurrenceIndex);
		}
		void ValidateNewType(AppointmentType newType) {
			// Occurrence→Pattern is rejected, as is any base type→Occurrence; every other change
			// is allowed.
			bool b = (Type.IsBase() && newType == AppointmentType.Occurrence) || (Type == AppointmentType.Occurrence && newType == AppointmentType.Pattern);
			if (b) {
				throw new InvalidOperationException(String.Format("One does not simply convert an appointment from {0} to {1}", Type, newType));
			}
		}
		internal void SetType(AppointmentType newType, bool shouldRaisePropertyChanging) {
			if (Type == newType)
				return;
			ValidateNewType(newType);
			// A veto here leaves the type and the chain untouched.
			if (!RaisePropertyChanging("Type", type, newType, shouldRaisePropertyChanging))
				return;
			// Turning an occurrence into an exception registers it in the pattern's chain and
			// resets the pattern's cached times.
			if (Type == AppointmentType.Occurrence && newType.IsException()) {
				type = newType;
				CreateRecurrenceChain();
				Pattern.RecurrenceChain.RegisterException(this);
				RaisePropertyChanged("Type");
				Pattern.ResetQueryTime();
			}
			else {
				if (IsException) {
					if(RecurrencePattern != null) {
						if (newType == AppointmentType.Occurrence) {
							// The item is rebuilt from a freshly generated occurrence at the same
							// index, which replaces its exception data.
							Appointment occurrence = RecurrenceChain.CreateOccurrence(RecurrenceIndex);
							AssignInternal((AppointmentItem)occurrence); 
						}
						// Becoming a base type detaches the item from the pattern completely.
						if (newType.IsBase()) {
							RecurrenceChain.RecurrenceExceptions.Remove(this);
							pattern = null;
						}
						if (newType == AppointmentType.Occurrence) {
							RecurrenceChain.RecurrenceExceptions.Remove(this);
						}
					}
					type = newType;
					CreateRecurrenceChain();
					RaisePropertyChanged("Type");
				}
				else {
					// Other changes only rebuild the chain from the new type and reset the cached
					// times.
					type = newType;
					CreateRecurrenceChain();
					ResetQueryTime();
					RaisePropertyChanged("Type");
				}
			}
		}
		#endregion
		void AggregateAppointmentChangedNotification(Action propertySetAction) {
			// EndUpdate runs in finally, so an exception inside the action still closes the batch.
			BeginUpdate();
			try {
				propertySetAction();
			}
			finally {
				EndUpdate();
			}
		}
		void IInternalAppointment.AppointmentRemindersChanged() {
			throw new NotSupportedException();
		}
		void IPersistentObject.Assign(IPersistentObject source) {
			// A source that isn't an Appointment is ignored.
			Appointment src = source as Appointment;
			if (src != null)
				Assign(src);
		} 
		int IInternalAppointment.BeginDismissReminder(Reminder reminder) {
			// Returns -1 when the reminder isn't in the list. End and Cancel do nothing, so
			// cancelling a dismiss does not put the reminder back.
			int index = Reminders.IndexOf(reminder);
			if (index >= 0)
				Reminders.RemoveAt(index);
			return index;
		}
		void IInternalAppointment.EndDismissReminder(Reminder reminder) { }
		void IInternalAppointment.CancelDismissReminder(Reminder reminder, int index) { }
		bool IInternalPersistentObject.CanDelete() { 
			throw new NotSupportedException();
		}
		Appointment IInternalAppointment.CopyCore() {
			// A new item of the same type, filled by AssignInternal with no events.
			AppointmentItem appointment = CreateAppointmentItem(Type);
			appointment.AssignInternal(this);
			return appointment;
		}
		void IInternalAppointment.CopyResources(Appointment src) {
			// One Refresh veto covers the whole copy; during Clear and AddRange the per-item
			// changing handler is detached, while the changed handler still fires.
			if (!RaisePropertyChanging(STR_ResourceIds, src.ResourceIds, new CollectionChangedEventArgs<object>(CollectionChangedAction.Refresh, null)))
				return;
			resourceIds.BeginUpdate();
			try {
				resourceIds.CollectionChanging -= new CollectionChangingEventHandler<object>(OnResourceIdsCollectionChanging);
				resourceIds.Clear();
				resourceIds.AddRange(src.ResourceIds);
			}
			finally {
				resourceIds.CollectionChanging += new CollectionChangingEventHandler<object>(OnResourceIdsCollectionChanging);
				resourceIds.EndUpdate();
			}
		}
		TimeInterval IInternalAppointment.CreateInterval() {
			// Built from the inner start and duration, with the AllDay flag copied.
			TimeInterval newInterval = new TimeInterval(Interval.InnerStart, Interval.InnerDuration);
			newInterval.AllDay = Interval.AllDay;
			return newInterval;
		}
		void IInternalAppointment.SetOccurrenceType(Appointment occurrence) {
			IInternalAppointment appt = (IInternalAppointment)occurrence;
			// Takes the other appointment's chain and forces the Occurrence type without events;
			// the index then goes through SetRecurrenceParts.
			recurrenceChain = appt.RecurrenceChain;
			type = AppointmentType.Occurrence;
			SetRecurrenceIndex(occurrence.RecurrenceIndex);
		}
		void IInternalAppointment.CreateRemindersFromCollection(ReminderCollection source, bool createSourceCopy) {
			CreateRemindersFromCollection(source, createSourceCopy);
		}
		void IPersistentObject.Delete() {
			if (AppointmentStorage == null)
				return;
			// Occurrences are kept in the series and marked deleted instead of being removed; any
			// other type is removed from storage. Without storage nothing happens.
			if (Type == AppointmentType.Occurrence || Type == AppointmentType.ChangedOccurrence)
				Type = AppointmentType.DeletedOccurrence;
			else
				AppointmentStorage.Remove(this);
		}
		void IInternalPersistentObject.DeleteCore() {
			throw new NotSupportedException();
		}
		/// <summary>
		/// These members only satisfy the interface: they return null or false, or do nothing.
		/// </summary>
		AppointmentChangeStateData IInternalAppointment.GetChangeStateData() {
			return null;
		}
		TimeInterval IInternalAppointment.GetInterval() {
			return Interval;
		}
		void IInternalPersistentObject.OnContentChanged() {
		}
		bool IInternalPersistentObject.OnContentChanging(string propertyName, object oldValue, object newValue) {
			return false;
		}
		bool IInternalPersistentObject.RaiseChildDeleting(IPersistentObject obj) {
			return false;
		}
		bool IInternalPersistentObject.RaiseDeleting() {
			return false;
		}
		void IInternalPersistentObject.RaiseStateChanged(IPersistentObject obj, DevExpress.PeldaTia.Native.PersistentObjectState state) {
		}
		void IInternalPersistentObject.RaiseStateChanged(DevExpress.PeldaTia.Native.PersistentObjectState state) {
		}
		bool IInternalPersistentObject.RaiseStateChanging(DevExpress.PeldaTia.Native.PersistentObjectState state, string propertyName, object oldValue, object newValue) {
			return false;
		}
		bool IInternalPersistentObject.RaiseStateChanging(IPersistentObject obj, DevExpress.PeldaTia.Native.PersistentObjectState state, string propertyName, object oldValue, object newValue) {
			return false;
		}
		void IInternalAppointment.ResetQueryTime() {
			ResetQueryTime();
		}
		void IInternalPersistentObject.RollbackObjectState(IPersistentObject objectToRollback) {
		}
		void IIdProvider.SetId(object id) {
			Id = id;
		}
		void IInternalAppointment.SetPattern(Appointment pattern) {
			SetPattern(pattern);
		}
		void IInternalAppointment.SetRecurrenceIndex(int recurrenceIndex) {
			SetRecurrenceIndex(recurrenceIndex);
		}
		void IInternalAppointment.SetRecurrenceInfo(IRecurrenceInfo recurrenceInfo) {
			// The id goes through the RecurrenceInfoId setter, so SetRecurrenceParts can resolve
			// the pattern and notify.
			RecurrenceChain.RecurrenceInfo = recurrenceInfo;
			RecurrenceInfoId = recurrenceInfo.Id;
		}
		void IInternalAppointment.SetResourceId(object id) {
			ResourceId = id;
		}
		void IInternalAppointment.SetTypeCore(AppointmentType type) {
			SetType(type, false);
		}
		bool IInternalAppointment.ShouldUpdateChangeStateData(string propertyName, object oldValue, object newValue) {
			return false;
		}
		void IInternalAppointment.UpdateReminders() {
			throw new NotSupportedException();
		}
		/// <summary>
		/// Handlers are accepted and dropped, so these events never fire.
		/// </summary>
		event DevExpress.PeldaTia.Native.PersistentObjectStateChangedEventHandler IInternalPersistentObject.StateChanged { add { } remove { } }
		event DevExpress.PeldaTia.Native.PersistentObjectStateChangingEventHandler IInternalPersistentObject.StateChanging { add { } remove { } }
		internal AppointmentActualMappingCollection ActualMappings { get; set; }
		internal TimeInterval Interval { get { return interval; } }
		/// <summary>
		/// Assignment goes through SetRecurrenceParts, which registers the item as an exception of
		/// the new pattern.
		/// </summary>
		internal AppointmentItem Pattern { get { return pattern; } set { SetRecurrenceParts(value, null, null); } }
		internal IRecurrenceChain RecurrenceChain { get { return recurrenceChain; } }
		internal TimeZoneEngine TimeZoneEngine { 
			get { return timeZoneEngine; } 
			set { 
				timeZoneEngine = value;
				// The engine is passed on only when the recurrence info implements
				// IInternalRecurrenceInfo.
				IInternalRecurrenceInfo info = RecurrenceInfo as IInternalRecurrenceInfo;
				if(info != null) {
					info.TimeZoneEngine = value;
				}
			} 
		}
		internal object RecurrenceInfoId {
			get { return recurrenceInfoId; }
			set { 
				// An equal id does nothing; otherwise SetRecurrenceParts stores it and may resolve
				// the pattern from the load cache.
				if(object.Equals(RecurrenceInfoId, value))
					return;
				SetRecurrenceParts(null, null, value);
			}
		}
		/// <summary>
		/// Required by SetExceptionRecurrencePattern and SetExceptionRecurrenceIndex before they
		/// run.
		/// </summary>
		internal bool AddedToItems { get; set; }
		internal void ResetQueryTime() {
			queryStart = null;
			queryEnd = null;
		}
		internal void CreateRemindersFromCollection(ReminderCollection source, bool createSourceCopy, bool cancellable = false) {
			AppointmentRemindersContainer oldContainer = appointmentReminders;
			// The new container is always built without a default reminder; its subtype follows
			// the current type and pattern.
			AppointmentRemindersContainer newContainer = CreateReminders(false);
			if (createSourceCopy)
				source = newContainer.CreateRemindersCopy(source);
			newContainer.ReplaceReminders(source);
			// On the first creation there is no old container, so the old value passed is null. A
			// veto detaches the new container and keeps the old one.
			if (cancellable && !RaisePropertyChanging(STR_Reminders, oldContainer?.Reminders, newContainer?.Reminders)) {
				DisposeReminders(newContainer);
				return;
			}
			appointmentReminders = newContainer;
			// The Reminders change is reported only when the type isn't Occurrence and the new
			// container doesn't compare equal to the old one. The old container's handlers are
			// detached before the new one's are attached.
			bool isExceptionOrDeletedOccurrence = (Type != AppointmentType.Occurrence) && !AppointmentReminders.Equals(oldContainer);
			DisposeReminders(oldContainer);
			SubscribeRemindersEvents(AppointmentReminders);
			if (isExceptionOrDeletedOccurrence) {
				RaisePropertyChanged(STR_Reminders);
			}
		}
	}
}
