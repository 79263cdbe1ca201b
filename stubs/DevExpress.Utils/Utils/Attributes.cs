// Stand-in for DevExpress.Utils (outside assembly): design-time attributes and helpers.
using System;
using System.ComponentModel;
namespace DevExpress {
	/// <summary>Names of the product's assemblies, as design-time attributes refer to them.</summary>
	public static class AssemblyInfo {
		public const string SRAssemblySchedulerDesign = "DevExpress.PeldaTia.Design";
		public const string SRAssemblyScheduler = "DevExpress.PeldaTia";
		public const string SRAssemblySystemDrawing = "System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
	}
}
namespace System.ComponentModel {
	[AttributeUsage(AttributeTargets.Class)]
	public class DXToolboxItemAttribute : ToolboxItemAttribute {
		public DXToolboxItemAttribute(bool defaultType) : base(defaultType) { }
		public DXToolboxItemAttribute(DevExpress.DXToolboxItemKind kind) : base(kind != DevExpress.DXToolboxItemKind.Hidden) { }
	}
}
namespace DevExpress.Utils {
	public static class CategoryName {
		public const string Behavior = "Behavior";
		public const string Data = "Data";
		public const string Appearance = "Appearance";
		public const string Options = "Options";
		public const string Events = "Events";
		public const string Layout = "Layout";
	}
	[AttributeUsage(AttributeTargets.All)]
	public class AutoFormatDisableAttribute : Attribute {
	}
}
namespace DevExpress.Utils.Design {
	/// <summary>The collection editor of the property grid.</summary>
	public class DXCollectionEditorBase : System.ComponentModel.Design.CollectionEditor {
		public DXCollectionEditorBase(Type type) : base(type) { }
	}
	/// <summary>
	/// IsDesignMode is fixed at false in this stub, so code that checks it always takes the
	/// run-time path. In DevExpress, the property reports whether a designer is actually hosting
	/// the code.
	/// </summary>
	public static class DesignTimeTools {
		/// <summary>No designer hosts the code here.</summary>
		public static bool IsDesignMode { get { return false; } }
	}
}
namespace DevExpress.Utils {
	/// <summary>Colours as the suite names them.</summary>
	public static class DXColor {
		public static System.Drawing.Color White { get { return System.Drawing.Color.White; } }
		public static System.Drawing.Color Empty { get { return System.Drawing.Color.Empty; } }
		public static System.Drawing.Color Transparent { get { return System.Drawing.Color.Transparent; } }
		/// <summary>The first colour laid over the second by its alpha.</summary>
		public static System.Drawing.Color Blend(System.Drawing.Color color, System.Drawing.Color backColor) {
			int a = color.A;
			return System.Drawing.Color.FromArgb(255, (color.R * a + backColor.R * (255 - a)) / 255, (color.G * a + backColor.G * (255 - a)) / 255, (color.B * a + backColor.B * (255 - a)) / 255);
		}
	}
	public static class Algorithms {
		public static T Min<T>(T a, T b) where T : IComparable<T> {
			return a.CompareTo(b) <= 0 ? a : b;
		}
		public static T Max<T>(T a, T b) where T : IComparable<T> {
			return a.CompareTo(b) >= 0 ? a : b;
		}
	}
}
