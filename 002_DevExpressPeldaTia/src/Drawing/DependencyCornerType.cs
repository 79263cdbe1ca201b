/*
 * The four corners of a rectangle. None comes first, so it is the zero default.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum DependencyCornerType {
		None,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
	#endregion
}
