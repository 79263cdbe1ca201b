/*
 * Flags for where an item sits in a layout. No member is 0, so the default value has no name.
 */
namespace DevExpress.PeldaTia.Drawing.Internal {
	#region SchedulerItemLayoutPosition
	[System.Flags]
	public enum SchedulerItemLayoutPosition {
		First = 0x0001,
		Middle = 0x0002,
		Last = 0x0004
	}
	#endregion
}
