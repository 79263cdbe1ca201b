/*
 * Stands in for a recurrence chain when there is none. Every lookup or factory method returns
 * null, the two checks return false, and each method that changes state does nothing.
 * RecurrenceInfo always reads null and discards any value assigned to it. RecurrenceExceptions
 * builds a new empty collection on each read, so changes made to the returned collection are not
 * kept.
 */
#region Using Directives

using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Internal {
	#region EmptyRecurrenceChain
	class EmptyRecurrenceChain : IRecurrenceChain {
		#region Events
		#region PropertyChanging
		public event CancellablePropertyChangingEventHandler PropertyChanging;
		#endregion

		#region NotifyPropertyChanging
		public event PropertyChangingEventHandler NotifyPropertyChanging;
		#endregion

		#region PropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		#endregion

		#region Properties
		#region RecurrencePattern
		public Appointment RecurrencePattern { get { return null; } }
		#endregion

		#region RecurrenceInfo
		public IRecurrenceInfo RecurrenceInfo { get { return null; } set { } }
		#endregion

		#region RecurrenceExceptions
		/// <summary>
		/// Each read returns a different new empty collection, not a shared instance.
		/// </summary>
		public AppointmentBaseCollection RecurrenceExceptions { get { return new AppointmentBaseCollection(); } }
		#endregion
		#endregion

		/// <summary>
		/// Both checks return false, so a caller that asks first never deletes anything through
		/// this chain.
		/// </summary>
		public bool CanDeleteExceptions() {
			return false;
		}
		public bool CanDeleteOccurrence(Appointment occurrence) {
			return false;
		}
		public Appointment CreateException(AppointmentType type, int recurrenceIndex) {
			return null;
		}
		public Appointment CreateOccurrence(int recurrenceIndex) {
			return null;
		}
		public Appointment CreateOccurrence(DateTime start) {
			return null;
		}
		public Appointment CreateOccurrence(DateTime start, int recurrenceIndex) {
			return null;
		}
		public void DeleteExceptions() {
		}
		public void DeleteOccurrence(Appointment occurrence) {
		}
		public void Dispose() {
		}
		public Appointment FindException(int recurrenceIndex) {
			return null;
		}
		public Appointment GetOccurrence(int recurrenceIndex) {
			return null;
		}
		public void RegisterException(Appointment exception) {
		}
		public void RegisterOccurrenceCache(OccurrenceCache cache) {
		}
		#region Notifications
		/// <summary>
		/// The three raise helpers fire only when a handler is attached.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		protected void RaisePropertyChanging(string propertyName) {
			if (PropertyChanging != null)
				PropertyChanging(this, new CancellablePropertyChangingEventArgs(propertyName, null, null));
		}
		protected void RaiseNotifyPropertyChanging(string propertyName) {
			if (NotifyPropertyChanging != null)
				NotifyPropertyChanging(this, new PropertyChangingEventArgs(propertyName));
		}
		#endregion
	}
	#endregion
}
