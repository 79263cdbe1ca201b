// Stand-in for DevExpress.Utils.Drawing.PaintApiTrace (outside assembly): it reports GDI use while DirectX paints; painting here is GDI+ only, so there is nothing to report.
namespace DevExpress.Utils.Drawing {
	public static class PaintApiTrace {
		public static void CriticalWhenDirectX(string api, object info) {
		}
	}
}
