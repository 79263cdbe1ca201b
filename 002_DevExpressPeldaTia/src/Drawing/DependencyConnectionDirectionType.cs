/*
 * Flags for the sides a dependency can connect on. None is 0, and All combines the four side bits
 * into 1 + 2 + 4 + 8 = 15.
 */
#region Using Directives
using System;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	[Flags]
	public enum DependencyConnectionDirectionType {
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8,
		All = Left | Right | Top | Bottom
	}
	#endregion
}
