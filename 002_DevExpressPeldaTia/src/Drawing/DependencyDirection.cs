/*
 * Dependency direction, either horizontal or vertical. Horizontal is 0, so it is the default.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum DependencyDirection {
		Horizontal,
		Vertical
	}
	#endregion
}
