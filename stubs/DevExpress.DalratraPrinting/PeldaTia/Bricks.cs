// Stand-in for DevExpress.DalratraPrinting (outside assembly, not served): the printing system's
// bricks, links and brick exporters as the scheduler (part 002) names them. Plain: bricks keep their
// settings; an exporter draws on the GDI+ graphics it is handed; no document is laid out or printed.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Reflection;
using DevExpress.DalratraPrinting.BrickExporters;

namespace DevExpress.DalratraPrinting {
	public class ChangeEventArgs : EventArgs {
		public ChangeEventArgs(string eventName) {
			EventName = eventName;
		}
		public string EventName { get; private set; }
	}
	public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);
	public interface IPrintingSystem {
		event ChangeEventHandler AfterChange;
	}
	public interface ILink {
		void CreateDocument();
	}
	/// <summary>What builds a document in a printing system; no document is built here.</summary>
	public class LinkBase : ILink {
		public Margins Margins { get; set; } = new Margins();
		public virtual void CreateDocument() {
		}
	}
	public partial class PrintingSystemBase : IPrintingSystem {
		public Margins PageMargins { get; set; } = new Margins();
		/// <summary>Raised after a change of the page settings or margins; nothing changes them here.</summary>
		public event ChangeEventHandler AfterChange { add { } remove { } }
	}
	/// <summary>A piece of a printed page: it may be split at page breaks unless it says otherwise.</summary>
	public class Brick : IBrick {
		public virtual bool SeparableHorz { get { return true; } }
		public virtual bool SeparableVert { get { return true; } }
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
	}
	public class LabelBrick : Brick {
	}
	public class ImageBrick : Brick {
	}
}
namespace DevExpress.DalratraPrinting.NativeBricks {
	public class BrushBrick : Brick {
		public BrushBrick(Brush brush) {
			Brush = brush;
		}
		public Brush Brush { get; private set; }
	}
	public class SeparableBrick : Brick {
	}
}
namespace DevExpress.DalratraPrinting.BrickExporters {
	public interface IBrick {
		void SetProperties(object[,] properties);
		void SetProperties(Hashtable properties);
		Hashtable GetProperties();
	}
	/// <summary>Reads and writes a brick's public properties by name.</summary>
	public static class Accessor {
		public static void SetProperties(object obj, object[,] properties) {
			for (int i = 0; i < properties.GetLength(0); i++)
				SetProperty(obj, (string)properties[i, 0], properties[i, 1]);
		}
		public static void SetProperties(object obj, Hashtable properties) {
			foreach (DictionaryEntry entry in properties)
				SetProperty(obj, (string)entry.Key, entry.Value);
		}
		public static void GetProperties(object obj, Hashtable properties) {
			foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (property.CanRead && property.GetIndexParameters().Length == 0)
					properties[property.Name] = property.GetValue(obj, null);
		}
		static void SetProperty(object obj, string name, object value) {
			PropertyInfo property = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.CanWrite)
				property.SetValue(obj, value, null);
		}
	}
	/// <summary>Names the exporter that draws a brick class.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class BrickExporterAttribute : Attribute {
		public BrickExporterAttribute(Type exporterType) {
			ExporterType = exporterType;
		}
		public Type ExporterType { get; private set; }
	}
	/// <summary>Draws one brick, the exporter named by the brick's BrickExporterAttribute.</summary>
	public class BrickExporter {
		public object BrickObject { get; set; }
		public virtual void Draw(IGraphics gr, RectangleF rect) {
		}
	}
	public interface IGraphics {
		Matrix Transform { get; set; }
		void ResetTransform();
		void MultiplyTransform(Matrix matrix, MatrixOrder order);
		void TranslateTransform(float dx, float dy, MatrixOrder order);
		void ScaleTransform(float sx, float sy, MatrixOrder order);
	}
	/// <summary>Page output on a GDI+ graphics.</summary>
	public class GdiGraphics : IGraphics {
		public GdiGraphics(Graphics graphics) {
			Graphics = graphics;
		}
		public Graphics Graphics { get; private set; }
		public Matrix Transform { get { return Graphics.Transform; } set { Graphics.Transform = value; } }
		public void ResetTransform() {
			Graphics.ResetTransform();
		}
		public void MultiplyTransform(Matrix matrix, MatrixOrder order) {
			Graphics.MultiplyTransform(matrix, order);
		}
		public void TranslateTransform(float dx, float dy, MatrixOrder order) {
			Graphics.TranslateTransform(dx, dy, order);
		}
		public void ScaleTransform(float sx, float sy, MatrixOrder order) {
			Graphics.ScaleTransform(sx, sy, order);
		}
	}
}
