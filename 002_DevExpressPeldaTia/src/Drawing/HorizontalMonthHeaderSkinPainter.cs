/*
 * A header painter for the skin style that adds nothing of its own. Its constructor only passes
 * the right-to-left flag and look-and-feel on to SchedulerHeaderSkinPainter.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services;
using System.Security.Permissions;

namespace DevExpress.PeldaTia.Drawing {
	public class HorizontalMonthHeaderSkinPainter : SchedulerHeaderSkinPainter {
		public HorizontalMonthHeaderSkinPainter(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft, lookAndFeel) {
		}
	}
}
