/*
 * Connector locations on the left and right sides. None is declared last, so its value is 6, not
 * 0.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum ConnectorLocation { TopLeft, Left, BottomLeft, TopRight, Right, BottomRight, None }
	#endregion
}
