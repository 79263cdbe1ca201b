// Stand-in for DevExpress.DalratraEditors (outside assembly): editor border styles.
namespace DevExpress.DalratraEditors.Controls {
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
}
