/*
 * Lays out and styles an appointment flyout: a subject band at the top, then up to four
 * caption/value rows for start, end, location and reminder. CalcRects fills the shared rectangle
 * fields in a fixed order. It sets the padded content bounds, then the band (measured here or
 * taken from a pluggable band drawer), then every caption, then the value rows stacked downward,
 * and finally mirrors them for right-to-left. Values align on the widest visible caption, and
 * times sit right of the wider date value. CalcBestHeight measures the same pieces without placing
 * them, giving a preferred height for a width. Caption and subject appearances are bold defaults
 * merged with the control's appearances in UpdatePaintAppearance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Extensions;
using DevExpress.Utils.Text;
using DevExpress.DalratraEditors.ViewInfo;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia {
	public class AppointmentFlyoutControlViewInfo : BaseStyleControlViewInfo {
		Rectangle bandRect;
		Rectangle startDateTextRect;
		Rectangle endDateTextRect;
		Rectangle startTimeTextRect;
		Rectangle endTimeTextRect;
		Rectangle locationTextRect;
		Rectangle reminderTextRect;
		/// <summary>
		/// Y just below the last visible value row plus its trailing gap, recorded at the end of
		/// CalcRects.
		/// </summary>
		int bottomRow;
		Rectangle startDateCaptionRect;
		Rectangle endDateCaptionRect;
		Rectangle locationCaptionRect;
		Rectangle reminderCaptionRect;
		/// <summary>
		/// Effective caption and subject appearances used for measuring and painting;
		/// UpdateCaptionPaintAppearance and UpdateSubjectPaintAppearance rebuild them.
		/// </summary>
		AppearanceObject captionPaintAppearance;
		AppearanceObject subjectPaintAppearance;
		/// <summary>
		/// Lazily built bold defaults, cleared before each appearance update so they follow the
		/// current base default font.
		/// </summary>
		AppearanceDefault defaultCaptionAppearance;
		AppearanceDefault defaultSubjectAppearance;
		/// <summary>
		/// Both paint appearances are created here, so they can be read before the first
		/// UpdatePaintAppearance.
		/// </summary>
		public AppointmentFlyoutControlViewInfo(AppointmentFlyoutControl owner)
			: base(owner) {
			this.captionPaintAppearance = CreateCaptionPaintAppearance();
			this.subjectPaintAppearance = CreateSubjectPaintAppearance();
		}
		/// <summary>
		/// Assigning only swaps the object and applies the current RightToLeft; it is not merged
		/// with defaults until the next UpdatePaintAppearance.
		/// </summary>
		public virtual AppearanceObject CaptionPaintAppearance {
			get { return captionPaintAppearance; }
			set { SetCaptionPaintAppearance(value); }
		}
		public virtual AppearanceDefault DefaultCaptionAppearance {
			get {
				if (defaultCaptionAppearance == null)
					defaultCaptionAppearance = CreateDefaultCaptionAppearance();
				return defaultCaptionAppearance;
			}
		}
		public virtual AppearanceObject SubjectPaintAppearance {
			get { return subjectPaintAppearance; }
			set { SetSubjectPaintAppearance(value); }
		}
		public virtual AppearanceDefault DefaultSubjectAppearance {
			get {
				if (defaultSubjectAppearance == null)
					defaultSubjectAppearance = CreateDefaultSubjectAppearance();
				return defaultSubjectAppearance;
			}
		}
		public Rectangle BandRect { get { return bandRect; } }
		public Rectangle SubjectRect { get; protected set; }
		public Rectangle StartDateCaptionRect { get { return startDateCaptionRect; } }
		public Rectangle EndDateCaptionRect { get { return endDateCaptionRect; } }
		public Rectangle LocationCaptionRect { get { return locationCaptionRect; } }
		public Rectangle ReminderCaptionRect { get { return reminderCaptionRect; } }
		public Rectangle StartDateTextRect { get { return startDateTextRect; } }
		public Rectangle EndDateTextRect { get { return endDateTextRect; } }
		public Rectangle StartTimeTextRect { get { return startTimeTextRect; } }
		public Rectangle EndTimeTextRect { get { return endTimeTextRect; } }
		public Rectangle LocationTextRect { get { return locationTextRect; } }
		public Rectangle ReminderTextRect { get { return reminderTextRect; } }
		/// <summary>
		/// True when the control supplies a band drawer; CalcRects and CalcBestHeightCore then take
		/// the band size from the drawer instead of measuring the subject.
		/// </summary>
		public bool ShouldDrawBandByBandDrawer { get { return Control.AppointmentBandDrawer != null; } }
		/// <summary>
		/// Subject text is drawn exactly when the subject band is shown.
		/// </summary>
		public bool ShouldDrawSubject { get { return ShouldDrawSubjectBand; } }
		public bool ShouldDrawSubjectBand { get { return Control.ShowSubjectBand; } }
		public bool ShouldDrawStatusBand { get { return Control.ShowStatusBand; } }
		public bool ShouldDrawStartDateRow { get { return Control.ShowStartDateField; } }
		public bool ShouldDrawEndDateRow { get { return Control.ShowEndDateField; } }
		public bool ShouldDrawLocationRow { get { return Control.ShowLocationField; } }
		public bool ShouldDrawReminderRow { get { return Control.ShowReminderField; } }
		/// <summary>
		/// Captions come from the localizer, while the values come from the owning control.
		/// </summary>
		public string StartDateCaption { get { return DefaultStartDateFieldCaption; } }
		public string StartDateText { get { return Control.StartDateText; } }
		public string StartTimeText { get { return Control.StartTimeText; } }
		public string EndDateCaption { get { return DefaultEndDateFieldCaption; } }
		public string EndDateText { get { return Control.EndDateText; } }
		public string EndTimeText { get { return Control.EndTimeText; } }
		public string LocationCaption { get { return DefaultLocationFieldCaption; } }
		public string LocationText { get { return Control.LocationText; } }
		public string ReminderCaption { get { return DefaultReminderFieldCaption; } }
		public string ReminderText { get { return Control.ReminderText; } }
		public override bool AllowHtmlString { get { return Control.AllowHtmlText; } }
		/// <summary>
		/// Null if the owner is not an AppointmentFlyoutControl; the layout members dereference it
		/// without checks.
		/// </summary>
		public new AppointmentFlyoutControl Control { get { return OwnerControl as AppointmentFlyoutControl; } }
		/// <summary>
		/// Layout constants: 12 between band and first row, 7 below a bare subject, 3 after
		/// ordinary rows, 15 after the end-date row, 11 content padding per side.
		/// </summary>
		protected virtual int BandToTextFieldsVertIndent { get { return 12; } }
		protected virtual int TextToClientMinimalIndent { get { return 7; } }
		protected virtual int DefaultRowVertIndent { get { return 3; } }
		protected virtual int BigRowVertIndent { get { return 15; } }
		protected virtual Padding ContentPadding { get { return new Padding(11, 11, 11, 11); } }
		/// <summary>
		/// One line of subject text plus 10 above and below; a 16-high line gives a 36-high band.
		/// </summary>
		protected virtual int DefaultBandHeight { get { return SubjectPaintAppearance.CalcDefaultTextSize(GInfo.Cache).Height + 2 * SubjectVerticalPadding; } }
		protected virtual int SubjectVerticalPadding { get { return 10; } }
		protected virtual int SubjectHorizontalPadding { get { return 3; } }
		protected virtual string DefaultStartDateFieldCaption { get { return SchedulerLocalizer.GetString(SchedulerStringId.AppointmentFlyout_StartDateCaption); } }
		protected virtual string DefaultEndDateFieldCaption { get { return SchedulerLocalizer.GetString(SchedulerStringId.AppointmentFlyout_EndDateCaption); } }
		protected virtual string DefaultLocationFieldCaption { get { return SchedulerLocalizer.GetString(SchedulerStringId.AppointmentFlyout_LocationCaption); } }
		protected virtual string DefaultReminderFieldCaption { get { return SchedulerLocalizer.GetString(SchedulerStringId.AppointmentFlyout_ReminderCaption); } }
		protected virtual int DefaultCaptionToTextHorzIndent { get { return 8; } }
		protected virtual int DefaultTextToTextHorzIndent { get { return 10; } }
		/// <summary>
		/// The base appearance is built first; value text is forced to a single line, then the
		/// caption and subject appearances are rebuilt from the current control settings.
		/// </summary>
		public override void UpdatePaintAppearance() {
			base.UpdatePaintAppearance();
			this.PaintAppearance.TextOptions.WordWrap = WordWrap.NoWrap;
			UpdateCaptionPaintAppearance();
			UpdateSubjectPaintAppearance();
		}
		/// <summary>
		/// Input for the band drawer, built the same way in CalcRects and CalcBestHeightCore so
		/// measured and laid-out band sizes agree.
		/// </summary>
		public AppointmentBandDrawArgs CreateBandDrawArgs() {
			AppointmentBandDrawArgs args = new AppointmentBandDrawArgs(this.BandRect, Control.Subject, SubjectPaintAppearance, RightToLeft, ShouldDrawSubject, ShouldDrawStatusBand);
			args.AllowHtmlText = AllowHtmlString;
			args.SubjectAutoHeight = Control.SubjectAutoHeight;
			return args;
		}
		public override void Dispose() {
			if (CaptionPaintAppearance != null)
				CaptionPaintAppearance.Dispose();
			captionPaintAppearance = null;
			base.Dispose();
		}
		/// <summary>
		/// Measures with the control's DPI; when no graphics are active, it acquires them for the
		/// call and releases them in finally, leaving a caller's own graphics untouched.
		/// </summary>
		internal int CalcBestHeight(int width) {
			bool notBusy = false;            
			if (this.GInfo.Graphics == null) {
				notBusy = true;
				this.GInfo.AddGraphics(null, Control.ScaleDPI);
			}
			try {
				// The square rectangle only yields the client width; its height does not affect
				// the result.
				Rectangle clientRect = CalcClientRectCore(new Rectangle(0, 0, width, width));
				return CalcBestHeightCore(clientRect.Width);
			}
			finally {
				if (notBusy) {
					this.GInfo.ReleaseGraphics();
				}
			}
		}
		protected virtual AppearanceObject CreateCaptionPaintAppearance() {
			return new AppearanceObject();
		}
		protected virtual AppearanceObject CreateSubjectPaintAppearance() {
			return new AppearanceObject();
		}
		protected virtual void SetCaptionPaintAppearance(AppearanceObject appearance) {
			this.captionPaintAppearance = appearance;
			this.captionPaintAppearance.TextOptions.RightToLeft = RightToLeft;
		}
		protected virtual void UpdateCaptionPaintAppearance() {
			ResetDefaultCaptionAppearance();
			// Control.Appearance is combined with the bold default into CaptionPaintAppearance;
			// RightToLeft is then set so captions follow the current direction.
			AppearanceHelper.Combine(CaptionPaintAppearance, new[] { Control.Appearance }, DefaultCaptionAppearance);
			CaptionPaintAppearance.TextOptions.RightToLeft = RightToLeft;
		}
		protected virtual void ResetDefaultCaptionAppearance() {
			defaultCaptionAppearance = null;
		}
		protected virtual AppearanceDefault CreateDefaultCaptionAppearance() {
			return CreateBoldTextDefaultAppearance();
		}
		protected virtual void SetSubjectPaintAppearance(AppearanceObject appearance) {
			this.subjectPaintAppearance = appearance;
			this.subjectPaintAppearance.TextOptions.RightToLeft = RightToLeft;
		}
		protected virtual void UpdateSubjectPaintAppearance() {
			ResetDefaultSubjectAppearance();
			AppearanceHelper.Combine(SubjectPaintAppearance, new[] { Control.SubjectAppearance }, DefaultSubjectAppearance);
			SubjectPaintAppearance.TextOptions.RightToLeft = RightToLeft;
			// The subject appearance is forced to a single line as well.
			SubjectPaintAppearance.TextOptions.WordWrap = WordWrap.NoWrap;
		}
		protected virtual void ResetDefaultSubjectAppearance() {
			defaultSubjectAppearance = null;
		}
		protected virtual AppearanceDefault CreateDefaultSubjectAppearance() {
			return CreateBoldTextDefaultAppearance();
		}
		/// <summary>
		/// Starts from the base default, falls back to the default font when none is set, and adds
		/// Bold to the existing style; Italic becomes Italic|Bold through the shared font cache.
		/// </summary>
		protected AppearanceDefault CreateBoldTextDefaultAppearance() {
			AppearanceDefault appearance = base.CreateDefaultAppearance();
			Font appearanceFont = appearance.Font ?? AppearanceObject.DefaultFont;
			appearance.Font = DevExpress.Utils.Drawing.ResourceCache.DefaultCache.GetFont(appearanceFont, appearanceFont.Style | FontStyle.Bold);
			return appearance;
		}
		protected override void CalcRects() {
			base.CalcRects();
			// Content bounds are narrowed by ContentPadding before anything reads ContentRect;
			// 300x200 at the origin becomes 278x178 at (11,11).
			this.fContentRect = CalcContentBounds();
			this.bandRect = CalcBandRect();
			if (!ShouldDrawBandByBandDrawer) {
				this.SubjectRect = CalcSimpleSubject(GInfo.Cache, bandRect);
				// The band is rebuilt from the measured subject via WithInflate with the
				// horizontal subject padding, so an empty subject leaves a band derived from an
				// empty rect.
				this.bandRect = SubjectRect.WithInflate(SubjectHorizontalPadding, 0);
			}
			else {
				// The drawer lays itself out from the draw args; the band takes its Bounds, or
				// Empty if there is no drawer.
				Control.AppointmentBandDrawer?.CalculateViewInfo(GInfo.Cache, CreateBandDrawArgs());
				this.bandRect = Control.AppointmentBandDrawer?.Bounds ?? Rectangle.Empty;
			}
			// Every caption is measured before any value row, because CalcLeftTextLocation reads
			// the right edges of all four captions to align the value column.
			CalcStartDateRowCaption();
			CalcEndDateRowCaption();
			CalcLocationRowCaption();
			CalcReminderRowCaption();
			// Each row method places its row at the given top and returns the top for the next
			// row; hidden rows return it unchanged.
			int topPos = CalcRowTopLocation();
			topPos = CalcStartDateRowText(topPos);
			topPos = CalcEndDateRowText(topPos);
			topPos = CalcLocationRowText(topPos);
			topPos = CalcReminderRowText(topPos);
			this.bottomRow = topPos;
			if (RightToLeft)
				ApplyRTL();
		}
		/// <summary>
		/// An empty subject yields an empty rect. Otherwise text is measured, with HTML when
		/// allowed, against the band width minus 3 on each side.
		/// </summary>
		protected virtual Rectangle CalcSimpleSubject(GraphicsCache cache, Rectangle bandRect) {
			if (string.IsNullOrEmpty(Control.Subject))
				return Rectangle.Empty;
			int height;
			Padding borders = new Padding(0);
			int borderWidth = borders.Size.Width;
			int borderHeight = borders.Size.Height;
			if (Control.AllowHtmlText)
				height = StringPainter.Default.Calculate(cache, SubjectPaintAppearance, Control.Subject, bandRect.Width - borderWidth - 2 * SubjectHorizontalPadding).Bounds.Height;
			else
				height = SubjectPaintAppearance.CalcTextSize(cache, Control.Subject, bandRect.Width - borderWidth - 2 * SubjectHorizontalPadding).ToSize().Height;
			// Without auto height the text is clipped to the band height; with it the full text
			// height is kept.
			int rectHeight = Control.SubjectAutoHeight ? height : Math.Min(height, bandRect.Height - borderHeight);
			Rectangle r = bandRect;
			r.Height = rectHeight;
			if (Control.ShowSubjectBand) {
				r.X += SubjectHorizontalPadding;
				r.Width -= 2 * SubjectHorizontalPadding;
			}
			var bandHeight = Control.SubjectAutoHeight ? CalculateBandAutoHeight(height, bandRect.Height) : bandRect.Height;
			// Centers the text vertically in the band; a 36-high band with a 16-high line shifts Y
			// down by 10.
			r.Y += (bandHeight - rectHeight) / 2;
			return r;
		}
		/// <summary>
		/// Borders are zero, so this is the larger of the two heights: text 50 with default 36
		/// gives 50.
		/// </summary>
		protected int CalculateBandAutoHeight(int subjectTextHeight, int defaultHeight) {
			var borders = new Padding(0);
			if(defaultHeight < subjectTextHeight + borders.Top + borders.Bottom)
				return subjectTextHeight + borders.Top + borders.Bottom;
			return defaultHeight;
		}
		/// <summary>
		/// Refreshes the appearances first so fonts are current. It then sums padding, band and
		/// visible rows in the order CalcRects stacks them.
		/// </summary>
		protected virtual int CalcBestHeightCore(int width) {
			UpdatePaintAppearance();
			int result = ContentPadding.Vertical;
			if (!ShouldDrawBandByBandDrawer) {
				// The subject is measured in a default-height band as wide as the width minus
				// horizontal padding. The band contributes at least DefaultBandHeight, or the
				// subject height plus 7 if that is larger.
				Rectangle rect = new Rectangle(Point.Empty, new Size(width - ContentPadding.Size.Width, DefaultBandHeight));
				result += Math.Max(DefaultBandHeight, CalcSimpleSubject(GInfo.Cache, rect).Height + TextToClientMinimalIndent);
			}
			else {
				Control.AppointmentBandDrawer?.CalculateViewInfo(GInfo.Cache, CreateBandDrawArgs());
				result += (Control.AppointmentBandDrawer.Bounds.Height + BandToTextFieldsVertIndent);
			}
			// The date rows add caption heights, while location and reminder add their wrapped
			// value heights; the gaps match the row methods: 3, then 15 after end date, 3, 3.
			if (Control.ShowStartDateField)
				result += CalcStartDateCaptionSize().Height + DefaultRowVertIndent;
			if (Control.ShowEndDateField)
				result += CalcEndDateCaptionSize().Height + BigRowVertIndent;
			if (Control.ShowLocationField)
				result += CalcLocationTextSize().Height + DefaultRowVertIndent;
			if (Control.ShowReminderField)
				result += CalcReminderTextSize().Height + DefaultRowVertIndent;
			return result;
		}
		/// <summary>
		/// First row starts 12 below a shown band, or 7 below the subject when the band is hidden.
		/// </summary>
		protected virtual int CalcRowTopLocation() {
			if (ShouldDrawSubjectBand)
				return BandRect.Bottom + BandToTextFieldsVertIndent;
			else
				return SubjectRect.Bottom + TextToClientMinimalIndent;
		}
		protected virtual void CalcStartDateRowCaption() {
			if (!Control.ShowStartDateField) {
				this.startDateCaptionRect = Rectangle.Empty;
				return;
			}
			this.startDateCaptionRect = CalcStartDateCaptionRect();
		}
		/// <summary>
		/// The caption's Y is set here because CalcStartDateRowCaption left it at 0. Date text is
		/// placed before time text because CalcTimeTextHorzPosition reads StartDateTextRect.
		/// </summary>
		protected virtual int CalcStartDateRowText(int rowTop) {
			int topPos = rowTop;
			if (!Control.ShowStartDateField)
				this.startTimeTextRect = this.startDateTextRect = Rectangle.Empty;
			else {
				startDateCaptionRect.Y = rowTop;
				this.startDateTextRect = CalcStartDateTextRect(startDateCaptionRect);
				this.startTimeTextRect = CalcStartTimeTextRect(startDateCaptionRect);
				topPos = this.startDateTextRect.Bottom + DefaultRowVertIndent;
			}
			return topPos;
		}
		protected virtual void CalcEndDateRowCaption() {
			if (!Control.ShowEndDateField) {
				this.endDateCaptionRect = Rectangle.Empty;
				return;
			}
			this.endDateCaptionRect = CalcEndDateCaptionRect();
		}
		protected virtual int CalcEndDateRowText(int rowTop) {
			var topPos = rowTop;
			if (!Control.ShowEndDateField)
				this.endTimeTextRect = this.endDateTextRect = Rectangle.Empty;
			else {
				endDateCaptionRect.Y = rowTop;
				this.endDateTextRect = CalcEndDateTextRect(endDateCaptionRect);
				this.endTimeTextRect = CalcEndTimeTextRect(endDateCaptionRect);
				// The larger gap of 15 separates the date rows from the location row.
				topPos = EndDateTextRect.Bottom + BigRowVertIndent;
			}
			return topPos;
		}
		protected virtual void CalcLocationRowCaption() {
			if (!Control.ShowLocationField) {
				// A hidden location row also clears its value rect here, before
				// CalcLocationRowText runs.
				this.locationCaptionRect = this.locationTextRect = Rectangle.Empty;
				return;
			}
			this.locationCaptionRect = CalcLocationCaptionRect();
		}
		int CalcLocationRowText(int rowTop) {
			int topPos = rowTop;
			if (!Control.ShowLocationField)
				this.locationTextRect = Rectangle.Empty;
			else {
				locationCaptionRect.Y = topPos;
				this.locationTextRect = CalcLocationTextRect(locationCaptionRect);
				topPos = LocationTextRect.Bottom + DefaultRowVertIndent;
			}
			return topPos;
		}
		protected virtual void CalcReminderRowCaption() {
			if (!Control.ShowReminderField) {
				this.reminderCaptionRect = Rectangle.Empty;
				return;
			}
			this.reminderCaptionRect = CalcReminderCaptionRect();
		}
		protected virtual int CalcReminderRowText(int rowTop) {
			int topPos = rowTop;
			if (!Control.ShowReminderField)
				this.reminderTextRect = Rectangle.Empty;
			else {
				reminderCaptionRect.Y = topPos;
				this.reminderTextRect = CalcReminderTextRect(reminderCaptionRect);
				topPos = reminderTextRect.Bottom + DefaultRowVertIndent;
			}
			return topPos;
		}
		protected virtual Rectangle CalcContentBounds() {
			Rectangle rect = ContentRect;
			rect.X += ContentPadding.Left;
			rect.Y += ContentPadding.Top;
			rect.Width -= ContentPadding.Horizontal;
			rect.Height -= ContentPadding.Vertical;
			return rect;
		}
		protected virtual Rectangle CalcBandRect() {
			var rect = Rectangle.Empty;
			if (ShouldDrawSubjectBand) {
				rect = ContentRect;
				rect.Height = DefaultBandHeight;
			}
			return rect;
		}
		protected virtual Rectangle CalcStartDateCaptionRect() {
			// Captions start at the content's left edge with Y 0; the row methods set Y later.
			return new Rectangle(ContentRect.X, 0, 0, 0) { Size = CalcStartDateCaptionSize() };
		}
		protected virtual Size CalcStartDateCaptionSize() {
			return CaptionPaintAppearance.CalcTextSize(GInfo.Cache, DefaultStartDateFieldCaption, 0).ToSize();
		}
		protected virtual Rectangle CalcEndDateCaptionRect() {
			return new Rectangle(ContentRect.X, 0, 0, 0) { Size = CalcEndDateCaptionSize() };
		}
		protected virtual Size CalcEndDateCaptionSize() {
			return CaptionPaintAppearance.CalcTextSize(GInfo.Cache, DefaultEndDateFieldCaption, 0).ToSize();
		}
		protected virtual Rectangle CalcLocationCaptionRect() {
			return new Rectangle(ContentRect.X, 0, 0, 0) { Size = CalcLocationCaptionSize() };
		}
		protected virtual Size CalcLocationCaptionSize() {
			return CaptionPaintAppearance.CalcTextSize(GInfo.Cache, DefaultLocationFieldCaption, 0).ToSize();
		}
		protected virtual Rectangle CalcReminderCaptionRect() {
			return new Rectangle(ContentRect.X, 0, 0, 0) { Size = CalcReminderCaptionSize() };
		}
		protected virtual Size CalcReminderCaptionSize() {
			return CaptionPaintAppearance.CalcTextSize(GInfo.Cache, DefaultReminderFieldCaption, 0).ToSize();
		}
		protected virtual Rectangle CalcStartDateTextRect(Rectangle captionBounds) {
			return new Rectangle(CalcLeftTextLocation(), captionBounds.Top, 0, 0) { Size = CalcStartDateTextSize() };
		}
		protected virtual Size CalcStartDateTextSize() {
			// A shown but empty field measures a fixed sample string instead, so the row keeps one
			// line of height rather than collapsing.
			string realtext = string.IsNullOrEmpty(StartDateText) && Control.ShowStartDateField ? "sW" : StartDateText;
			return this.PaintAppearance.CalcTextSize(GInfo.Cache, realtext, 0).ToSize();
		}
		protected int CalcDateTextHorzPosition() {
			// Left edge past the wider of the start caption and the end caption (measured from the
			// content left), plus 8.
			return Math.Max(StartDateCaptionRect.Right, ContentRect.X + CalcEndDateCaptionSize().Width) + DefaultCaptionToTextHorzIndent;
		}
		protected virtual Rectangle CalcStartTimeTextRect(Rectangle captionBounds) {
			return new Rectangle(CalcTimeTextHorzPosition(), captionBounds.Top, 0, 0) { Size = CalcStartTimeTextSize() };
		}
		protected virtual Size CalcStartTimeTextSize() {
			string realtext = string.IsNullOrEmpty(StartTimeText) && Control.ShowStartDateField ? "sW" : StartTimeText;
			return this.PaintAppearance.CalcTextSize(GInfo.Cache, realtext, 0).ToSize();
		}
		protected virtual Rectangle CalcEndDateTextRect(Rectangle captionRect) {
			return new Rectangle(CalcLeftTextLocation(), captionRect.Top, 0, 0) { Size = CalcEndDateTextSize() };
		}
		protected virtual Size CalcEndDateTextSize() {
			string realtext = string.IsNullOrEmpty(EndDateText) && Control.ShowEndDateField ? "sW" : EndDateText;
			return this.PaintAppearance.CalcTextSize(GInfo.Cache, realtext, 0).ToSize();
		}
		protected virtual Rectangle CalcEndTimeTextRect(Rectangle captionRect) {
			return new Rectangle(CalcTimeTextHorzPosition(), captionRect.Top, 0, 0) { Size = CalcEndTimeTextSize() };
		}
		protected virtual Size CalcEndTimeTextSize() {
			string realtext = string.IsNullOrEmpty(EndTimeText) && Control.ShowEndDateField ? "sW" : EndTimeText;
			return this.PaintAppearance.CalcTextSize(GInfo.Cache, realtext, 0).ToSize();
		}
		protected int CalcTimeTextHorzPosition() {
			// The time column starts 10 past the wider date value. With content X 11, end caption
			// 50 and end date 70, the end side gives 139; with start date right 130 the column
			// starts at 149.
			return Math.Max(StartDateTextRect.Right, ContentRect.X + CalcEndDateCaptionSize().Width + DefaultCaptionToTextHorzIndent + CalcEndDateTextSize().Width) + DefaultTextToTextHorzIndent;
		}
		protected virtual Rectangle CalcLocationTextRect(Rectangle captionRectangle) {
			return new Rectangle(CalcLeftTextLocation(), captionRectangle.Top, 0, 0) { Size = CalcLocationTextSize() };
		}
		protected virtual Size CalcLocationTextSize() {
			string realtext = string.IsNullOrEmpty(LocationText) && Control.ShowLocationField ? "sW" : LocationText;
			if (AllowHtmlString)
				return StringPainter.Default.Calculate(GInfo.Cache, PaintAppearance, realtext, BandRect.Width - LocationCaptionRect.Width - DefaultCaptionToTextHorzIndent).Bounds.Size;
			return PaintAppearance.CalcTextSize(GInfo.Cache, realtext, BandRect.Width - LocationCaptionRect.Width - DefaultCaptionToTextHorzIndent).ToSize();
		}
		protected virtual Rectangle CalcReminderTextRect(Rectangle captionTextBounds) {
			return new Rectangle(CalcLeftTextLocation(), captionTextBounds.Top, 0, 0) { Size = CalcReminderTextSize() };
		}
		protected virtual Size CalcReminderTextSize() {
			string realtext = string.IsNullOrEmpty(ReminderText) && Control.ShowReminderField ? "sW" : ReminderText;
			// Wraps to the space between the value column and the band's right edge.
			return this.PaintAppearance.CalcTextSize(GInfo.Cache, realtext, BandRect.Right - CalcLeftTextLocation()).ToSize();
		}
		/// <summary>
		/// Hidden rows have empty captions with Right 0, so only visible captions push the column;
		/// rights 60 and 80 give 88.
		/// </summary>
		int CalcLeftTextLocation() {
			int left = Math.Max(LocationCaptionRect.Right, ReminderCaptionRect.Right);
			left = Math.Max(left, StartDateCaptionRect.Right);
			left = Math.Max(left, EndDateCaptionRect.Right);
			return left + DefaultCaptionToTextHorzIndent;
		}
		/// <summary>
		/// Mirrors every caption and value rect within ContentRect; band and subject rects stay as
		/// computed, with direction passed to the band through appearances and draw args.
		/// </summary>
		void ApplyRTL() {
			this.startDateTextRect = StartDateTextRect.GetRTLRect(ContentRect);
			this.endDateTextRect = EndDateTextRect.GetRTLRect(ContentRect);
			this.startTimeTextRect = StartTimeTextRect.GetRTLRect(ContentRect);
			this.endTimeTextRect = EndTimeTextRect.GetRTLRect(ContentRect);
			this.locationTextRect = LocationTextRect.GetRTLRect(ContentRect);
			this.reminderTextRect = ReminderTextRect.GetRTLRect(ContentRect);
			this.startDateCaptionRect = StartDateCaptionRect.GetRTLRect(ContentRect);
			this.endDateCaptionRect = EndDateCaptionRect.GetRTLRect(ContentRect);
			this.locationCaptionRect = LocationCaptionRect.GetRTLRect(ContentRect);
			this.reminderCaptionRect = ReminderCaptionRect.GetRTLRect(ContentRect);
		}
	}
}
