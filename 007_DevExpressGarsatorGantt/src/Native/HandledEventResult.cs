/*
 * Says whether event processing should proceed or is already handled.
 */
namespace DevExpress.Garsator.Gantt.Native {
	enum HandledEventResult {
		Proceed, Handled
	}
}
