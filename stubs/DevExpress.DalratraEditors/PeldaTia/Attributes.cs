// Stand-in for DevExpress.DalratraEditors (outside assembly): the category attribute of property grids.
using System.ComponentModel;
namespace DevExpress.DalratraEditors {
	public class DXCategoryAttribute : CategoryAttribute {
		public DXCategoryAttribute(string category) : base(category) { }
	}
}
namespace DevExpress.DalratraEditors {
	/// <summary>Supplies the culture dates are shown in.</summary>
	public interface IPreferredDateTimeCultureProvider {
		System.Globalization.CultureInfo CultureInfo { get; }
	}
	public enum DateTimeCulture { Default, CurrentCulture, CurrentUICulture }
	/// <summary>Application-wide settings of the editors.</summary>
	public static partial class WindowsFormsSettings {
		public static DateTimeCulture PreferredDateTimeCulture { get; set; }
		/// <summary>Whether controls are sized for touch; an application sets it.</summary>
		public static TouchUIMode TouchUIMode { get; set; }
		/// <summary>Whether menus show the commands' SVG images (no SVG renderer here: no).</summary>
		public static bool GetAllowDefaultSvgImages() { return false; }
	}
}
namespace DevExpress.DalratraEditors {
	/// <summary>Whether controls are sized for touch.</summary>
	public enum TouchUIMode { Default, False, True }
}
