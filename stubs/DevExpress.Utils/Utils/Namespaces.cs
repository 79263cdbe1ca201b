// Stand-ins for DevExpress.Utils (outside assembly): small types of the suite's namespaces that part 002 imports.
using System;
using System.Drawing;
namespace DevExpress.Utils.Serializing.Helpers {
	/// <summary>An object that can give the brush it is painted with.</summary>
	public interface IBrushProvider {
		Brush GetBrush();
	}
}
namespace DevExpress.LookAndFeel {
	/// <summary>The look and feel settings a control paints with (skins are not drawn here).</summary>
	public class UserLookAndFeel {
	}
}
namespace DevExpress.Utils.Controls {
	[AttributeUsage(AttributeTargets.Class)]
	public class AutoFormatEnableAttribute : Attribute {
	}
}
namespace DevExpress.Utils.Drawing {
	public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
}
