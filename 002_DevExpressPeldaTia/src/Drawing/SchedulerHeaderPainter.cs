/*
 * Paints scheduler header cells. The abstract base supplies fixed pixel metrics and the drawing
 * sequence. The skin painter reads metrics, paddings, borders and colours from the look-and-feel
 * skin. The ultra-flat painter draws one-pixel borders and separators with the caption
 * appearance's border brush. DrawHeaders skips headers outside the clip area and sends each
 * remaining one through Draw, where a custom-draw handler can replace DrawCore. DrawCore paints
 * the background, image and caption, then the underline, separator and borders. Caption layouts
 * are kept on the header's StringInfo properties and reused while the text bounds stay the same.
 */
#region Using Directives

using DevExpress.Skins;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Text.Internal;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeaderPainter (abstract class)
	public abstract class SchedulerHeaderPainter : BorderObjectPainter {
		#region Fields
		/// <summary>
		/// The only per-painter state. Base DrawBackground and DrawCaption pass it to
		/// CalcActualCaptionAppearance, so it changes which appearance is used for selected
		/// headers.
		/// </summary>
		bool hideSelection;
		#endregion
		protected SchedulerHeaderPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		#region Properties
		/// <summary>
		/// Default pixel metrics. The skin painter returns 0 for the separator width and takes the
		/// overlaps from skin options; the ultra-flat painter uses a 1-pixel separator.
		/// </summary>
		public virtual int HeaderSeparatorWidth { get { return 2; } }
		public virtual int HeaderSeparatorPadding { get { return 1; } }
		public virtual int CaptionLineWidth { get { return 1;} }
		public virtual int ImageTextGapSize { get { return 2; } }
		public virtual int HorizontalOverlap { get { return 0; } }
		public virtual int VerticalOverlap { get { return 0; } }
		public virtual int CornerHorizontalOverlap { get { return 0; } }
		public virtual bool ShouldCacheSkinElementInfo { get { return false; } }
		public bool HideSelection { get { return hideSelection; } set { hideSelection = value;} }
		protected internal virtual bool DrawFullCellSelection { get { return false; } }
		#endregion
		#region Initialize routines
		/// <summary>
		/// Every side gets a fixed 2-pixel inset; the skin painter replaces these with the skin
		/// element's DPI-scaled content paddings.
		/// </summary>
		public virtual int GetContentLeftPadding(SchedulerHeader header) {
			return 2;
		}
		public virtual int GetContentRightPadding(SchedulerHeader header) {
			return 2;
		}
		public virtual int GetContentTopPadding(SchedulerHeader header) {
			return 2;
		}
		public virtual int GetContentBottomPadding(SchedulerHeader header) {
			return 2;
		}
		/// <summary>
		/// A fixed 10 pixels here; the skin painter measures the minimum size of the skin's group
		/// separator elements instead.
		/// </summary>
		public virtual int GetHorizontalGroupSeparatorHeight(GraphicsCache cache) {
			return 10;
		}
		public virtual int GetVerticalGroupSeparatorWidth(GraphicsCache cache) {
			return 10;
		}
		#endregion
		#region Drawing
		/// <summary>
		/// A header is drawn when it overlaps the clip's maximum bounds. Rectangle.IntersectsWith
		/// uses strict comparisons, so with a visible area of X 0..100, a header at X=90, width 30
		/// is drawn, but one starting at X=100 is not.
		/// </summary>
		public virtual void DrawHeaders(GraphicsCache cache, SchedulerHeaderCollection headers, ISupportCustomDraw control) {
			int headerCount = headers.Count;
			Rectangle visibleArea = cache.ClipInfo.MaximumBounds;
			for (int i = 0; i < headerCount; i++) {
				Rectangle headerBounds = headers[i].ScrollBounds;
				if (visibleArea.Contains(headerBounds) || visibleArea.IntersectsWith(headerBounds) || headerBounds.Contains(visibleArea))
					Draw(cache, headers[i], control);
			}
		}
		/// <summary>
		/// The view info must be a DayViewInfo; any other type makes the cast throw.
		/// </summary>
		protected internal virtual void DrawHighlightTodayBorderHeaders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			DayViewInfo dayViewInfo = (DayViewInfo)viewInfo;
			foreach (var dayHeader in dayViewInfo.DayHeaders) {
				DrawHighlightTodayAdornerBorderCore(cache, dayViewInfo, dayHeader);
			}
		}
		/// <summary>
		/// The default painting is wrapped in a delegate and handed to the custom-draw event. When
		/// RaiseCustomDrawEvent returns true, DrawCore is not run here.
		/// </summary>
		public virtual void Draw(GraphicsCache cache, SchedulerHeader header, ISupportCustomDraw customDrawProvider) {
			DefaultDrawDelegate drawDelegate = delegate { DrawCore(cache, header); };
			if (header.RaiseCustomDrawEvent(cache, customDrawProvider, drawDelegate))
				return;
			drawDelegate();
		}
		/// <summary>
		/// The base painter has no coloured element cache and returns null; the skin painter builds
		/// one per element name and colour.
		/// </summary>
		internal virtual SkinElement PrepareCachedSkinElement(ColoredSkinElementCache coloredSkinElementCache, SchedulerHeader header, Color color) {
			return null;
		}
		protected internal virtual bool ShouldCorrectBottomLine() {
			return true;
		}
		protected internal virtual void AdjustForeColor(SchedulerHeader header) {
		}
		/// <summary>
		/// Fills the whole scroll bounds with the background of the caption appearance chosen for
		/// the current HideSelection value.
		/// </summary>
		protected internal virtual void DrawBackground(GraphicsCache cache, SchedulerHeader header) {
			AppearanceObject appearance = header.CalcActualCaptionAppearance(HideSelection);
			appearance.DrawBackground(cache, header.ScrollBounds);
		}
		protected internal virtual AppearanceObject GetActualCaptionAppearance(SchedulerHeader header) {
			return header.CalcActualCaptionAppearance(HideSelection);
		}
		protected internal virtual void DrawVerticalCaption(GraphicsCache cache, SchedulerHeader header, AppearanceObject captionAppearance) {
			Brush foreBrush = captionAppearance.GetForeBrush(cache);
			cache.DrawVString(header.Caption, captionAppearance.Font, foreBrush, header.ScrollTextBounds, captionAppearance.GetStringFormat(TextOptions.DefaultOptionsCenteredWithEllipsis), VerticalHeaderCaptionRotatedAngle);
		}
		/// <summary>
		/// With an additional caption, the text bounds are split at half their width using integer
		/// division (101 pixels gives 50). One part draws the additional caption and the rest draws
		/// the main caption, both mapped through CoordConverter. Each resulting StringInfo is
		/// stored back on the header so the next paint can reuse it.
		/// </summary>
		protected internal virtual void DrawHorizontalCaption(GraphicsCache cache, SchedulerHeader header, AppearanceObject captionAppearance) {
			Rectangle captionBounds = header.ScrollTextBounds;
			if (!String.IsNullOrEmpty(header.AdditionalCaption)) {
				SchedulerCoordConverter converter = CoordConverter;
				int halfCaptionWidth = captionBounds.Width / 2;
				Rectangle rect = converter.Transform(captionBounds, captionBounds.CutFromLeft(halfCaptionWidth));
				header.AdditionalStringInfo = DrawHorizontalCaptionCore(cache, header.AdditionalStringInfo,
					header.CalcActualAdditionalCaptionAppearance(HideSelection), header.AdditionalCaption, rect);
				captionBounds = converter.Transform(captionBounds, captionBounds.CutFromRight(halfCaptionWidth));
			}
			header.StringInfo = DrawHorizontalCaptionCore(cache, header.StringInfo, captionAppearance, header.Caption, captionBounds);
		}
		/// <summary>
		/// Fills the underline bounds with the underline appearance; the skin painter overrides
		/// this to draw nothing.
		/// </summary>
		protected internal virtual void DrawUnderline(GraphicsCache cache, SchedulerHeader header) {
			header.UnderlineAppearance.FillRectangle(cache, header.ScrollUnderlineBounds);
		}
		/// <summary>
		/// Hooks that return the caller's default here. The skin painter looks up the named skin
		/// element and takes the colour, font size or boldness from it.
		/// </summary>
		protected internal virtual Color GetHeaderForeColor(string skinElementName, Color defaultColor) {
			return defaultColor;
		}
		protected internal virtual int GetFontSizeDelta(string skinElementName, int defaultFontSizeDelta) {
			return defaultFontSizeDelta;
		}
		protected internal virtual bool GetHeaderFontBold(string skinElementName, bool defaultFontBold) {
			return defaultFontBold;
		}
		protected internal virtual Color GetCellHeaderForeColor(string skinElementName, Color defaultColor) {
			return defaultColor;
		}
		/// <summary>
		/// In the base painter every alternate header bypasses the skin element cache; the skin
		/// painter bypasses it only when the skin lacks the alternate colourisation option.
		/// </summary>
		protected internal virtual bool ShouldSkipHeaderElementCache(SchedulerHeader header) {
			return header.Alternate;
		}
		#endregion
		#region DrawCore
		/// <summary>
		/// Order matters: the background goes first so the image and caption paint over it, and
		/// borders go last so they overlay everything. With ShouldClipContent, the image and
		/// caption are limited to ScrollContentBounds. The underline is drawn only for a positive
		/// header height. The separator is drawn only when the header has one and its width is
		/// positive.
		/// </summary>
		protected virtual void DrawCore(GraphicsCache cache, SchedulerHeader header) {
			DrawBackground(cache, header);
			DrawCellAdornerBackgroundCore(cache, header, new Rectangle());
			if (header.ShouldClipContent)
				using (new IntersectClipper(cache, header.ScrollContentBounds)) {
					DrawImage(cache, header);
					DrawCaption(cache, header);
				}
			else {
				DrawImage(cache, header);
				DrawCaption(cache, header);
			}
			Rectangle bounds = header.Bounds;
			if (bounds.Height > 0) DrawUnderline(cache, header);
			if (header.HasSeparator) {
				bounds = header.SeparatorBounds;
				if (bounds.Width > 0)
					DrawSeparator(cache, header);
			}
			DrawBorders(cache, header);
		}
		/// <summary>
		/// The header's interpolation mode is set only for this image. It is restored in finally so
		/// it does not carry over to later drawing, even if DrawImage throws.
		/// </summary>
		protected virtual void DrawImage(GraphicsCache cache, SchedulerHeader header) {
			Image image = header.Image;
			if (image == null)
				return;
			InterpolationMode saveMode = cache.InterpolationMode;
			try {
				cache.InterpolationMode = header.ImageInterpolationMode;
				cache.DrawImage(image, header.ScrollImageBounds);
			} finally {
				cache.InterpolationMode = saveMode;
			}
		}
		/// <summary>
		/// A rotated caption is drawn with DrawVString at VerticalHeaderCaptionRotatedAngle; any
		/// other caption goes through the horizontal path and its cached layout.
		/// </summary>
		protected virtual void DrawCaption(GraphicsCache cache, SchedulerHeader header) {
			AppearanceObject appearance = header.CalcActualCaptionAppearance(HideSelection);
			if (header.RotateCaption) {
				DrawVerticalCaption(cache, header, appearance);
				return;
			}
			DrawHorizontalCaption(cache, header, appearance);
		}
		/// <summary>
		/// An existing layout is reused when its OriginalBounds equal the requested bounds; only
		/// its colours are refreshed from the appearance. The text is not compared. Otherwise the
		/// layout is recalculated with ellipsis-character trimming forced on. The appearance's own
		/// trimming is restored in finally, so the caller's setting is unchanged afterwards.
		/// </summary>
		protected StringInfo CheckUpdateStringBounds(StringInfo info, GraphicsCache cache, AppearanceObject obj, string text, Rectangle bounds) {
			if (info != null && info.OriginalBounds == bounds) {
				info.UpdateAppearanceColors(obj);
				return info;
			}
			Trimming prevTriming = obj.TextOptions.Trimming;
			obj.TextOptions.Trimming = Trimming.EllipsisCharacter;
			try {
				return StringPainter.Default.Calculate(cache, obj, text, bounds);
			}
			finally {
				obj.TextOptions.Trimming = prevTriming;
			}
		}
		/// <summary>
		/// The layout is always computed and returned, even for empty bounds, so the caller can
		/// store it. Drawing happens only when both width and height are positive.
		/// </summary>
		protected StringInfo DrawHorizontalCaptionCore(GraphicsCache cache, StringInfo stringInfo, AppearanceObject appearance, string caption, Rectangle bounds) {
			stringInfo = CheckUpdateStringBounds(stringInfo, cache, appearance, caption, bounds);
			if (bounds.Width > 0 && bounds.Height > 0)
				StringPainter.Default.DrawString(cache, stringInfo);
			return stringInfo;
		}
		protected virtual void DrawSeparator(GraphicsCache cache, SchedulerHeader header) {
		}
		#endregion
	}
	#endregion
	#region SchedulerHeaderSkinPainter
	/// <summary>
	/// Replaces the fixed metrics with values from the current skin via LookAndFeel, which must be
	/// set before any metric or drawing call.
	/// </summary>
	public class SchedulerHeaderSkinPainter : SchedulerHeaderPainter {
		public SchedulerHeaderSkinPainter(bool isRightToLeft, DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel)
			: base(isRightToLeft) {
			LookAndFeel = lookAndFeel;
		}
		public override int HeaderSeparatorWidth { get { return 0; } }
		/// <summary>
		/// One line, scaled by DPI, when the skin option asks for an offset; otherwise 0.
		/// </summary>
		public override int HorizontalOverlap { get { return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptHeaderRequireHorzOffset) ? ScaleDPI.ScaleHLine(1) : 0; } }
		public override int VerticalOverlap { get { return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptHeaderRequireVertOffset) ? ScaleDPI.ScaleVLine(1) : 0; } }
		/// <summary>
		/// Enabled only when the skin paints resource headers in the resource colour; the coloured
		/// elements come from PrepareCachedSkinElement.
		/// </summary>
		public override bool ShouldCacheSkinElementInfo { get { return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptPaintResourceHeaderWithResourceColor); } }
		protected internal override bool DrawFullCellSelection { get { return SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptDrawFullCellSelection); } }
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; set; }
		/// <summary>
		/// Color.Empty when the skin defines no alternate caption colour; AdjustForeColor then
		/// leaves headers untouched.
		/// </summary>
		internal Color HeaderAlternateForeColor {
			get {
				return SchedulerSkinManager.GetOrLoadSkinValue(LookAndFeel, SchedulerSkins.HeaderAlternateForeColor, (skin) => {
					return skin.Properties.GetColor(SchedulerSkins.HeaderAlternateForeColor, Color.Empty);
				});
			}
		}
		/// <summary>
		/// Falls back to 200 when the skin does not set the threshold.
		/// </summary>
		internal int AlternateForeColorThreshold {
			get {
				return SkinPainterHelper.GetSkinIntegerProperty(LookAndFeel, SchedulerSkins.HeaderAlternateForeColorThreshold, 200);
			}
		}
		/// <summary>
		/// 0 when the header has no left border. Otherwise it is the skin border's thin left width,
		/// and any missing link in the null chain also gives 0.
		/// </summary>
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			if (!viewInfo.HasLeftBorder)
				return 0;
			SkinBorder headerBorder = GetHeaderBorder(viewInfo);
			return headerBorder?.Thin?.Left ?? 0;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			if (!viewInfo.HasRightBorder)
				return 0;
			return GetHeaderBorder(viewInfo)?.Thin?.Right ?? 0;
		}
		/// <summary>
		/// Only a DayHeader that should have a top border gets one, sized by the DPI-scaled skin
		/// option (default 0); every other header gets 0.
		/// </summary>
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			DayHeader dayHeader = viewInfo as DayHeader;
			if (dayHeader != null && dayHeader.ShouldHaveTopBorder)
				return SkinPainterHelper.GetSkinRoundScaledIntegerProperty(LookAndFeel, SchedulerSkins.OptHeaderTopBorderSize, 0,
					ScaleDPI);
			return 0;
		}
		/// <summary>
		/// Always 0, which matches DrawBottomBorder drawing nothing in this painter.
		/// </summary>
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 0;
		}
		/// <summary>
		/// Measures the skin element's minimum bounds from empty bounds, so the result depends only
		/// on the skin image and its margins.
		/// </summary>
		public override int GetHorizontalGroupSeparatorHeight(GraphicsCache cache) {
			SkinElementInfo info = GetSkinElementInfo(SchedulerSkins.SkinGroupSeparatorHorizontal, Rectangle.Empty);
			return ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, info).Height;
		}
		public override int GetVerticalGroupSeparatorWidth(GraphicsCache cache) {
			SkinElementInfo info = GetSkinElementInfo(SchedulerSkins.SkinGroupSeparatorVertical, Rectangle.Empty);
			return ObjectPainter.CalcObjectMinBounds(cache, SkinElementPainter.Default, info).Width;
		}
		/// <summary>
		/// Paddings come from the header's skin element content paddings, scaled by DPI; they are 0
		/// when the skin provides none.
		/// </summary>
		public override int GetContentLeftPadding(SchedulerHeader header) {
			return GetHeaderMargins(header)?.Left ?? 0;
		}
		public override int GetContentRightPadding(SchedulerHeader header) {
			return GetHeaderMargins(header)?.Right ?? 0;
		}
		public override int GetContentTopPadding(SchedulerHeader header) {
			return GetHeaderMargins(header)?.Top ?? 0;
		}
		public override int GetContentBottomPadding(SchedulerHeader header) {
			return GetHeaderMargins(header)?.Bottom ?? 0;
		}
		#region Cache
		/// <summary>
		/// The element name is resolved with hideSelection forced to true, so the cached element
		/// does not depend on selection; the cache key is the name plus the colour.
		/// </summary>
		internal override SkinElement PrepareCachedSkinElement(ColoredSkinElementCache coloredSkinElementCache, SchedulerHeader header, Color color) {
			string skinElementName = header.CalcActualSkinElementName(true);
			return coloredSkinElementCache.GetSkinElement(skinElementName, color, LookAndFeel);
		}
		#endregion
		/// <summary>
		/// Runs under the skin manager's global lock. It returns early when the skin has no
		/// alternate colour. Otherwise it computes a colour from the cached element, the current
		/// caption colour, the alternate colour and the threshold. A non-empty result is written to
		/// both the normal and the alternate caption appearances.
		/// </summary>
		protected internal override void AdjustForeColor(SchedulerHeader header) {
			lock (SchedulerSkinManager.GlobalLock) {
				if (HeaderAlternateForeColor.IsEmpty)
					return;
				Color resultColor = SkinPainterHelper.CalculateForeColor(header.CachedSkinElement, header.Appearance.HeaderCaption.GetForeColor(), HeaderAlternateForeColor, AlternateForeColorThreshold);
				if (!resultColor.IsEmpty) {
					header.Appearance.HeaderCaption.ForeColor = resultColor;
					header.Appearance.AlternateHeaderCaption.ForeColor = resultColor;
				}
			}
		}
		/// <summary>
		/// Nothing is painted when a today highlight covers the header and drawing under it is not
		/// allowed. Unselected headers reuse the cached coloured element. Otherwise the element is
		/// resolved by name. On each side without its own border, the bounds grow by the skin's
		/// thin border width: with Thin.Left = 1 and no left border, the left grows by 1, while a
		/// side that has a border grows by 0.
		/// </summary>
		protected internal override void DrawBackground(GraphicsCache cache, SchedulerHeader header) {
			if (header.CanHighlightToday && !header.AllowDrawBackgroundBelowHighlightToday)
				return;
			SkinElementInfo el;
			if (!header.Selected && header.CachedSkinElement != null)
				el = GetSkinElementInfo(header.CachedSkinElement, header.ScrollBounds);
			else {
				string skinElementName = header.CalcActualSkinElementName(HideSelection);
				SkinBorder headerBorder = GetHeaderBorder(header);
				Rectangle inflatedBounds = header.ScrollBounds;
				if (headerBorder != null && headerBorder.HasThin) {
					System.Windows.Forms.Padding border = new System.Windows.Forms.Padding() {
						Left = header.HasLeftBorder ? 0 : headerBorder.Thin.Left,
						Right = header.HasRightBorder ? 0 : headerBorder.Thin.Right,
						Top = header.HasTopBorder ? 0 : headerBorder.Thin.Top,
						Bottom = header.HasBottomBorder ? 0 : headerBorder.Thin.Bottom
					};
					inflatedBounds = RectangleHelper.Inflate(inflatedBounds, border);
				}
				el = GetSkinElementInfo(skinElementName, inflatedBounds);
				el.UseBorderLeft = header.HasLeftBorder;
				el.UseBorderRight = header.HasRightBorder;
			}
			UpdateElementState(el, header);
			DrawBackgroundCore(cache, el);
		}
		/// <summary>
		/// Virtual so that subclasses can change how the prepared element is painted.
		/// </summary>
		protected virtual void DrawBackgroundCore(GraphicsCache cache, SkinElementInfo el) {
			ObjectPainter.DrawObject(cache, SkinElementPainter.Default, el);
		}
		protected virtual void UpdateElementState(SkinElementInfo el, SchedulerHeader header) {
			SkinPainterHelper.UpdateBorderState(el, header);
		}
		/// <summary>
		/// Always asks for the non-selection appearance; unlike the base painter, HideSelection
		/// does not affect the caption here.
		/// </summary>
		protected internal override AppearanceObject GetActualCaptionAppearance(SchedulerHeader header) {
			return header.CalcActualCaptionAppearance(true);
		}
		protected SkinElementInfo GetSkinElementInfo(string skinElementName, Rectangle bounds) {
			return GetSkinElementInfo(LookAndFeel, skinElementName, bounds);
		}
		/// <summary>
		/// Skinned headers draw no underline.
		/// </summary>
		protected internal override void DrawUnderline(GraphicsCache cache, SchedulerHeader header) {
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SkinBorder headerBorder = GetHeaderBorder(viewInfo);
			// Each side border fills its own border bounds using the skin colour for that side.
			if (headerBorder != null)
				DrawBorderCore(cache, headerBorder.Left, viewInfo.LeftBorderBounds);
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SkinBorder headerBorder = GetHeaderBorder(viewInfo);
			if (headerBorder != null)
				DrawBorderCore(cache, headerBorder.Top, viewInfo.TopBorderBounds);
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SkinBorder headerBorder = GetHeaderBorder(viewInfo);
			if (headerBorder != null)
				DrawBorderCore(cache, headerBorder.Right, viewInfo.RightBorderBounds);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
		}
		/// <summary>
		/// An empty colour means the skin defines no colour for that side, so nothing is filled.
		/// </summary>
		protected virtual void DrawBorderCore(GraphicsCache cache, Color color, Rectangle bounds) {
			if (color == Color.Empty)
				return;
			cache.FillRectangle(color, bounds);
		}
		/// <summary>
		/// A non-empty caller colour wins. Otherwise the skin element's fore colour is used, and
		/// the empty default is returned when the element is missing.
		/// </summary>
		protected internal override Color GetHeaderForeColor(string skinElementName, Color defaultColor) {
			if (defaultColor != Color.Empty)
				return defaultColor;
			SkinElement element = SkinPainterHelper.GetSkinElement(LookAndFeel, skinElementName);
			if (element == null)
				return defaultColor;
			return element.Color.GetForeColor();
		}
		/// <summary>
		/// When the element exists, its FontSize replaces the default even if the caller passed
		/// another value. The cast to int truncates, so 1.9 becomes 1.
		/// </summary>
		protected internal override int GetFontSizeDelta(string skinElementName, int defaultFontSizeDelta) {
			SkinElement element = SkinPainterHelper.GetSkinElement(LookAndFeel, skinElementName);
			if (element == null)
				return defaultFontSizeDelta;
			return (int)element.Color.FontSize;
		}
		protected internal override bool GetHeaderFontBold(string skinElementName, bool defaultFontBold) {
			SkinElement element = SkinPainterHelper.GetSkinElement(LookAndFeel, skinElementName);
			if (element == null)
				return defaultFontBold;
			return element.Color.FontBold;
		}
		/// <summary>
		/// The skin manager caches the value under the element name plus a suffix, while the
		/// property itself is read by the bare element name, falling back to the default colour.
		/// </summary>
		protected internal override Color GetCellHeaderForeColor(string skinElementName, Color defaultColor) {
			return SchedulerSkinManager.GetOrLoadSkinValue(LookAndFeel, skinElementName + "_Color", (skin) => {
				return skin.Properties.GetColor(skinElementName, defaultColor);
			});
		}
		/// <summary>
		/// Returns null for view infos that are not SchedulerHeader and for skins without the named
		/// element; every caller checks for null.
		/// </summary>
		protected internal virtual SkinBorder GetHeaderBorder(BorderObjectViewInfo borderInfo) {
			SchedulerHeader header = borderInfo as SchedulerHeader;
			if (header == null)
				return null;
			SkinElement el = SkinPainterHelper.GetSkinElement(LookAndFeel, header.SkinElementName);
			if (el == null)
				return null;
			return el.Border;
		}
		protected internal override bool ShouldSkipHeaderElementCache(SchedulerHeader header) {
			if (!header.Alternate)
				return false;
			return !SkinPainterHelper.GetSkinBooleanProperty(LookAndFeel, SchedulerSkins.OptUseHeaderAlternateColorization);
		}
		/// <summary>
		/// True only when the all-day area skin image exists and its bottom sizing margin is 0.
		/// </summary>
		protected internal override bool ShouldCorrectBottomLine() {
			SkinImage image = SkinPainterHelper.GetSkinElement(LookAndFeel, SchedulerSkins.SkinAllDayArea).Image;
			if (image == null)
				return false;
			SkinPaddingEdges margins = image.GetSizingMargins(false);
			return margins.Bottom == 0;
		}
		private SkinPaddingEdges GetHeaderMargins(SchedulerHeader header) {
			return GetSkinContentPaddings(LookAndFeel, header.SkinElementName, ScaleDPI);
		}
		protected override void DrawCore(GraphicsCache cache, SchedulerHeader header) {
			base.DrawCore(cache, header);
		}
		protected override bool SupportBottomHighlightTodayBorder { get { return false; } }
	}
	#endregion
	#region SchedulerHeaderUltraFlatPainter
	/// <summary>
	/// Draws 1-pixel borders on all four sides and a 1-pixel separator, all filled with the caption
	/// appearance's border brush. The view info passed to the border methods must be a
	/// SchedulerHeader.
	/// </summary>
	public class SchedulerHeaderUltraFlatPainter : SchedulerHeaderPainter {
		#region Properties
		public override int HeaderSeparatorWidth { get { return 1; } }
		#endregion
		public SchedulerHeaderUltraFlatPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		public override int GetLeftBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetRightBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetTopBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		public override int GetBottomBorderWidth(BorderObjectViewInfo viewInfo) {
			return 1;
		}
		protected override void DrawSeparator(GraphicsCache cache, SchedulerHeader header) {
			cache.FillRectangle(header.Appearance.HeaderCaption.GetBorderBrush(cache), header.ScrollSeparatorBounds);
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerHeader header = (SchedulerHeader)viewInfo;
			cache.FillRectangle(header.Appearance.HeaderCaption.GetBorderBrush(cache), header.TopBorderBounds);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerHeader header = (SchedulerHeader)viewInfo;
			cache.FillRectangle(header.Appearance.HeaderCaption.GetBorderBrush(cache), header.BottomBorderBounds);
		}
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerHeader header = (SchedulerHeader)viewInfo;
			cache.FillRectangle(header.Appearance.HeaderCaption.GetBorderBrush(cache), header.LeftBorderBounds);
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerHeader header = (SchedulerHeader)viewInfo;
			cache.FillRectangle(header.Appearance.HeaderCaption.GetBorderBrush(cache), header.RightBorderBounds);
		}
	}
	#endregion
}
