/*
 * A vertical path item can move left or right. MoveLeft is 0, so it is the default.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum PathVerticalItemType { MoveLeft, MoveRight }
	#endregion
}
