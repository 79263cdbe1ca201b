using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHeader
	/// <summary>
	/// A header over cells (a date, a resource, a corner): its caption and image, the appearances
	/// it is painted with, and the bounds its layout gives the content, text, image, underline and
	/// separator within its borders.
	/// </summary>
	public class SchedulerHeader : BorderObjectViewInfo, IDisposable, DevExpress.PeldaTia.Services.Internal.IHeaderCaptionServiceObject {
		BaseHeaderAppearance appearance;
		AppearanceObject captionAppearance;
		AppearanceObject underlineAppearance;
		AppearanceObject additionalCaptionAppearance;
		string caption = String.Empty;
		public SchedulerHeader(TimeInterval interval, Resource resource, string caption) : this(null) {
			Interval = interval;
			Resource = resource;
			Caption = caption;
		}
		protected SchedulerHeader(BaseHeaderAppearance appearance) {
			AssignAppearance(appearance ?? CreateDefaultAppearance());
			HasLeftBorder = true;
			HasRightBorder = true;
			HasTopBorder = true;
			HasBottomBorder = true;
			ImageInterpolationMode = InterpolationMode.HighQualityBicubic;
			SkinElementName = SchedulerSkins.SkinHeader;
		}
		protected SchedulerHeader() : this(null) {
		}
		static BaseHeaderAppearance CreateDefaultAppearance() {
			BaseHeaderAppearance result = new BaseHeaderAppearance();
			result.HeaderCaption.BackColor = SystemColors.Control;
			result.HeaderCaption.ForeColor = SystemColors.ControlText;
			result.HeaderCaption.BorderColor = SystemColors.ControlDark;
			result.HeaderCaption.TextOptions.HAlignment = HorzAlignment.Center;
			result.HeaderCaptionLine.BackColor = SystemColors.ControlDark;
			result.Selection.BackColor = SystemColors.Highlight;
			result.Selection.ForeColor = SystemColors.HighlightText;
			return result;
		}
		#region Properties
		public string Caption { get { return caption; } set { caption = value ?? String.Empty; } }
		/// <summary>A second caption shown beside the first (in its own appearance).</summary>
		public string AdditionalCaption { get; set; }
		public BaseHeaderAppearance Appearance { get { return appearance; } protected set { appearance = value; } }
		/// <summary>The appearance a header fitted to its size is drawn with instead of Appearance; null while it needs none.</summary>
		protected internal BaseHeaderAppearance OptimalAppearance { get; set; }
		/// <summary>The appearance the caption is drawn with (the header caption's, or the alternate one).</summary>
		public AppearanceObject CaptionAppearance { get { return captionAppearance; } set { captionAppearance = value; } }
		public AppearanceObject UnderlineAppearance { get { return underlineAppearance; } set { underlineAppearance = value; } }
		public AppearanceObject AdditionalCaptionAppearance { get { return additionalCaptionAppearance ?? captionAppearance; } set { additionalCaptionAppearance = value; } }
		/// <summary>Whether the header stands for the current date or resource, drawn in the alternate appearance.</summary>
		public bool Alternate { get; set; }
		public Image Image { get; set; }
		public InterpolationMode ImageInterpolationMode { get; set; }
		public bool RotateCaption { get; set; }
		public bool ShouldClipContent { get; set; }
		public bool HasSeparator { get; set; }
		/// <summary>Whether the header's width grows to fit its caption.</summary>
		public bool AutoSizeWidth { get; set; }
		public bool IsLastLevel { get; set; }
		public Rectangle ContentBounds { get; set; }
		public Rectangle TextBounds { get; set; }
		public Rectangle ImageBounds { get; set; }
		public Rectangle UnderlineBounds { get; set; }
		public Rectangle SeparatorBounds { get; set; }
		public Rectangle FullSeparatorBounds { get; set; }
		/// <summary>The bounds the header was first given, before its layout fitted it.</summary>
		public Rectangle AnchorBounds { get; set; }
		public Rectangle ScrollContentBounds { get { return Scroll(ContentBounds); } }
		public Rectangle ScrollTextBounds { get { return Scroll(TextBounds); } }
		public Rectangle ScrollImageBounds { get { return Scroll(ImageBounds); } }
		public Rectangle ScrollUnderlineBounds { get { return Scroll(UnderlineBounds); } }
		public Rectangle ScrollSeparatorBounds { get { return Scroll(SeparatorBounds); } }
		public Rectangle ScrollFullSeparatorBounds { get { return Scroll(FullSeparatorBounds); } }
		public string SkinElementName { get; set; }
		internal SkinElement CachedSkinElement { get; set; }
		internal StringInfo StringInfo { get; set; }
		internal StringInfo AdditionalStringInfo { get; set; }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.HeaderCell; } }
		/// <summary>Whether the painter draws a border along the header's top; off unless the layout sets it.</summary>
		protected internal virtual bool ShouldHaveTopBorder { get; set; }
		protected internal virtual bool AllowAbbreviatedCaption { get { return false; } }
		#endregion
		Rectangle Scroll(Rectangle bounds) {
			bounds.Offset(0, -ScrollOffset);
			return bounds;
		}
		public virtual void AssignAppearance(BaseHeaderAppearance appearance) {
			this.appearance = appearance;
			this.captionAppearance = appearance.HeaderCaption;
			this.underlineAppearance = appearance.HeaderCaptionLine;
		}
		#region Appearances
		/// <summary>The caption's appearance as drawn: the selection's where the header is selected (unless selection is hidden), else the alternate or plain caption's.</summary>
		protected internal virtual AppearanceObject CalcActualCaptionAppearance(bool hideSelection) {
			if (Selected && !hideSelection)
				return Appearance.Selection;
			return Alternate ? Appearance.AlternateHeaderCaption : CaptionAppearance;
		}
		protected internal virtual AppearanceObject CalcActualAdditionalCaptionAppearance(bool hideSelection) {
			if (Selected && !hideSelection)
				return Appearance.Selection;
			return AdditionalCaptionAppearance;
		}
		protected internal virtual string CalcActualSkinElementName(bool hideSelection) {
			bool selected = Selected && !hideSelection;
			if (Alternate)
				return selected ? SchedulerSkins.SkinHeaderAlternateSelected : SchedulerSkins.SkinHeaderAlternate;
			return selected ? SchedulerSkins.SkinHeaderSelected : SchedulerSkins.SkinHeader;
		}
		/// <summary>Sets the header's appearances and skin element as the painter draws them.</summary>
		protected virtual void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			SetAppearanceParameters(painter, Alternate ? Appearance.AlternateHeaderCaption : Appearance.HeaderCaption, CalcActualSkinElementName(painter.HideSelection));
		}
		protected void SetAppearanceParameters(SchedulerHeaderPainter painter, AppearanceObject captionAppearance, string skinElementName) {
			CaptionAppearance = captionAppearance;
			UnderlineAppearance = Alternate ? Appearance.AlternateHeaderCaptionLine : Appearance.HeaderCaptionLine;
			SkinElementName = skinElementName;
			Color foreColor = painter.GetHeaderForeColor(skinElementName, captionAppearance.GetForeColor());
			if (!foreColor.IsEmpty && foreColor != captionAppearance.GetForeColor())
				captionAppearance.ForeColor = foreColor;
			painter.AdjustForeColor(this);
		}
		#endregion
		#region Layout
		/// <summary>The caption as shown (subclasses may abbreviate it).</summary>
		protected internal virtual string GetActualCaption() {
			return Caption;
		}
		protected virtual void InitializeHeaderImage() {
		}
		protected internal virtual SchedulerHeaderPreliminaryLayoutResult CreatePreliminaryLayoutResultObject() {
			return new SchedulerHeaderPreliminaryLayoutResult();
		}
		/// <summary>The caption alone, or, where the header shows an image, the image placed by its alignment beside or over the caption.</summary>
		protected internal virtual SchedulerHeaderContentLayoutCalculator CreateContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			if (preliminaryResult.Image == null)
				return CreateSimpleContentLayoutCalculator(preliminaryResult);
			switch (preliminaryResult.ImageAlign) {
				case HeaderImageAlign.Top:
					return new SchedulerHeaderComplexContentLayoutCalculatorTopImageAlign(this, preliminaryResult);
				case HeaderImageAlign.Bottom:
					return new SchedulerHeaderComplexContentLayoutCalculatorBottomImageAlign(this, preliminaryResult);
				case HeaderImageAlign.Right:
					return new SchedulerHeaderComplexContentLayoutCalculatorRightImageAlign(this, preliminaryResult);
				default:
					return new SchedulerHeaderComplexContentLayoutCalculatorLeftImageAlign(this, preliminaryResult);
			}
		}
		protected internal virtual SchedulerHeaderSimpleContentLayoutCalculator CreateSimpleContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			return new SchedulerHeaderSimpleContentLayoutCalculator(this, preliminaryResult);
		}
		/// <summary>The settings the first layout pass measures with: the painter's paddings and the header's image and caption options.</summary>
		protected internal virtual void CalculateIntermediateParameters(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			preliminaryResult.ContentLeftPadding = painter.GetContentLeftPadding(this);
			preliminaryResult.ContentRightPadding = painter.GetContentRightPadding(this);
			preliminaryResult.ContentTopPadding = painter.GetContentTopPadding(this);
			preliminaryResult.ContentBottomPadding = painter.GetContentBottomPadding(this);
			preliminaryResult.ImageTextGapSize = painter.ImageTextGapSize;
			preliminaryResult.RotateCaption = RotateCaption;
			preliminaryResult.Image = Image;
		}
		/// <summary>
		/// The first layout pass: sets the appearances the painter draws with and measures the
		/// caption; the result's Size is the size the header needs.
		/// </summary>
		public virtual SchedulerHeaderPreliminaryLayoutResult CalculateHeaderPreliminaryLayout(GraphicsCache cache, SchedulerHeaderPainter painter) {
			CalculateHeaderAppearances(painter);
			InitializeHeaderImage();
			SchedulerHeaderPreliminaryLayoutResult result = CreatePreliminaryLayoutResultObject();
			result.Painter = painter;
			CalculateIntermediateParameters(result);
			CalcPreliminaryLayoutCore(cache, result);
			return result;
		}
		/// <summary>The first layout pass of a header laid out within a view of the given size.</summary>
		public SchedulerHeaderPreliminaryLayoutResult CalculateHeaderPreliminaryLayout(GraphicsCache cache, SchedulerHeaderPainter painter, Size viewSize) {
			CalculateHeaderAppearances(painter);
			InitializeHeaderImage();
			SchedulerHeaderPreliminaryLayoutResult result = CreatePreliminaryLayoutResultObject();
			result.Painter = painter;
			result.ViewSize = viewSize;
			CalculateIntermediateParameters(result);
			CalcPreliminaryLayoutCore(cache, result);
			return result;
		}
		protected internal virtual void CalcPreliminaryLayoutCore(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			CreateContentLayoutCalculator(preliminaryResult).CalcPreliminaryLayout(cache);
		}
		/// <summary>
		/// The final layout in the header's bounds: borders, then the content within borders and
		/// paddings (less the underline and separator), then text and image within the content.
		/// </summary>
		public virtual void CalcLayout(GraphicsCache cache, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			if (AnchorBounds.IsEmpty)
				AnchorBounds = Bounds;
			CalcBorderBounds(painter);
			Rectangle bounds = Bounds;
			int separatorWidth = HasSeparator ? GetFullSeparatorWidth(painter) : 0;
			int left = bounds.Left + LeftBorderBounds.Width + preliminaryResult.ContentLeftPadding;
			int top = bounds.Top + TopBorderBounds.Height + preliminaryResult.ContentTopPadding;
			int right = bounds.Right - RightBorderBounds.Width - preliminaryResult.ContentRightPadding - separatorWidth;
			int bottom = bounds.Bottom - BottomBorderBounds.Height - preliminaryResult.ContentBottomPadding - painter.CaptionLineWidth;
			ContentBounds = Rectangle.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
			UnderlineBounds = new Rectangle(bounds.Left + LeftBorderBounds.Width, bounds.Bottom - BottomBorderBounds.Height - painter.CaptionLineWidth, Math.Max(0, bounds.Width - LeftBorderBounds.Width - RightBorderBounds.Width), painter.CaptionLineWidth);
			if (HasSeparator) {
				FullSeparatorBounds = new Rectangle(bounds.Right - RightBorderBounds.Width - separatorWidth, bounds.Top, separatorWidth, bounds.Height);
				SeparatorBounds = Rectangle.Inflate(FullSeparatorBounds, 0, -painter.HeaderSeparatorPadding);
			}
			CreateContentLayoutCalculator(preliminaryResult).CalcLayout(cache);
		}
		protected int GetLeftBorderWidth(SchedulerHeaderPainter painter) {
			return HasLeftBorder ? painter.GetLeftBorderWidth(this) : painter.GetNoLeftBorderWidth(this);
		}
		protected int GetRightBorderWidth(SchedulerHeaderPainter painter) {
			return HasRightBorder ? painter.GetRightBorderWidth(this) : painter.GetNoRightBorderWidth(this);
		}
		protected int GetFullSeparatorWidth(SchedulerHeaderPainter painter) {
			return painter.HeaderSeparatorWidth + 2 * painter.HeaderSeparatorPadding;
		}
		#endregion
		/// <summary>A new header of the same kind, appearance and content.</summary>
		public SchedulerHeader Clone() {
			SchedulerHeader result = CreateCloneInstance();
			result.Interval = Interval.Clone();
			result.Resource = Resource;
			result.Caption = Caption;
			result.AdditionalCaption = AdditionalCaption;
			result.Alternate = Alternate;
			result.Image = Image;
			result.Bounds = Bounds;
			return result;
		}
		protected virtual SchedulerHeader CreateCloneInstance() {
			return new SchedulerHeader(Appearance);
		}
		#region IDisposable implementation
		protected virtual void Dispose(bool disposing) {
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
	#endregion
	#region SchedulerNoWrappedHeader
	/// <summary>A header whose caption stays on one line (cut with an ellipsis where it does not fit).</summary>
	public class SchedulerNoWrappedHeader : SchedulerHeader {
		public SchedulerNoWrappedHeader(BaseHeaderAppearance appearance)
			: base(appearance) {
		}
		public SchedulerNoWrappedHeader() {
		}
		public override void AssignAppearance(BaseHeaderAppearance appearance) {
			base.AssignAppearance(appearance);
			CaptionAppearance.TextOptions.WordWrap = WordWrap.NoWrap;
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new SchedulerNoWrappedHeader(Appearance);
		}
	}
	#endregion
	#region ResourceHeader
	/// <summary>The header over a resource's cells, showing its caption (and image, where the options allow).</summary>
	public class ResourceHeader : SchedulerHeader {
		public ResourceHeader(TimeInterval interval, Resource resource) : base(interval, resource, resource.Caption) {
			SkinElementName = SchedulerSkins.SkinHeaderResource;
		}
		public ResourceHeader(BaseHeaderAppearance appearance, SchedulerResourceHeaderOptions options)
			: base(appearance) {
			Options = options;
			SkinElementName = SchedulerSkins.SkinHeaderResource;
		}
		public SchedulerResourceHeaderOptions Options { get; private set; }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.ResourceHeader; } }
		/// <summary>The header shows its resource's image.</summary>
		protected override void InitializeHeaderImage() {
			Image = Resource != null ? Resource.Image : null;
		}
		/// <summary>The image is placed and sized, and the header's height fixed, as the resource header options say.</summary>
		protected internal override void CalculateIntermediateParameters(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			base.CalculateIntermediateParameters(preliminaryResult);
			if (Options == null)
				return;
			preliminaryResult.FixedHeaderHeight = Options.Height;
			preliminaryResult.FixedImageSize = Options.ImageSize;
			preliminaryResult.ImageAlign = Options.ImageAlign;
			preliminaryResult.ImageSizeMode = Options.ImageSizeMode;
		}
		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return SchedulerSkins.SkinHeaderResource;
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new ResourceHeader(Appearance, Options);
		}
	}
	#endregion
	#region SchedulerHeaderPreliminaryLayoutResult
	/// <summary>What the first layout pass of a header gives: the painter, paddings and the sizes its caption and the header need.</summary>
	public class SchedulerHeaderPreliminaryLayoutResult {
		public SchedulerHeaderPainter Painter { get; set; }
		public Size Size { get; set; }
		public Size TextSize { get; set; }
		public Image Image { get; set; }
		public int FixedHeaderHeight { get; set; }
		public Size FixedImageSize { get; set; }
		public bool RotateCaption { get; set; }
		public HeaderImageAlign ImageAlign { get; set; }
		public HeaderImageSizeMode ImageSizeMode { get; set; }
		/// <summary>The size of the view the header is laid out in.</summary>
		public Size ViewSize { get; set; }
		public int ImageTextGapSize { get; set; }
		public int ContentLeftPadding { get; set; }
		public int ContentRightPadding { get; set; }
		public int ContentTopPadding { get; set; }
		public int ContentBottomPadding { get; set; }
	}
	#endregion
	#region SchedulerHeaderContentLayoutCalculator
	/// <summary>
	/// Lays out a header's content: the first pass measures the caption and the size the header
	/// needs; the final pass places text and image within the content bounds.
	/// </summary>
	public abstract class SchedulerHeaderContentLayoutCalculator {
		protected SchedulerHeaderContentLayoutCalculator(SchedulerHeader header, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			Header = header;
			PreliminaryResult = preliminaryResult;
		}
		public SchedulerHeader Header { get; private set; }
		public SchedulerHeaderPreliminaryLayoutResult PreliminaryResult { get; private set; }
		public abstract void CalcPreliminaryLayout(GraphicsCache cache);
		public abstract void CalcLayout(GraphicsCache cache);
		/// <summary>The width left for content in the header's bounds: less borders, paddings and separator.</summary>
		protected int CalculatePreliminaryContentWidth(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			SchedulerHeaderPainter painter = preliminaryResult.Painter;
			int frame = GetHorizontalFrameWidth(painter, preliminaryResult);
			return Math.Max(0, Header.Bounds.Width - frame);
		}
		int GetHorizontalFrameWidth(SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			int borders = (Header.HasLeftBorder ? painter.GetLeftBorderWidth(Header) : painter.GetNoLeftBorderWidth(Header)) + (Header.HasRightBorder ? painter.GetRightBorderWidth(Header) : painter.GetNoRightBorderWidth(Header));
			int separator = Header.HasSeparator ? painter.HeaderSeparatorWidth + 2 * painter.HeaderSeparatorPadding : 0;
			return borders + separator + preliminaryResult.ContentLeftPadding + preliminaryResult.ContentRightPadding;
		}
		int GetVerticalFrameHeight(SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			int borders = (Header.HasTopBorder ? painter.GetTopBorderWidth(Header) : painter.GetNoTopBorderWidth(Header)) + (Header.HasBottomBorder ? painter.GetBottomBorderWidth(Header) : painter.GetNoBottomBorderWidth(Header));
			return borders + painter.CaptionLineWidth + preliminaryResult.ContentTopPadding + preliminaryResult.ContentBottomPadding;
		}
		/// <summary>The caption's size in its appearance within maxSize (turned where the caption is rotated).</summary>
		protected Size CalculateUnclippedOutputTextSize(GraphicsCache cache, Size maxSize) {
			AppearanceObject appearance = Header.CaptionAppearance;
			string text = Header.GetActualCaption();
			if (String.IsNullOrEmpty(text))
				text = " ";
			bool wrap = appearance.TextOptions.WordWrap == WordWrap.Wrap;
			int width = PreliminaryResult.RotateCaption ? maxSize.Height : maxSize.Width;
			Size size = appearance.CalcTextSizeInt(cache, text, wrap && width != Int32.MaxValue ? width : 0);
			return PreliminaryResult.RotateCaption ? new Size(size.Height, size.Width) : size;
		}
		protected int CalculateHeaderHeight(int contentHeight, SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			return contentHeight + GetVerticalFrameHeight(painter, preliminaryResult);
		}
		protected int CalculateHeaderWidth(int contentWidth, SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			return contentWidth + GetHorizontalFrameWidth(painter, preliminaryResult);
		}
		protected internal virtual int CalculateAvailableContentHeight(int headerHeight, SchedulerHeaderPainter painter, SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			return Math.Max(0, headerHeight - GetVerticalFrameHeight(painter, preliminaryResult));
		}
		/// <summary>A header whose caption does not fit its text bounds shows the caption as a tooltip.</summary>
		protected void UpdateToolTipVisibility(GraphicsCache cache) {
			string text = Header.GetActualCaption();
			if (String.IsNullOrEmpty(text) || cache == null) {
				Header.ShouldShowToolTip = false;
				return;
			}
			Size size = Header.CaptionAppearance.CalcTextSizeInt(cache, text, 0);
			Rectangle textBounds = Header.TextBounds;
			Header.ShouldShowToolTip = PreliminaryResult.RotateCaption ? size.Width > textBounds.Height : size.Width > textBounds.Width;
			if (Header.ShouldShowToolTip)
				Header.ToolTipText = text;
		}
	}
	#endregion
}
