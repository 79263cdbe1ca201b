// Stand-in for the look-and-feel styles of DevExpress.Utils (outside assembly): the style names, the look and feel a
// control embeds and fixes to one style, and the Windows XP theme painter, which hands on to the visual styles of
// System.Windows.Forms where the system has them and draws plain control faces where it has not.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
namespace DevExpress.LookAndFeel {
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }
}
namespace DevExpress.LookAndFeel {
	/// <summary>How much larger controls are drawn in touch mode.</summary>
	public static class TouchUIAdapter {
		/// <summary>The touch scale of the look and feel: its own when set, else its parent's, else 1.</summary>
		public static float GetFactor(UserLookAndFeel lookAndFeel) {
			for (UserLookAndFeel current = lookAndFeel; current != null; current = current.ParentLookAndFeel) {
				Helpers.ContainerUserLookAndFeel container = current as Helpers.ContainerUserLookAndFeel;
				if (container != null && container.TouchScaleFactor > 0)
					return container.TouchScaleFactor;
			}
			return 1f;
		}
	}
}
namespace DevExpress.LookAndFeel.Helpers {
	/// <summary>The look and feel of a container control, which the controls in it take as their parent.</summary>
	public class ContainerUserLookAndFeel : UserLookAndFeel {
		public ContainerUserLookAndFeel(object ownerControl) : base(ownerControl) { }
		/// <summary>How much larger the container's controls are drawn in touch mode; 0 leaves it to the parent.</summary>
		public float TouchScaleFactor { get; set; }
	}
	/// <summary>A look and feel a control keeps for itself, fixed to the style its fields say.</summary>
	public class EmbeddedLookAndFeel : UserLookAndFeel {
		protected LookAndFeelStyle fStyle = LookAndFeelStyle.Flat;
		protected bool fUseWindowsXPTheme;
		protected bool fUseDefaultLookAndFeel = true;
		public LookAndFeelStyle Style { get { return fStyle; } }
		public bool UseWindowsXPTheme { get { return fUseWindowsXPTheme; } }
		public bool UseDefaultLookAndFeel { get { return fUseDefaultLookAndFeel; } }
	}
}
namespace DevExpress.Utils.WXPaint {
	/// <summary>Whether the system draws themed controls.</summary>
	public static class Painter {
		public static bool ThemesEnabled { get { return VisualStyleRenderer.IsSupported; } }
	}
	/// <summary>What to draw: a part of a theme class in a state, in bounds.</summary>
	public class WXPPainterArgs {
		public WXPPainterArgs(string themeName, int partId, int stateId) {
			ThemeName = themeName;
			PartId = partId;
			StateId = stateId;
		}
		public string ThemeName { get; private set; }
		public int PartId { get; set; }
		public int StateId { get; set; }
		public Rectangle Bounds { get; set; }
		public IntPtr ThemeHandle { get; set; }
	}
	/// <summary>Draws a theme part through the visual styles of the system, or a plain control face where themes are off.</summary>
	public class WXPPainter {
		public static readonly WXPPainter Default = new WXPPainter();
		public void DrawTheme(WXPPainterArgs args, Graphics graphics, Rectangle? clip) {
			if (args.Bounds.Width <= 0 || args.Bounds.Height <= 0)
				return;
			if (Painter.ThemesEnabled) {
				VisualStyleRenderer renderer = new VisualStyleRenderer(args.ThemeName, args.PartId, args.StateId);
				if (clip.HasValue)
					renderer.DrawBackground(graphics, args.Bounds, clip.Value);
				else
					renderer.DrawBackground(graphics, args.Bounds);
				return;
			}
			graphics.FillRectangle(SystemBrushes.Control, args.Bounds);
			ControlPaint.DrawBorder3D(graphics, args.Bounds, args.StateId == 3 ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
		}
	}
}
