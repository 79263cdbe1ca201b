/*
 * Picks a time direction, where Backward is zero and therefore the default value.
 */
namespace DevExpress.Garsator.Gantt.Native {
	public enum TimeDirection {
		Backward,
		Forward
	}
}
