/*
 * Exposes read-only bounds and a Print method that draws through the supplied graphics arguments.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Printing.Native {
	public interface IPrintableObjectViewInfo {
		Rectangle Bounds { get; }
		void Print(GraphicsInfoArgs graphicsInfoArgs);
	}
}
