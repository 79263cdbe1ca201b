/*
 * A horizontal path item can move up or down. MoveUp is 0, so it is the default.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum PathHorizontalItemType { MoveUp, MoveDown }
	#endregion
}
