/*
 * Displays a resource attached to a Gantt row and derives three read-only brushes from
 * ResourceColor and the row's solid background. A change to ResourceColor or RowBackground reruns
 * UpdateColors. UpdateColors paints the foreground with the pure resource color and tints the
 * background and border by blending that color with the row color at fixed weights. When blending
 * isn't possible, all three brushes are cleared. Resource and ResourceLink are read through the
 * DataContext when it is a GanttResourceLinkData.
 */
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt {
	public class GanttResourceControl : GanttItemControlBase {
		/// <summary>
		/// Weight of the resource color in the background blend; the row color gets the remaining
		/// 0.85.
		/// </summary>
		const double backgroundOpacity = 0.15;
		/// <summary>
		/// Weight of the resource color in the border blend, so the border comes out stronger than
		/// the background tint.
		/// </summary>
		const double borderOpacity = 0.25;
		static GanttResourceControl() {
			// Registers both writable inputs with UpdateColors as their change callback, and
			// replaces the inherited hit-test acceptor with a resource-specific one.
			DependencyPropertyRegistrator<GanttResourceControl>.New()
				.Register(x => x.CornerRadius, out CornerRadiusProperty, default(CornerRadius))
				.RegisterReadOnly(x => x.ResourceForeground, out ResourceForegroundPropertyKey, out ResourceForegroundProperty, default(Brush))
				.RegisterReadOnly(x => x.ResourceBackground, out ResourceBackgroundPropertyKey, out ResourceBackgroundProperty, default(Brush))
				.RegisterReadOnly(x => x.ResourceBorderBrush, out ResourceBorderBrushPropertyKey, out ResourceBorderBrushProperty, default(Brush))
				.Register(x => x.ResourceColor, out ResourceColorProperty, default(Color?), x => x.UpdateColors())
				.Register(x => x.RowBackground, out RowBackgroundProperty, default(Brush), x => x.UpdateColors())
				.OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new GanttResourceHitTestAcceptor())
				.OverrideDefaultStyleKey();
		}
		void UpdateColors() {
			// Blending needs one row color. A missing resource color, or a gradient or other
			// non-solid row brush, clears all three brushes instead.
			if(ResourceColor != null && RowBackground is SolidColorBrush) {
				var backgroundColor = ((SolidColorBrush)RowBackground).Color;
				var resourceColor = ResourceColor.Value;
				ResourceForeground = new SolidColorBrush(resourceColor);
				ResourceBackground = new SolidColorBrush(MixColors(resourceColor, backgroundColor, backgroundOpacity));
				ResourceBorderBrush = new SolidColorBrush(MixColors(resourceColor, backgroundColor, borderOpacity));
			} else {
				ResourceBorderBrush = ResourceBackground = ResourceForeground = null;
			}
		}
		/// <summary>
		/// Weighted average of two channels, truncated by the byte cast. Example with back 200,
		/// front 100 and opacity 0.15: 30 + 85 = 115. Because the weights sum to 1, the result
		/// always stays within 0 to 255.
		/// </summary>
		static byte MixChannel(byte backChannel, byte frontChannel, double opacity) {
			return (byte)(backChannel * opacity + frontChannel * (1 - opacity));
		}
		/// <summary>
		/// The first color receives the transparency as its weight; here that is the resource
		/// color. Alpha is blended the same way as red, green and blue.
		/// </summary>
		static Color MixColors(Color backColor, Color frontColor, double transparency) {
			return Color.FromArgb(
				MixChannel(backColor.A, frontColor.A, transparency),
				MixChannel(backColor.R, frontColor.R, transparency),
				MixChannel(backColor.G, frontColor.G, transparency),
				MixChannel(backColor.B, frontColor.B, transparency));
		}
		/// <summary>
		/// Null when the DataContext is anything else, which also makes Resource and ResourceLink
		/// null.
		/// </summary>
		GanttResourceLinkData LinkData => DataContext as GanttResourceLinkData;
		public object Resource { get { return LinkData?.ResourceData.Content; } }
		public object ResourceLink { get { return LinkData?.Content; } }
		public CornerRadius CornerRadius {
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}
		public Brush ResourceForeground {
			get { return (Brush)GetValue(ResourceForegroundProperty); }
			private set { SetValue(ResourceForegroundPropertyKey, value); }
		}
		public Brush ResourceBackground {
			get { return (Brush)GetValue(ResourceBackgroundProperty); }
			private set { SetValue(ResourceBackgroundPropertyKey, value); }
		}
		public Brush ResourceBorderBrush {
			get { return (Brush)GetValue(ResourceBorderBrushProperty); }
			private set { SetValue(ResourceBorderBrushPropertyKey, value); }
		}
		public Color? ResourceColor {
			get { return (Color?)GetValue(ResourceColorProperty); }
			set { SetValue(ResourceColorProperty, value); }
		}
		public Brush RowBackground {
			get { return (Brush)GetValue(RowBackgroundProperty); }
			set { SetValue(RowBackgroundProperty, value); }
		}
		public static readonly DependencyProperty CornerRadiusProperty;
		public static readonly DependencyProperty ResourceForegroundProperty;
		static readonly DependencyPropertyKey ResourceForegroundPropertyKey;
		public static readonly DependencyProperty ResourceBackgroundProperty;
		static readonly DependencyPropertyKey ResourceBackgroundPropertyKey;
		public static readonly DependencyProperty ResourceBorderBrushProperty;
		static readonly DependencyPropertyKey ResourceBorderBrushPropertyKey;
		public static readonly DependencyProperty ResourceColorProperty;
		public static readonly DependencyProperty RowBackgroundProperty;
	}
}
