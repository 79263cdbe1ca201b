/*
 * Adds sizing to printable view info: a minimum size, writable bounds and width-limited measuring.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Printing.Native {
	interface IPrintableObject : IPrintableObjectViewInfo {
		Size MinSize { get; }
		new Rectangle Bounds { get; set; }
		Size Measure(GraphicsCache cache, int maxWidth);
	}
}
