/*
 * Selects which appointments to process: all of them, only the selected ones, or only the ones not
 * selected.
 */
namespace DevExpress.PeldaTia.Drawing {
	public enum ProcessAppointmentType { All, Selected, NotSelected }
}
