/*
 * Marks a connector point as its begin or its end.
 */
namespace DevExpress.Garsator.Gantt.Native {
	public enum ConnectorPointType {
		Begin,
		End
	}
}
