/*
 * Creates appointment items of a requested type and prepares each one from the owning data
 * storage. The storage adds its custom fields, applies the default label and status, and supplies
 * the time zone engine, so Storage must be set first.
 */
namespace DevExpress.PeldaTia.Internal {
    #region AppointmentFactory2
    class AppointmentFactory2 : IAppointmentFactory {
        public AppointmentFactory2(SchedulerDataStorage storage) { Storage = storage; }
        public SchedulerDataStorage Storage { get; set; }
        public Appointment CreateAppointment(AppointmentType type) {
            Implementations.AppointmentItem appointment = new Implementations.AppointmentItem(type);
            Storage.Appointments.CreateCustomFields(appointment);
            Storage.Appointments.SetDefaultLabelAndStatusProperties(appointment);
            appointment.TimeZoneEngine = Storage.TimeZoneEngine;
            return appointment;
        }
    }
    #endregion
}
