/*
 * Draws one row of a timescale ruler. For the span visible from StartDate, it asks
 * TimescaleCalculator for the timescale ranges, then draws a tick at each range start after
 * StartDate and a caption for each range wide enough to hold it. Its dependency properties are
 * added owners of the ruler-control and timescale-control properties. The active GanttView,
 * captured from ActiveView changes, supplies date-to-pixel conversion and the scale. Captions come
 * from a FormattedTextCache, and the tick pen is built lazily and dropped when brush or width
 * change.
 */
using System;
using System.Windows;
using System.Windows.Media;

using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Core.Native;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt.Native {
	public class TimescaleRulerPresenter : FrameworkElement {
		public static readonly DependencyProperty TimescaleProperty;
		public static readonly DependencyProperty StartDateProperty;
		public static readonly DependencyProperty TextAlignmentProperty;
		public static readonly DependencyProperty TextMarginProperty;
		public static readonly DependencyProperty ShowTicksProperty;
		public static readonly DependencyProperty TickBrushProperty;
		public static readonly DependencyProperty TickWidthProperty;
		public static readonly DependencyProperty TickHeightProperty;

		/// <summary>
		/// Null unless the ActiveView is a GanttView; OnRender draws nothing while it is null.
		/// </summary>
		private GanttView view;
		private readonly FormattedTextCache textCache;
		private Pen pen;

		public TimescaleRuler Timescale {
			get { return (TimescaleRuler)GetValue(TimescaleProperty); }
			set { SetValue(TimescaleProperty, value); }
		}
		public DateTime StartDate {
			get { return (DateTime)GetValue(StartDateProperty); }
			set { SetValue(StartDateProperty, value); }
		}
		public TextAlignment TextAlignment {
			get { return (TextAlignment)GetValue(TextAlignmentProperty); }
			set { SetValue(TextAlignmentProperty, value); }
		}
		public Thickness TextMargin {
			get { return (Thickness)GetValue(TextMarginProperty); }
			set { SetValue(TextMarginProperty, value); }
		}
		public bool ShowTicks {
			get { return (bool)GetValue(ShowTicksProperty); }
			set { SetValue(ShowTicksProperty, value); }
		}
		public Brush TickBrush {
			get { return (Brush)GetValue(TickBrushProperty); }
			set { SetValue(TickBrushProperty, value); }
		}
		public int TickWidth {
			get { return (int)GetValue(TickWidthProperty); }
			set { SetValue(TickWidthProperty, value); }
		}
		public double TickHeight {
			get { return (double)GetValue(TickHeightProperty); }
			set { SetValue(TickHeightProperty, value); }
		}
		static TimescaleRulerPresenter() {
			// TextMargin affects measure because MeasureOverride adds it to the height; brush and
			// width drop the cached pen instead of only re-rendering.
			var dProp = DependencyPropertyRegistrator<TimescaleRulerPresenter>.New()
				.AddOwner(ref TimescaleProperty, TimescaleRulerControl.TimescaleProperty, (TimescaleRuler)null, FrameworkPropertyMetadataOptions.AffectsRender)
				.AddOwner(ref StartDateProperty, TimescaleControl.StartDateProperty, default(DateTime), FrameworkPropertyMetadataOptions.AffectsRender)
				.AddOwner(ref TextAlignmentProperty, TimescaleRulerControl.TextAlignmentProperty, TextAlignment.Left, FrameworkPropertyMetadataOptions.AffectsRender)
				.AddOwner(ref TextMarginProperty, TimescaleRulerControl.TextMarginProperty, default(Thickness), FrameworkPropertyMetadataOptions.AffectsMeasure)
				.AddOwner(ref ShowTicksProperty, TimescaleRulerControl.ShowTicksProperty, true, FrameworkPropertyMetadataOptions.AffectsRender)
				.AddOwner(ref TickBrushProperty, TimescaleRulerControl.TickBrushProperty, (Brush)null, x => { x.InvalidateTickPen(); })
				.AddOwner(ref TickWidthProperty, TimescaleRulerControl.TickWidthProperty, default(int), x => { x.InvalidateTickPen(); })
				.AddOwner(ref TickHeightProperty, TimescaleRulerControl.TickHeightProperty, default(double), FrameworkPropertyMetadataOptions.AffectsRender)
				.OverrideMetadata<DataViewBase>(DataControlBase.ActiveViewProperty, null, (x, oldValue, newValue) => { x.view = newValue as GanttView; }, FrameworkPropertyMetadataOptions.AffectsRender);
			// Registers this type with FormattedTextCache, with a callback that clears this
			// instance's text cache.
			FormattedTextCache.Register<TimescaleRulerPresenter>(dProp, x => { x.textCache.Invalidate(); });
		}
		public Pen Pen {
			get {
				// Built from the current brush and width on first use after invalidation, and
				// frozen when possible.
				if(pen == null) {
					pen = new Pen(TickBrush, TickWidth);
					if(pen.CanFreeze)
						pen.Freeze();
				}
				return pen;
			}
		}
		public TimescaleRulerPresenter() {
			textCache = new FormattedTextCache(this);
		}
		protected override Size MeasureOverride(Size availableSize) {
			// The sample text has a tall capital and a descender, so the row fits captions
			// vertically. A width of 0 leaves the width to layout.
			var height = textCache.Get("Wg").Height;
			return new Size(0, height + TextMargin.Top + TextMargin.Bottom);
		}
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			if(view == null) return;
			var textMargin = TextMargin;
			var textMarginWidth = textMargin.Left + textMargin.Right;
			// Clamped at 0 when the margins exceed the height.
			var maxTextHeight = Math.Max(0, ActualHeight - textMargin.Top - textMargin.Bottom);
			var pen = ShowTicks ? Pen : null;
			// An odd pen width shifts ticks by half a pixel so the line is centred on a pixel;
			// width 1 gives 0.5, width 2 gives 0.
			var tickHalfThickness = ShowTicks ? (pen.Thickness % 2) / 2 : 0;
			// Visible span runs from StartDate to the date ActualWidth pixels later.
			var range = new DateTimeRange(StartDate, CalculateEndDate(ActualWidth));
			var ranges = TimescaleCalculator.CalculateTimescaleRanges(view, Timescale, range);
			foreach(var r in ranges) {
				var startDateToRangeStartDateWidth = CalcRangeWidth(new DateTimeRange(StartDate, r.Start));
				var rangeWidth = CalcRangeWidth(r);
				// A range starting at or before StartDate gets no tick at the left edge.
				if(r.Start > StartDate) {
					double tickX = DpiUtils.RoundToDpi(startDateToRangeStartDateWidth, MidpointRounding.ToEven) + tickHalfThickness;
					drawingContext.DrawLine(pen, new Point(tickX, ActualHeight - TickHeight), new Point(tickX, ActualHeight));
				}
				var maxTextWidth = rangeWidth - textMarginWidth;
				var formattedText = textCache.Get(Timescale.GetDisplayText(r));
				// Skips the caption when the range, less the margins, is narrower than the text's
				// MinWidth.
				if(maxTextWidth < formattedText.MinWidth) continue;
				formattedText.SetTextAlignment(TextAlignment);
				formattedText.SetMaxTextHeight(maxTextHeight);
				var offsetX = startDateToRangeStartDateWidth;
				// For a range starting left of view, the text stays at the left edge while it fits
				// the visible part, then slides off with the range. For example, width 200,
				// margins 10 and start −50 give maxWidth 140 and offset 0; start −170 with text 60
				// gives maxWidth 20 and offset −40.
				if(startDateToRangeStartDateWidth < 0) {
					var maxWidth = maxTextWidth + startDateToRangeStartDateWidth;
					maxTextWidth = Math.Max(formattedText.Width, maxWidth);
					offsetX = Math.Min(0, maxWidth - formattedText.Width);
				} else if(startDateToRangeStartDateWidth + rangeWidth >= ActualWidth) {
					maxTextWidth = Math.Max(formattedText.Width, ActualWidth - startDateToRangeStartDateWidth);
				}
				formattedText.SetMaxTextWidth(Math.Min(maxTextWidth, ActualWidth));
				// Centres the text vertically and offsets it by the left margin.
				DrawText(drawingContext, formattedText, new Point(textMargin.Left + offsetX, (ActualHeight - formattedText.Height) / 2));
			}
		}
		static void DrawText(DrawingContext drawingContext, FormattedText formattedText, Point point) {
			MatrixTransform rtlTransform = null;
			// Right-to-left text is mirrored by a transform mapping x to MaxTextWidth − x.
			// Negating X puts the origin at X + MaxTextWidth, and Pop removes the mirror for later
			// drawing.
			if(formattedText.FlowDirection == FlowDirection.RightToLeft) {
				rtlTransform = new MatrixTransform(-1, 0, 0, 1, formattedText.MaxTextWidth, 0);
				point = new Point(-point.X, point.Y);
				drawingContext.PushTransform(rtlTransform);
			}
			drawingContext.DrawText(formattedText, point);
			if(rtlTransform != null) {
				drawingContext.Pop();
			}
		}
		/// <summary>
		/// Clearing the pen makes the next render build a new one.
		/// </summary>
		void InvalidateTickPen() {
			pen = null;
			InvalidateVisual();
		}
		double CalcRangeWidth(DateTimeRange range) {
			var view = this.view;
			// Pixel width comes from the view's screen offsets for the range.
			return view == null ? range.GetRangeWidth(Scale) : view.DateTimeRangeToScreenOffsets(range).Delta();
		}
		DateTime CalculateEndDate(double actualWidth) {
			// Scale is time per pixel; for example, one hour over 24 pixels spans 24 hours.
			var timeSpan = Scale.MultiplyExact(actualWidth);
			var view = this.view;
			return view == null ? StartDate + timeSpan : view.AddDuration(StartDate, timeSpan, true);
		}
		TimeSpan Scale { get { return view.TimescaleController.Scale; } }
	}
}
