/*
 * Flags that mark the parts of an appointment view info that are hidden. Visible is 0, meaning no
 * bit is set. For example, InvisibleTopResource | InvisibleInterval is 1 + 4 = 5.
 */
#region Using Directives

#endregion

namespace DevExpress.PeldaTia.Drawing {
	[System.Flags]
	public enum AppointmentViewInfoVisibilitySet { Visible = 0, InvisibleTopResource = 1, InvisibleBottomResource = 2, InvisibleInterval = 4, InvisibleMoreButton = 8 }
}
