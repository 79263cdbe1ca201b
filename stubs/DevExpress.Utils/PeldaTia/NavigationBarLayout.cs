// Stand-in for DevExpress.Utils (outside assembly): the table panel (handed on to TableLayoutPanel), the
// drop-down control and menu manager contracts, the DPI-awareness and control helpers, the accessibility
// switch, SVG images read from an assembly's resources, and the accessible object an accessible of a suite
// control hands to WinForms.
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
namespace DevExpress.Utils.Layout {
	public enum TablePanelEntityStyle { Absolute, Relative, AutoSize }
	public class TablePanelColumn {
		public TablePanelColumn(TablePanelEntityStyle style, float width) {
			Style = style;
			Width = width;
		}
		public TablePanelEntityStyle Style { get; private set; }
		public float Width { get; private set; }
	}
	public class TablePanelRow {
		public TablePanelRow(TablePanelEntityStyle style, float height) {
			Style = style;
			Height = height;
		}
		public TablePanelEntityStyle Style { get; private set; }
		public float Height { get; private set; }
	}
	/// <summary>A table of controls: its columns and rows become the TableLayoutPanel's column and row styles.</summary>
	public class TablePanel : TableLayoutPanel, ISupportInitialize {
		public TablePanel() {
			Columns = new TablePanelColumnCollection(this);
			Rows = new TablePanelRowCollection(this);
		}
		public TablePanelColumnCollection Columns { get; private set; }
		public TablePanelRowCollection Rows { get; private set; }
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }
		internal static SizeType ToSizeType(TablePanelEntityStyle style) {
			return style == TablePanelEntityStyle.Absolute ? SizeType.Absolute : style == TablePanelEntityStyle.AutoSize ? SizeType.AutoSize : SizeType.Percent;
		}
	}
	public class TablePanelColumnCollection {
		readonly TablePanel owner;
		internal TablePanelColumnCollection(TablePanel owner) {
			this.owner = owner;
		}
		public void AddRange(TablePanelColumn[] columns) {
			foreach (TablePanelColumn column in columns)
				owner.ColumnStyles.Add(new ColumnStyle(TablePanel.ToSizeType(column.Style), column.Width));
			owner.ColumnCount = owner.ColumnStyles.Count;
		}
	}
	public class TablePanelRowCollection {
		readonly TablePanel owner;
		internal TablePanelRowCollection(TablePanel owner) {
			this.owner = owner;
		}
		public void AddRange(TablePanelRow[] rows) {
			foreach (TablePanelRow row in rows)
				owner.RowStyles.Add(new RowStyle(TablePanel.ToSizeType(row.Style), row.Height));
			owner.RowCount = owner.RowStyles.Count;
		}
	}
}
namespace DevExpress.Utils.Menu {
	/// <summary>What a drop-down button drops down under itself.</summary>
	public interface IDXDropDownControl {
		void Show(Control owner, System.Drawing.Point location);
		void Hide();
	}
	/// <summary>The component that shows a form's menus and popups.</summary>
	public interface IDXMenuManager {
	}
}
namespace DevExpress.Utils.Helpers {
	/// <summary>Whether the application scales each monitor by its own DPI (never here).</summary>
	public class DpiAwarenessHelper {
		public static readonly DpiAwarenessHelper Default = new DpiAwarenessHelper();
		public bool IsPerMonitor() {
			return false;
		}
	}
	public static class ControlHelper {
		/// <summary>The application's active form, or null.</summary>
		public static Form GetSafeActiveForm() {
			return Form.ActiveForm;
		}
	}
	public static class DXAccessibility {
		public static void Activate() {
		}
	}
	public static class ResourceImageHelperCore {
		/// <summary>The SVG image (its root's width and height) held as the named resource of the assembly; null where it holds none.</summary>
		public static DevExpress.Utils.Svg.SvgImage CreateSvgImageFromResources(string name, Assembly assembly) {
			using (Stream stream = assembly.GetManifestResourceStream(name)) {
				if (stream == null)
					return null;
				System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream);
				reader.MoveToContent();
				return new DevExpress.Utils.Svg.SvgImage(ReadLength(reader.GetAttribute("width")), ReadLength(reader.GetAttribute("height")));
			}
		}
		static double ReadLength(string value) {
			double result;
			return double.TryParse((value ?? string.Empty).Replace("px", string.Empty), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : 0;
		}
	}
}
namespace DevExpress.Accessibility {
	/// <summary>The accessible object WinForms asks a control for: made once, by CreateAccessibleObject.</summary>
	public partial class BaseAccessible {
		AccessibleObject accessible;
		public AccessibleObject Accessible { get { return accessible ?? (accessible = CreateAccessibleObject()); } }
		protected virtual AccessibleObject CreateAccessibleObject() {
			return new AccessibleObject();
		}
	}
}
