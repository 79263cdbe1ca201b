/*
 * String keys for Gantt view appearances. The value of each constant is spelled the same as its
 * identifier, so code that looks these keys up must match that exact text.
 */
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region GanttViewAppearanceNames (abstract class)
	public static class GanttViewAppearanceNames {
		public const string Dependency = "Dependency";
		public const string SelectedDependency = "SelectedDependency";
	}
	#endregion
}
