// Stand-in for DevExpress.Utils (outside assembly): the transform a GraphicsCache paints through,
// handing on to System.Drawing's Matrix.
using System.Drawing.Drawing2D;
namespace DevExpress.Utils.Drawing {
	public interface IDxMatrix : System.IDisposable {
		float OffsetX { get; }
		float OffsetY { get; }
	}
	/// <summary>An IDxMatrix over a System.Drawing matrix.</summary>
	public class DxMatrix : IDxMatrix {
		public DxMatrix(Matrix matrix) {
			Matrix = matrix;
		}
		public Matrix Matrix { get; private set; }
		public float OffsetX { get { return Matrix.OffsetX; } }
		public float OffsetY { get { return Matrix.OffsetY; } }
		public void Dispose() { Matrix.Dispose(); }
	}
}
