/*
 * The direction for going around a rectangle. Clockwise is the zero default.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum RectangleWorkaroundDirection { Clockwise, Counterclockwise }
	#endregion
}
