/*
 * Collects the names of appointment properties that change during an outermost begin/end update
 * block and reports them to the storage once, when the block ends. The HashSet keeps each name
 * once, however often it changes.
 */
#region Using Directives
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
#endregion
namespace DevExpress.PeldaTia.Internal.Implementations {
	class AppointmentBatchUpdateHandler : IBatchUpdateHandler {
		readonly HashSet<string> changedProperties = new HashSet<string>();
		public HashSet<string> ChangedProperties { get { return changedProperties; } }
		public AppointmentBatchUpdateHandler(AppointmentItem ownerAppointment) {
			OwnerAppointment = ownerAppointment;
		}
		public AppointmentItem OwnerAppointment { get; set; }
		#region IBatchUpdateHandler Members
		public void OnBeginUpdate() {
		}
		public void OnCancelUpdate() {
			ChangedProperties.Clear();
		}
		public void OnEndUpdate() {
		}
		/// <summary>
		/// The handler listens to PropertyChanged only between the first begin and the last end or
		/// cancel, so changes outside a batch are not collected.
		/// </summary>
		public void OnFirstBeginUpdate() {
			OwnerAppointment.PropertyChanged += OnOwnerAppointmentPropertyChanged;
		}
		public void OnLastCancelUpdate() {
			OwnerAppointment.PropertyChanged -= OnOwnerAppointmentPropertyChanged;
			ChangedProperties.Clear();
		}
		/// <summary>
		/// Nothing is reported when the appointment has no storage or no property changed. The set
		/// is cleared on every path, and the set that gets reported is this handler's own instance.
		/// </summary>
		public void OnLastEndUpdate() {
			OwnerAppointment.PropertyChanged -= OnOwnerAppointmentPropertyChanged;
			if (OwnerAppointment.AppointmentStorage == null || ChangedProperties.Count == 0) {
				ChangedProperties.Clear();
				return;
			}
			OwnerAppointment.AppointmentStorage.Storage.OnAppointmentChanged(OwnerAppointment, ChangedProperties);
			ChangedProperties.Clear();
		}
		void OnOwnerAppointmentPropertyChanged(object sender, PropertyChangedEventArgs e) {
			ChangedProperties.Add(e.PropertyName);
		}
		#endregion
	}
}
