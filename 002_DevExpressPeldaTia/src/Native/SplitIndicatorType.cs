/*
 * Orientation of a split indicator. Vertical is 0, so it is the default.
 */
namespace DevExpress.PeldaTia.Native {
	#region SplitIndicatorType
	public enum SplitIndicatorType { Vertical, Horizontal }
	#endregion
}
