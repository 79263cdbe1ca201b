/*
 * Declares the scheduler's appointment model: the appointment kinds and the helpers that classify
 * them, the contract every stored item meets, the public and internal appointment interfaces, and
 * collections of appointments and resource ids. A recurring series is a Pattern, and its
 * occurrences are addressed by recurrence index. An appointment with no resource carries the
 * single EmptyResourceId sentinel, which HasDefaultId treats the same as an empty id list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	#region AppointmentType
	/// <summary>
	/// The three classifiers below overlap. ChangedOccurrence and DeletedOccurrence count as both
	/// occurrences and exceptions. Occurrence is an occurrence but not an exception. Normal and
	/// Pattern are base and nothing else.
	/// </summary>
	public enum AppointmentType { Normal, Pattern, Occurrence, ChangedOccurrence, DeletedOccurrence }
	/// <summary>Base types stand alone (normal, pattern); exceptions are changed or deleted occurrences.</summary>
	public static class AppointmentTypeExtensions {
		public static bool IsBase(this AppointmentType type) {
			return type == AppointmentType.Normal || type == AppointmentType.Pattern;
		}
		public static bool IsOccurrence(this AppointmentType type) {
			return type == AppointmentType.Occurrence || type == AppointmentType.ChangedOccurrence || type == AppointmentType.DeletedOccurrence;
		}
		public static bool IsException(this AppointmentType type) {
			return type == AppointmentType.ChangedOccurrence || type == AppointmentType.DeletedOccurrence;
		}
	}
	#endregion
	public enum DstBehaviorType { None, Shift, Skip }
	#region IPersistentObject
	/// <summary>An item a storage keeps, possibly bound to a row (RowHandle) of a data source.</summary>
	public interface IPersistentObject : IBatchUpdateable, IDisposable {
		object Id { get; }
		/// <summary>
		/// This is the row the item is bound to. AppointmentBaseComparer breaks ties by it only
		/// when both handles are IComparable and of the same type; otherwise it treats the two as
		/// equal.
		/// </summary>
		object RowHandle { get; set; }
		CustomFieldCollection CustomFields { get; }
		bool IsDisposed { get; }
		/// <summary>
		/// Copies the source's values into this item; AppointmentDependencyItem ignores a source
		/// that is not a dependency.
		/// </summary>
		void Assign(IPersistentObject source);
		void Delete();
		object GetSourceObject(ISchedulerStorageBase storage);
		object GetRow(ISchedulerStorageBase storage);
		object GetValue(ISchedulerStorageBase storage, string columnName);
		void SetValue(ISchedulerStorageBase storage, string columnName, object val);
	}
	public interface IIdProvider {
		void SetId(object id);
	}
	public interface IInternalPersistentObject {
		NamedItemNotificationCollection<MappingBase> ActualMappings { get; set; }
		DevExpress.Data.DataColumnInfoCollection RowColumns { get; set; }
		bool ChangeCancelled { get; set; }
		bool DeferChangingToEndUpdate { get; }
		bool IsReady { get; set; }
		event PersistentObjectStateChangedEventHandler StateChanged;
		event PersistentObjectStateChangingEventHandler StateChanging;
		bool CanDelete();
		void DeleteCore();
		bool OnContentChanging(string propertyName, object oldValue, object newValue);
		void OnContentChanged();
		bool RaiseChildDeleting(IPersistentObject obj);
		bool RaiseDeleting();
		bool RaiseStateChanging(PersistentObjectState state, string propertyName, object oldValue, object newValue);
		bool RaiseStateChanging(IPersistentObject obj, PersistentObjectState state, string propertyName, object oldValue, object newValue);
		void RaiseStateChanged(IPersistentObject obj, PersistentObjectState state);
		void RaiseStateChanged(PersistentObjectState state);
		void RollbackObjectState(IPersistentObject objectToRollback);
	}
	#endregion
	#region Appointment
	/// <summary>A scheduled item: normal, a recurrence pattern, or one of its occurrences or exceptions.</summary>
	public interface Appointment : IPersistentObject, INotifyPropertyChanged, INotifyPropertyChanging {
		/// <summary>
		/// The new modifier hides IPersistentObject.Id with the same signature, so one implicit Id
		/// property on a class satisfies both interfaces.
		/// </summary>
		new object Id { get; }
		DateTime Start { get; set; }
		DateTime End { get; set; }
		TimeSpan Duration { get; set; }
		bool AllDay { get; set; }
		string Subject { get; set; }
		string Description { get; set; }
		string Location { get; set; }
		object LabelKey { get; set; }
		object StatusKey { get; set; }
		int LabelId { get; set; }
		int StatusId { get; set; }
		string TimeZoneId { get; set; }
		object ResourceId { get; set; }
		/// <summary>
		/// ResourceIds.HasDefaultId is true when the list is empty or holds only
		/// EmptyResourceId.Id.
		/// </summary>
		AppointmentResourceIdCollection ResourceIds { get; }
		AppointmentType Type { get; set; }
		int PercentComplete { get; set; }
		bool LongerThanADay { get; }
		bool SameDay { get; }
		bool IsBase { get; }
		bool IsRecurring { get; }
		bool IsOccurrence { get; }
		bool IsException { get; }
		IRecurrenceInfo RecurrenceInfo { get; }
		Appointment RecurrencePattern { get; }
		bool HasExceptions { get; }
		int RecurrenceIndex { get; }
		DateTime OriginalOccurrenceStart { get; }
		DateTime OriginalOccurrenceEnd { get; }
		bool HasReminder { get; set; }
		Reminder Reminder { get; }
		ReminderCollection Reminders { get; }
		void Assign(Appointment src);
		Reminder CreateNewReminder();
		Appointment CreateException(AppointmentType type, int recurrenceIndex);
		Appointment FindException(int recurrenceIndex);
		AppointmentBaseCollection GetExceptions();
		Appointment GetOccurrence(int recurrenceIndex);
		void SetExceptionRecurrencePattern(Appointment pattern);
		void SetExceptionRecurrenceIndex(int index);
		Appointment Copy();
		void RestoreOccurrence();
		void DeleteExceptions();
	}
	/// <summary>Marks an appointment that stands for a row that could not be read.</summary>
	public interface InvalidAppointment : Appointment {
	}
	public class AppointmentChangeStateData {
	}
	public interface IInternalAppointment {
		AppointmentBaseCollection PatternExceptions { get; }
		IRecurrenceChain RecurrenceChain { get; }
		IAppointmentReminders AppointmentReminders { get; }
		TimeZoneEngine TimeZoneEngine { get; set; }
		object RecurrenceInfoId { get; set; }
		void AppointmentRemindersChanged();
		int BeginDismissReminder(Reminder reminder);
		void EndDismissReminder(Reminder reminder);
		void CancelDismissReminder(Reminder reminder, int index);
		Appointment CopyCore();
		void CopyResources(Appointment src);
		TimeInterval CreateInterval();
		void SetOccurrenceType(Appointment occurrence);
		void CreateRemindersFromCollection(ReminderCollection source, bool createSourceCopy);
		AppointmentChangeStateData GetChangeStateData();
		TimeInterval GetInterval();
		void ResetQueryTime();
		void SetPattern(Appointment pattern);
		void SetRecurrenceIndex(int recurrenceIndex);
		void SetRecurrenceInfo(IRecurrenceInfo recurrenceInfo);
		void SetResourceId(object id);
		void SetTypeCore(AppointmentType type);
		bool ShouldUpdateChangeStateData(string propertyName, object oldValue, object newValue);
		void UpdateReminders();
	}
	#endregion
	#region Collections
	/// <summary>Appointments in order, each held once.</summary>
	public class AppointmentBaseCollection : PersistentObjectCollection<Appointment> {
		public AppointmentBaseCollection() { }
		/// <summary>
		/// Lets the caller choose the uniqueness provider; the parameterless constructor keeps the
		/// base collection's default.
		/// </summary>
		public AppointmentBaseCollection(DXCollectionUniquenessProviderType uniquenessProviderType) : base(uniquenessProviderType) { }
		protected AppointmentBaseCollection(ISchedulerStorageBase storage) : base(storage) { }
	}
	/// <summary>The ids of the resources an appointment belongs to; the same id may not appear twice.</summary>
	public class AppointmentResourceIdCollection : NotificationCollection<object> {
		/// <summary>
		/// The collection is built with a uniqueness provider, which backs its rule that an id
		/// appears at most once.
		/// </summary>
		public AppointmentResourceIdCollection() : base(DXCollectionUniquenessProviderType.MaximizePerformance) { }
		public bool HasDefaultId() {
			// True for no ids, or for exactly one id equal to the sentinel. For example, [(Any)]
			// gives true, while [(Any), 5] and [5] give false. Object.Equals also copes with a
			// null entry.
			return Count == 0 || (Count == 1 && Object.Equals(this[0], EmptyResourceId.Id));
		}
	}
	/// <summary>The id an appointment carries when it belongs to no resource.</summary>
	public static class EmptyResourceId {
		/// <summary>
		/// The sentinel is a private sealed type with no Equals override, so it equals only itself
		/// by reference. No other object matches it, including null or the string "(Any)".
		/// </summary>
		static readonly object id = new EmptyResourceIdValue();
		public static object Id { get { return id; } }
		sealed class EmptyResourceIdValue {
			/// <summary>
			/// Gives the sentinel readable text wherever it is converted to a string.
			/// </summary>
			public override string ToString() {
				return "(Any)";
			}
		}
	}
	#endregion
}
