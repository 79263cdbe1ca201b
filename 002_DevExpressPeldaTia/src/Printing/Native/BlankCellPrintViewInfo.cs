/*
 * A printable placeholder that takes up a fixed width and height but draws nothing. Measure
 * reports the size given at construction and stores it as MinSize, and Bounds holds whatever the
 * layout assigns.
 */
using DevExpress.PeldaTia;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Printing;
using DevExpress.PeldaTia.Printing.Native;

namespace DevExpress.PeldaTia.Printing.Native {
	internal class BlankCellPrintViewInfo : IPrintableObject, IPrintableObjectViewInfo {
		int width;
		int height;
		Rectangle bounds;
		Size minSize;
		public BlankCellPrintViewInfo(int width, int height) {
			this.width = width;
			this.height = height;
		}
		#region IPrintableObject Members
		public Size MinSize { get { return minSize; } }
		public Rectangle Bounds { get { return bounds; } set { bounds = value; } }
		/// <summary>
		/// MinSize stays empty until this runs. maxWidth is ignored, so the reported width can
		/// exceed the space offered.
		/// </summary>
		public Size Measure(GraphicsCache cache, int maxWidth) {
			this.minSize = new Size(width, height);
			return this.minSize;
		}
		public void Print(GraphicsInfoArgs graphicsInfoArgs) {
		}
		#endregion
	}
}
