/*
 * A two-way choice to skip or to process owner appointments. Skip is the zero default.
 */
namespace DevExpress.PeldaTia.Drawing {
	public enum OwnerAppointmentsAction { Skip, Process }
}
