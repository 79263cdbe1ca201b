/*
 * Lists three internal connection states: drag, remove and scroll.
 */
namespace DevExpress.Garsator.Gantt.Native {
	enum ConnectionState {
		Drag,
		Remove,
		Scroll
	}
}
