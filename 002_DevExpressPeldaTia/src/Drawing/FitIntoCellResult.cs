/*
 * Result of fitting into a cell: fully fitted, truncated, or not fitted at all. Fitted is 0.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public enum FitIntoCellResult {
		Fitted,
		Truncated,
		NotFitted
	}
	#endregion
}
