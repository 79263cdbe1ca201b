// Stands in for DevExpress.Utils (outside assembly): the Direct2D bitmap calls the scheduler's skinned status
// painter makes when it paints through DirectX. No DirectX painting exists here (no DirectXPaint is ever made),
// so these are reached by no run: a bitmap is not created and drawing it does nothing.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace DevExpress.Utils.DirectXPaint {
	public interface ID2D1Bitmap {
	}
	public partial class DirectXPaint {
		public ID2D1Bitmap CreateBitmapInternal(Bitmap bitmap) {
			return null;
		}
		public void DrawBitmapInternal(ID2D1Bitmap bitmap, Size size, Rectangle destination, Rectangle source, ColorMatrix matrix, InterpolationMode interpolationMode) {
		}
	}
}
