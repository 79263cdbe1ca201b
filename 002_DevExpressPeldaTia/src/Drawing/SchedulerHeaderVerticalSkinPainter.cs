/*
 * Passes the right-to-left flag and look-and-feel to the skin painter and overrides nothing else.
 */
#region Using Directives

using DevExpress.Skins;
using DevExpress.LookAndFeel;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerHeaderVerticalSkinPainter : SchedulerHeaderSkinPainter {
		public SchedulerHeaderVerticalSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel)
			: base(isRightToLeft, lookAndFeel) {
		}
	}
}
