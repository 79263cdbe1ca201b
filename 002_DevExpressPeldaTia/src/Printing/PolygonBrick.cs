/*
 * A printing brick that draws a polygon, either outlined with a pen or filled with a brush, with
 * its points stretched to fit whatever rectangle the brick is drawn into. The brick holds its own
 * clones of the pen or brush and releases them in Dispose. The exporter, attached through the
 * BrickExporter attribute, maps the points' bounding box onto the target rectangle and draws only
 * through GDI+. EmptyBrick supplies the property get and set plumbing through Accessor.
 */
using System;
using System.Collections;

using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.DalratraPrinting;
using DevExpress.DalratraPrinting.BrickExporters;
using DevExpress.PeldaTia.Printing.Native;
namespace DevExpress.PeldaTia.Printing {
	[BrickExporter(typeof(PolygonBrickExporter))]
	public class PolygonBrick : EmptyBrick, IDisposable {
		Pen pen;
		Brush brush;
		Point[] points;
		bool fillBackground;
		public PolygonBrick(Pen pen, Point[] relativePoints) {
			// Cloning lets the caller dispose its own pen afterwards. Only the pen is set here, so
			// brush stays null and FillBackground is false.
			this.pen = (Pen) pen.Clone();
			this.points = relativePoints;
			this.fillBackground = false;
		}
		public PolygonBrick(Brush brush, Point[] relativePoints) {
			this.brush = (Brush) brush.Clone();
			this.points = relativePoints;
			this.fillBackground = true;
		}
		internal Brush Brush { get { return brush; } }
		internal Pen Pen { get { return pen; } }
		internal Point[] Points { get { return points; } }
		internal bool FillBackground { get { return fillBackground; } }

		#region IDisposable Members
		public void Dispose() {
			if (this.brush != null)
				this.brush.Dispose();
			this.brush = null;
			if (this.pen != null)
				this.pen.Dispose();
			this.pen = null;
			this.points = null;
		}
		#endregion
	}

	public class PolygonBrickExporter : BrickExporter {
		PolygonBrick PolygonBrick { get { return (PolygonBrick) BrickObject; } }
		public override void Draw(IGraphics gr, RectangleF rect) {
			// A zero-sized target would give a zero scale, so nothing is drawn.
			if (rect.Width == 0 || rect.Height == 0)
				return;
			// Only GDI+ output is drawn; any other IGraphics implementation returns without
			// drawing.
			Graphics g = (gr as GdiGraphics)?.Graphics;
			if(g == null)
				return;
			var transform = gr.Transform;
			try {
				this.ApplyTransform(gr, rect);
				if (PolygonBrick.FillBackground)
					g.FillPolygon(PolygonBrick.Brush, PolygonBrick.Points);
				else
					g.DrawPolygon(PolygonBrick.Pen, PolygonBrick.Points);
			} finally {
				// Restores the transform saved before drawing, even if drawing throws.
				gr.ResetTransform();
				gr.MultiplyTransform(transform, MatrixOrder.Prepend);
			}
		}
		protected internal virtual void ApplyTransform(IGraphics gr, RectangleF brickRect) {
			RectangleF pointsBounds = PrintingHelper.GetPointBounds(PolygonBrick.Points);
			gr.TranslateTransform(brickRect.X, brickRect.Y, MatrixOrder.Prepend);
			// Maps the points' bounding box size onto the brick rectangle. For example, points
			// spanning 10 x 5 drawn into 100 x 50 are scaled by 10 in each direction. Because both
			// calls prepend, points are scaled first and then offset to the rectangle's corner.
			gr.ScaleTransform(brickRect.Width / (float)pointsBounds.Width, brickRect.Height / (float)pointsBounds.Height, MatrixOrder.Prepend);
		}
	}
	#region EmptyBrick
	public abstract class EmptyBrick : IBrick {
		#region IBrick Members
		void IBrick.SetProperties(object[,] properties) {
			Accessor.SetProperties(this, properties);
		}
		void IBrick.SetProperties(Hashtable properties) {
			Accessor.SetProperties(this, properties);
		}
		Hashtable IBrick.GetProperties() {
			Hashtable result = new Hashtable();
			Accessor.GetProperties(this, result);
			return result;
		}
		#endregion
	}
	#endregion
}
