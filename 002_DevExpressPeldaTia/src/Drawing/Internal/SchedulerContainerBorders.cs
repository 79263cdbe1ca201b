/*
 * Bit flags for the sides of a container. None is 0, and for example Left | Top is 1 + 4 = 5.
 */
namespace DevExpress.PeldaTia.Drawing.Internal {
	#region SchedulerContainerBorders
	[System.Flags]
	public enum SchedulerContainerBorders {
		None = 0x0000,
		Left = 0x0001,
		Right = 0x0002,
		Top = 0x0004,
		Bottom = 0x0008
	}
	#endregion
}
