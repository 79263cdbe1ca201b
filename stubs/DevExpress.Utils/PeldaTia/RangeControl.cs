// Stand-in for DevExpress.Utils (outside assembly): how the range control shows the data of its intervals.
namespace DevExpress.Utils {
	/// <summary>How a range control shows the data of its intervals.</summary>
	public enum RangeControlDataDisplayType { Auto, Thumbnail, Number }
}
