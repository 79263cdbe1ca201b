/*
 * Paints one appointment band from skin elements tinted with the appointment color: the content
 * background first, then the left and right border elements on top. When fore color adjustment is
 * allowed, the background color is returned so the caller can choose a readable text color. Skin
 * metrics (status band width, paddings, alternate fore color and its threshold) are read once in
 * the constructor and scaled by the given DPI helper. Every skinned element comes through
 * SkinCache, which must be assigned before drawing; while it is null, nothing skinned is painted.
 * The status strip is recolored toward the appointment color for Tentative, Busy and
 * WorkingElsewhere statuses, and is left to the base class otherwise.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Text;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	public class DefaultAppointmentBandDrawerPainter : AppointmentBandDrawerPainterBase {
		/// <summary>
		/// ContentPadding falls back to SkinPaddingEdges.Empty when the skin has no content
		/// paddings. The threshold defaults to 0 and the alternate fore color to Color.Empty when
		/// the skin lacks them.
		/// </summary>
		public DefaultAppointmentBandDrawerPainter(UserLookAndFeel lookAndFeel, Color appointmentColor, AdjustColorMode adjustForeColorMode, ScaleHelper scaleDpi) : base(adjustForeColorMode) {
			this.AppointmentColor = appointmentColor;
			this.LookAndFeel = lookAndFeel;
			this.StatusBandWidth = SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptAppointmentVerticalStatusLineWidth, scaleDpi);
			this.StatusPadding = SkinPainterHelper.GetSkinRoundScaledPaddingsProperty(LookAndFeel, SchedulerSkins.OptStatusPadding, SkinPaddingEdges.Empty, scaleDpi);
			this.ContentPadding = SkinPainterHelper.GetSkinPaddings(LookAndFeel, SchedulerSkins.SkinAppointmentContent, scaleDpi) ?? SkinPaddingEdges.Empty;
			this.AlternateForeColorThreshold = SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, SchedulerSkins.AppointmentAlternateForeColorThreshold, 0);
			this.AlternateForeColor = SchedulerSkinManager.GetOrLoadSkinValue(LookAndFeel, SchedulerSkins.AppointmentAlternateForeColor, skin => skin.Properties.GetColor(SchedulerSkins.AppointmentAlternateForeColor, Color.Empty));
		}
		/// <summary>
		/// While null, GetSkinElementInfo returns null, so the background and borders are skipped
		/// and DrawBackground returns Color.Empty.
		/// </summary>
		internal ColoredSkinElementCache SkinCache { get; set; }
		private UserLookAndFeel LookAndFeel { get; }
		private Color AppointmentColor { get; }
		public override bool CanAdjustForeColor {
			get {
				// In Auto mode the skin decides, and a skin without the option counts as true; any
				// other mode uses the base rule.
				if (AdjustForeColorMode == AdjustColorMode.Auto)
					return SchedulerSkins.GetSkin(LookAndFeel).Properties.GetBoolean(SchedulerSkins.OptCanAdjustAppointmentForeColor, true);
				return base.CanAdjustForeColor;
			}
		}
		/// <summary>
		/// The element's minimum size sets the width of the left border rectangle in the view info;
		/// the right border method below does the same for the right edge.
		/// </summary>
		public override Rectangle GetAppointmentLeftBorderMinBounds(GraphicsCache cache) {
			return ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, new SkinElementInfo(SchedulerSkins.GetSkin(LookAndFeel)[SchedulerSkins.SkinAppointmentLeftBorder]));
		}
		public override Rectangle GetAppointmentRightBorderMinBounds(GraphicsCache cache) {
			return ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, new SkinElementInfo(SchedulerSkins.GetSkin(LookAndFeel)[SchedulerSkins.SkinAppointmentRightBorder]));
		}
		public virtual SkinElementInfo GetRightBorderElement(GraphicsCache cache, Rectangle bounds) {
			return GetSkinElementInfo(cache, SchedulerSkins.SkinAppointmentRightBorder, bounds);
		}
		protected override Color DrawBackground(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo) {
			DefaultAppointmentBandDrawerViewInfo vi = (DefaultAppointmentBandDrawerViewInfo)viewInfo;
			// The background is drawn before the borders so that the borders paint over it, and
			// its color is the result.
			Color result = DrawBackgroundCore(cache, vi);
			DrawLeftBorder(cache, vi);
			DrawRightBorder(cache, vi);
			return result;
		}
		protected virtual Color DrawBackgroundCore(GraphicsCache cache, DefaultAppointmentBandDrawerViewInfo viewInfo) {
			Color result = Color.Empty;
			SkinElementInfo info = GetBackgroundElement(cache, viewInfo.Bounds);
			if (info != null) {
				// The background color is read only when adjustment is allowed; otherwise
				// Color.Empty is returned, even though the element is still drawn.
				if (CanAdjustForeColor)
					result = SkinPainterHelper.GetBackgroundColor(info);
				ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
			}
			return result;
		}
		protected virtual void DrawLeftBorder(GraphicsCache cache, DefaultAppointmentBandDrawerViewInfo viewInfo) {
			SkinElementInfo info = GetLeftBorderElement(cache, viewInfo.LeftBorderBounds);
			if (info != null)
				ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
		}
		protected virtual void DrawRightBorder(GraphicsCache cache, DefaultAppointmentBandDrawerViewInfo viewInfo) {
			SkinElementInfo info = GetRightBorderElement(cache, viewInfo.RightBorderBounds);
			if (info != null)
				ObjectPainter.DrawObject(cache, SkinElementPainter.Default, info);
		}
		protected override void DrawStatus(GraphicsCache cache, AppointmentBandDrawerViewInfoBase viewInfo) {
			DefaultAppointmentBandDrawerViewInfo vi = (DefaultAppointmentBandDrawerViewInfo)viewInfo;
			if (!ShouldDrawSkinningStatus(vi)) {
				base.DrawStatus(cache, viewInfo);
				return;
			}
			// The status brush is first painted into an offscreen bitmap the size of the status
			// band, so that a color matrix can then be applied to it as an image.
			using (Bitmap bitmap = new Bitmap(viewInfo.StatusBandRect.Width, viewInfo.StatusBandRect.Height)) {
				using (Graphics bitmapGraphics = Graphics.FromImage(bitmap)) {
					bitmapGraphics.FillRectangle(viewInfo.StatusBrush, new Rectangle(0, 0, viewInfo.StatusBandRect.Width, viewInfo.StatusBandRect.Height));
				}
				float[][] grayMatrix = ImageColorizer.GetGrayscaleMatrix();
				Color newColor = this.AppointmentColor;
				Color defaultColor = PersistentAppointmentStatusCollection.GetDefaultStatusColor(vi.View.Status.Type);
				// Perceived luminance of the status type's default color, scaled to 0..1; for
				// example white (255,255,255) gives 255*(0.3+0.59+0.11)/255 = 1, and black gives
				// 0.
				float contrastFactor = ((defaultColor.R * 0.3f) + (defaultColor.G * 0.59f) + (defaultColor.B * 0.11f)) / 255;
				bool isEquivalentColor = vi.View.Status.Type == AppointmentStatusType.Busy || vi.View.Status.Type == AppointmentStatusType.Tentative;
				// Busy and Tentative use a balance of 0.85; WorkingElsewhere, the only other type
				// that reaches this point, uses 1.
				float contrastBalance = isEquivalentColor ? 0.85f : 1f;
				float[][] replaceColor = ImageColorizer.GetReplaceColorMatrix(newColor, contrastFactor, contrastBalance);
				// Grayscale is applied first, so the brush's hues are reduced to luminance before
				// being mapped onto the appointment color.
				float[][] matrix = ImageColorizer.MultiplyMatrices(grayMatrix, replaceColor);
				ColorMatrix colorMatrix = new ColorMatrix(matrix);
				cache.DrawImage(bitmap, viewInfo.StatusBandRect, 0, 0, bitmap.Width, bitmap.Height, colorMatrix);
			}
		}
		private bool ShouldDrawSkinningStatus(DefaultAppointmentBandDrawerViewInfo viewInfo) {
			// The colors are compared by ToArgb because Color equality also compares names, and a
			// named White would otherwise differ from an unnamed white of the same value.
			if (this.AppointmentColor == Color.Empty || this.AppointmentColor.ToArgb() == Color.White.ToArgb())
				return false;
			// A status of any other type fails the cast and falls back to the base drawing.
			AppointmentStatus status = viewInfo.View.Status as AppointmentStatus;
			if (status == null)
				return false;
			return (status.Type == AppointmentStatusType.Tentative || status.Type == AppointmentStatusType.Busy || status.Type == AppointmentStatusType.WorkingElsewhere);
		}
		SkinElementInfo GetBackgroundElement(GraphicsCache cache, Rectangle bounds) {
			return GetSkinElementInfo(cache, SchedulerSkins.SkinAppointmentContent, bounds);
		}
		SkinElementInfo GetLeftBorderElement(GraphicsCache cache, Rectangle bounds) {
			return GetSkinElementInfo(cache, SchedulerSkins.SkinAppointmentLeftBorder, bounds);
		}
		SkinElementInfo GetSkinElementInfo(GraphicsCache cache, string elementName, Rectangle rect) {
			if (SkinCache == null)
				return null;
			SkinElementInfo result = SkinCache.GetColoredSkinElementInfo(elementName, this.AppointmentColor, LookAndFeel, rect);
			// The caller's GraphicsCache is attached so that the element is drawn into the current
			// paint pass.
			result.Cache = cache;
			return result;
		}
	}
}
