/*
 * Interfaces through which appointments see recurrence. They cover the rule, with its id, start
 * and Assign, and its time-zone setup. They also cover the chain a pattern shares with its
 * occurrences, which holds the rule and the exceptions, creates, finds, registers and deletes
 * occurrences, and reports property changes through three events. RecurrenceChain2 implements
 * IRecurrenceChain.
 */
using System;
using System.ComponentModel;
namespace DevExpress.PeldaTia {
	/// <summary>The rule of a recurring series, identified by Id and anchored at Start.</summary>
	public interface IRecurrenceInfo {
		object Id { get; }
		DateTime Start { get; set; }
		void Assign(IRecurrenceInfo src);
	}
	/// <summary>
	/// Time-zone setup kept apart from IRecurrenceInfo; the time-zone id can only be set through
	/// SetTimeZoneId.
	/// </summary>
	public interface IInternalRecurrenceInfo {
		TimeZoneEngine TimeZoneEngine { get; set; }
		void SetTimeZoneId(string timeZoneId);
	}
	/// <summary>What a series pattern and its occurrences share: the rule, and the exceptions.</summary>
	public interface IRecurrenceChain : IDisposable {
		/// <summary>
		/// PropertyChanging carries Cancel and old and new values, NotifyPropertyChanging only the
		/// name, and PropertyChanged reports the completed change.
		/// </summary>
		event CancellablePropertyChangingEventHandler PropertyChanging;
		event PropertyChangingEventHandler NotifyPropertyChanging;
		event PropertyChangedEventHandler PropertyChanged;
		Appointment RecurrencePattern { get; }
		IRecurrenceInfo RecurrenceInfo { get; set; }
		AppointmentBaseCollection RecurrenceExceptions { get; }
		bool CanDeleteExceptions();
		bool CanDeleteOccurrence(Appointment occurrence);
		/// <summary>
		/// The exception is built for the given recurrence index and typed as type.
		/// </summary>
		Appointment CreateException(AppointmentType type, int recurrenceIndex);
		Appointment CreateOccurrence(int recurrenceIndex);
		Appointment CreateOccurrence(DateTime start);
		Appointment CreateOccurrence(DateTime start, int recurrenceIndex);
		void DeleteExceptions();
		void DeleteOccurrence(Appointment occurrence);
		Appointment FindException(int recurrenceIndex);
		Appointment GetOccurrence(int recurrenceIndex);
		void RegisterException(Appointment exception);
		/// <summary>
		/// While no cache is registered, RecurrenceChain2.GetOccurrence builds a fresh occurrence
		/// on each call.
		/// </summary>
		void RegisterOccurrenceCache(DevExpress.PeldaTia.Internal.OccurrenceCache cache);
	}
}
