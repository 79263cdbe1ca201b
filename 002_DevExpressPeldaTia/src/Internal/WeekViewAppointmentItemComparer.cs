/*
 * Orders week-view appointments by their positions in the storage's Items, falling back to the
 * base comparison when either one is null.
 */
using System;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
namespace DevExpress.PeldaTia.Internal {
	class WeekViewAppointmentItemComparer : WeekViewAppointmentComparer {
		AppointmentDataStorage storage;
		public WeekViewAppointmentItemComparer(AppointmentDataStorage storage) {
			this.storage = storage;
		}
		/// <summary>
		/// The casts are direct, so null arguments skip the IndexOf lookup and go to the base
		/// comparer.
		/// </summary>
		protected internal override int CompareAppointmentHandles(Appointment aptX, Appointment aptY) {
			Internal.Implementations.AppointmentItem apt1 = (Internal.Implementations.AppointmentItem)aptX;
			Internal.Implementations.AppointmentItem apt2 = (Internal.Implementations.AppointmentItem)aptY;
			if (apt1 != null && apt2 != null)
			{
				int handle1 = storage.Items.IndexOf(apt1);
				int handle2 = storage.Items.IndexOf(apt2);
				return CompareHandlersAsInt(handle1, handle2);
			}
			return base.CompareAppointmentHandles(aptX, aptY);
		}
	}
}
