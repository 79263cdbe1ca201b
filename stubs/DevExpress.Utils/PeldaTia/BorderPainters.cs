// Stand-in for the border painters of DevExpress.Utils (outside assembly): a control's frame drawn as a one-pixel
// line in the border colour of the painter's default appearance (none for the empty painter), and the skinned frame,
// which paints the border element of a skin through the skin element painter.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.Utils.Drawing {
	/// <summary>What a border painter draws: the bounds of the frame and the appearance it is drawn in.</summary>
	public class BorderObjectInfoArgs : ObjectInfoArgs {
		public BorderObjectInfoArgs() { }
		public BorderObjectInfoArgs(GraphicsCache cache) : base(cache) { }
		public BorderObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, ObjectState state) : base(cache, bounds, state) {
			Appearance = appearance;
		}
		public AppearanceObject Appearance { get; set; }
	}
	public class BorderPainter : ObjectPainter {
		public virtual AppearanceDefault DefaultAppearance { get { return new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark); } }
		public override void DrawObject(ObjectInfoArgs e) {
			Rectangle bounds = e.Bounds;
			if (e.Cache == null || bounds.Width <= 0 || bounds.Height <= 0)
				return;
			e.Cache.DrawRectangle(DefaultAppearance.BorderColor, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
		}
	}
	/// <summary>The painter of a control with no border: it draws nothing.</summary>
	public class EmptyBorderPainter : BorderPainter {
		public override void DrawObject(ObjectInfoArgs e) {
		}
	}
}
namespace DevExpress.Skins {
	public class SkinBorderPainter : BorderPainter {
		public SkinBorderPainter(ISkinProvider provider) {
			Provider = provider;
		}
		public ISkinProvider Provider { get; private set; }
		protected virtual SkinElementInfo CreateInfo(ObjectInfoArgs e) {
			return new SkinElementInfo(null);
		}
		public override void DrawObject(ObjectInfoArgs e) {
			SkinElementInfo info = CreateInfo(e);
			info.Bounds = e.Bounds;
			info.Cache = e.Cache;
			info.State = e.State;
			DrawObjectCore(info, e);
		}
		/// <summary>Paints the element of the skin over the frame; a skin without the element leaves the plain frame.</summary>
		protected virtual void DrawObjectCore(SkinElementInfo info, ObjectInfoArgs e) {
			if (info.Element == null) {
				base.DrawObject(e);
				return;
			}
			SkinElementPainter.Default.DrawObject(info);
		}
	}
}
