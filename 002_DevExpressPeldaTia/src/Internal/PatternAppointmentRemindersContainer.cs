/*
 * Holds an appointment's reminders and turns changes to the collection, or to any reminder in it,
 * into PropertyChanging and PropertyChanged notifications for "Reminders". The base container
 * listens to the collection's changing and changed events and to each reminder's ContentChanged.
 * It adds and removes these per-reminder handlers as items are added, removed or cleared, so the
 * reminders in the collection are watched. A PropertyChanging listener can veto a collection edit.
 * The pattern variant creates RecurringReminder objects. The occurrence variant shows a read-only
 * collection built from the recurrence pattern and makes replacement and all event wiring do
 * nothing.
 */
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Internal {
	#region PatternAppointmentRemindersContainer
	class PatternAppointmentRemindersContainer : AppointmentRemindersContainer {
		public PatternAppointmentRemindersContainer(Internal.Implementations.AppointmentItem appointment, bool appendSingleReminderByDefault)
			: base(appointment, appendSingleReminderByDefault) {
		}
		/// <summary>
		/// A reminder on a recurrence pattern is a RecurringReminder bound to the same appointment
		/// and its DST behavior.
		/// </summary>
		public override Reminder CreateNewReminder() {
			return new RecurringReminder(Appointment, Appointment.ReminderDstBehaviorType);
		}
	}
	#endregion
	#region OccurrenceAppointmentRemindersContainer
	class OccurrenceAppointmentRemindersContainer : AppointmentRemindersContainer {
		public OccurrenceAppointmentRemindersContainer(Internal.Implementations.AppointmentItem appointment, bool appendSingleReminderByDefault)
			: base(appointment, appendSingleReminderByDefault) {
		}
		/// <summary>
		/// Built from the appointment's recurrence pattern, so an occurrence shows its pattern's
		/// reminders.
		/// </summary>
		protected override ReminderCollection CreateReminderCollection() {
			return new ReminderReadOnlyCollection(Appointment.RecurrencePattern);
		}
		/// <summary>
		/// Does nothing, so the occurrence's collection stays as it was built.
		/// </summary>
		public override void ReplaceReminders(ReminderCollection source) {
		}
		/// <summary>
		/// These hooks are empty, and the base constructor calls them virtually, so an occurrence
		/// container never subscribes and raises no change notifications.
		/// </summary>
		protected override void SubscribeReminderCollectionEvents() {
		}
		protected override void UnsubscribeReminderCollectionEvents() {
		}
		protected override void SubscribeReminderEvent(Reminder reminder) {
		}
		protected override void UnsubscribeReminderEvent(Reminder reminder) {
		}
	}
	#endregion
	#region AppointmentRemindersContainer
	class AppointmentRemindersContainer {
		/// <summary>
		/// Reminders must exist before SubscribeReminderCollectionEvents runs, because subscribing
		/// walks the collection. Both calls are virtual and run before any derived constructor
		/// body.
		/// </summary>
		public AppointmentRemindersContainer(Internal.Implementations.AppointmentItem appointment, bool appendSingleReminderByDefault) {
			this.Appointment = appointment;
			this.AppendSingleReminderByDefault = appendSingleReminderByDefault;
			this.Reminders = CreateReminderCollection();
			SubscribeReminderCollectionEvents();
		}
		protected bool AppendSingleReminderByDefault { get; set; }
		protected Internal.Implementations.AppointmentItem Appointment { get; set; }
		public ReminderCollection Reminders { get; private set; }
		public event CancellablePropertyChangingEventHandler PropertyChanging;
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public virtual Reminder CreateNewReminder() {
			return new Reminder(Appointment, Appointment.ReminderDstBehaviorType);
		}
		/// <summary>
		/// Builds a separate collection with no uniqueness checks, copying each source reminder
		/// through CopyReminder so the copies belong to this container's appointment.
		/// </summary>
		public ReminderCollection CreateRemindersCopy(ReminderCollection source) {
			ReminderCollection result = new ReminderCollection(DXCollectionUniquenessProviderType.None);
			int count = source.Count;
			for (int i = 0; i < count; i++)
				result.Add(CopyReminder(source[i]));
			return result;
		}
		/// <summary>
		/// If both collections are empty, it returns without touching events. Otherwise handlers
		/// are removed first, so Clear and AddRange raise no PropertyChanging or PropertyChanged
		/// here and cannot be vetoed. Resubscribing afterwards attaches to the reminders that were
		/// just added.
		/// </summary>
		public virtual void ReplaceReminders(ReminderCollection source) {
			if (source.Count <= 0 && Reminders.Count <= 0)
				return;
			UnsubscribeReminderCollectionEvents();
			try {
				Reminders.BeginUpdate();
				try {
					Reminders.Clear();
					Reminders.AddRange(source);
				}
				finally {
					Reminders.CancelUpdate();
				}
			}
			finally {
				SubscribeReminderCollectionEvents();
			}
		}
		/// <summary>
		/// Two containers are equal if they are the same object, or if they have the same runtime
		/// type and equal reminders in the same order.
		/// </summary>
		public override bool Equals(object obj) {
			AppointmentRemindersContainer container = obj as AppointmentRemindersContainer;
			if (container == null)
				return false;
			if (base.Equals(container))
				return true;
			if (this.GetType() != container.GetType())
				return false;
			if (Reminders.Count != container.Reminders.Count)
				return false;
			int count = Reminders.Count;
			for (int i = 0; i < count; i++) {
				if (!Reminders[i].Equals(container.Reminders[i]))
					return false;
			}
			return true;
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		protected virtual ReminderCollection CreateReminderCollection() {
			return new ReminderCollection();
		}
		protected virtual void SubscribeReminderCollectionEvents() {
			Reminders.CollectionChanging += OnRemindersCollectionChanging;
			Reminders.CollectionChanged += OnRemindersCollectionChanged;
			SubscribeRemindersEvents();
		}
		protected virtual void UnsubscribeReminderCollectionEvents() {
			Reminders.CollectionChanging -= OnRemindersCollectionChanging;
			Reminders.CollectionChanged -= OnRemindersCollectionChanged;
			UnsubscribeRemindersEvents();
		}
		/// <summary>
		/// Attaches ContentChanged handlers to every reminder currently in the collection, and
		/// UnsubscribeRemindersEvents below is its counterpart.
		/// </summary>
		void SubscribeRemindersEvents() {
			int count = Reminders.Count;
			for (int i = 0; i < count; i++) {
				Reminder reminder = Reminders[i];
				SubscribeReminderEvent(reminder);
			}
		}
		void UnsubscribeRemindersEvents() {
			int count = Reminders.Count;
			for (int i = 0; i < count; i++) {
				Reminder reminder = Reminders[i];
				UnsubscribeReminderEvent(reminder);
			}
		}
		protected virtual void SubscribeReminderEvent(Reminder reminder) {
			reminder.ContentChanged += OnReminderContentChanged;
		}
		void OnReminderContentChanged(object sender, EventArgs e) {
			RaisePropertyChanged();
		}
		protected virtual void UnsubscribeReminderEvent(Reminder reminder) {
			reminder.ContentChanged -= OnReminderContentChanged;
		}
		/// <summary>
		/// Only TimeBeforeStart and DstBehaviorType are carried over to a reminder from
		/// CreateNewReminder, and then OnAppointmentChanged is called on the copy.
		/// </summary>
		Reminder CopyReminder(Reminder source) {
			Reminder result = CreateNewReminder();
			result.TimeBeforeStart = source.TimeBeforeStart;
			result.DstBehaviorType = source.DstBehaviorType;
			result.OnAppointmentChanged();
			return result;
		}
		/// <summary>
		/// Both the old and the new value passed are the current collection. If the edit is
		/// allowed, Clear and EndBatchUpdate detach every reminder, and Remove detaches only the
		/// leaving one, so no handler stays on a reminder that leaves.
		/// </summary>
		void OnRemindersCollectionChanging(object sender, CollectionChangingEventArgs<Reminder> e) {
			e.Cancel = !RaisePropertyChanging("Reminders", Reminders, Reminders);
			if (!e.Cancel) {
				if (e.Action == CollectionChangedAction.EndBatchUpdate || e.Action == CollectionChangedAction.Clear)
					UnsubscribeRemindersEvents();
				if (e.Action == CollectionChangedAction.Remove)
					UnsubscribeReminderEvent(e.Element);
			}
		}
		/// <summary>
		/// Added reminders are attached one by one. After Clear or EndBatchUpdate, whatever the
		/// collection now holds is reattached, which mirrors the detaching in the changing handler.
		/// PropertyChanged is raised for every action.
		/// </summary>
		void OnRemindersCollectionChanged(object sender, CollectionChangedEventArgs<Reminder> e) {
			if (e.Action == CollectionChangedAction.Add)
				SubscribeReminderEvent(e.Element);
			else
				if (e.Action == CollectionChangedAction.EndBatchUpdate || e.Action == CollectionChangedAction.Clear)
					SubscribeRemindersEvents();
			RaisePropertyChanged();
		}
		void RaisePropertyChanged() {
			if (PropertyChanged == null)
				return;
			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Reminders"));
		}
		/// <summary>
		/// Returns true when there are no listeners or when no listener set Cancel.
		/// </summary>
		bool RaisePropertyChanging(string propertyName, ReminderCollection oldValue, ReminderCollection newValue) {
			if (this.PropertyChanging != null) {
				CancellablePropertyChangingEventArgs args = new CancellablePropertyChangingEventArgs(propertyName, oldValue, newValue);
				PropertyChanging(this, args);
				return !args.Cancel;
			}
			return true;
		}
	}
	#endregion
}
