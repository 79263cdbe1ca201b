/*
 * In touch UI mode only, scales a control's maximum width by the look-and-feel touch factor; for
 * example, 200 at factor 1.5 becomes 300. A width of 0 means no limit and is left alone, and the
 * height is kept.
 */
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.DalratraEditors;
using DevExpress.LookAndFeel.Helpers;

namespace DevExpress.PeldaTia.Internal {
	internal static class TouchUIHelper {
		public static void UpdateMaxWidth(Control control, ContainerUserLookAndFeel lookAndFeel) {
			if (WindowsFormsSettings.TouchUIMode != TouchUIMode.True)
				return;
			if (control.MaximumSize.Width == 0)
				return;
			float factor = TouchUIAdapter.GetFactor(lookAndFeel);
			System.Drawing.Size size = control.MaximumSize;
			control.MaximumSize = new System.Drawing.Size((int)(factor * size.Width), size.Height);
		}
	}
}
