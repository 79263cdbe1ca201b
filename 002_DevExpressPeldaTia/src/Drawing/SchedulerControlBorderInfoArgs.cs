/*
 * Skinned border painting for the scheduler control, with arguments that can ask for the border to
 * be drawn without its skin background.
 */
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class SchedulerControlBorderSkinPainter : SkinBorderPainter {
		public SchedulerControlBorderSkinPainter(ISkinProvider provider) : base(provider) { }
		internal SkinElement SkinElement { get { return SchedulerSkins.GetSkin(Provider)[SchedulerSkins.SkinBorder]; } }
		protected override SkinElementInfo CreateInfo(DevExpress.Utils.Drawing.ObjectInfoArgs e) {
			return new SkinElementInfo(SkinElement);
		}
		protected override void DrawObjectCore(SkinElementInfo info, DevExpress.Utils.Drawing.ObjectInfoArgs e) {
			SchedulerControlBorderInfoArgs ee = e as SchedulerControlBorderInfoArgs;
			// Other argument types, or DrawBackground left at its default of true, draw the skin
			// element unchanged.
			if (ee == null || ee.DrawBackground) {
				base.DrawObjectCore(info, e);
				return;
			}
			Color backColor = info.Element.Color.BackColor;
			Color backColor2 = info.Element.Color.BackColor2;
			// Clears both back colors so the base pass paints no background, then puts the saved
			// colors back so later paints of the element keep them.
			info.Element.Color.BackColor = Color.Empty;
			info.Element.Color.BackColor2 = Color.Empty;
			base.DrawObjectCore(info, e);
			info.Element.Color.BackColor = backColor;
			info.Element.Color.BackColor2 = backColor2;
		}
	}
	public class SchedulerControlBorderInfoArgs : BorderObjectInfoArgs {
		public SchedulerControlBorderInfoArgs(GraphicsCache cache) : base(cache) { this.DrawBackground = true; }
		public SchedulerControlBorderInfoArgs() { this.DrawBackground = true; }
		public SchedulerControlBorderInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject obj, ObjectState state) : base(cache, bounds, obj, state) { this.DrawBackground = true; }
		public bool DrawBackground { get; set; }
	}
	internal static class BorderPainterHelper {
		/// <summary>
		/// A skin painter reports the skin border element's back color; any other painter reports
		/// its default appearance back color.
		/// </summary>
		public static Color GetBackgroundColor(BorderPainter painter) {
			SchedulerControlBorderSkinPainter p = painter as SchedulerControlBorderSkinPainter;
			if (p != null)
				return p.SkinElement.Color.GetBackColor();
			return painter.DefaultAppearance.BackColor;
		}
	}
}
