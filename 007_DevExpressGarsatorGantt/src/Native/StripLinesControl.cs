/*
 * Shows strip lines as one StripLineControl per StripLineInterval item. StripLinesControl creates
 * the containers and binds each one to its interval's offset, strip line, date range, style and
 * z-order. It picks the print style when IsPrinting is set and passes mouse enter and leave on to
 * the view. StripLinesPanel then places each container at its bound offset and sizes it to its
 * interval's width. InvertThicknessConverter negates a Thickness for use in XAML bindings.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	using DevExpress.Mvvm.Native;
	using DevExpress.Mvvm.UI.Native;
	using DevExpress.Garsator.Core;
	using DevExpress.Garsator.Core.Native;

	using DateTimeRange = DevExpress.Mvvm.DateTimeRange;

	public class StripLinesControl : ItemsControl {
		[DPAccessModifier(MemberVisibility.Public, NonBrowsable = true)]
		public static readonly DependencyProperty IsPrintingProperty;
		static StripLinesControl() {
			DependencyPropertyRegistrator<StripLinesControl>.New()
				.Register(d => d.IsPrinting, out IsPrintingProperty, false)
				;
		}
		GanttView View { get { return this.View(); } }
		protected override DependencyObject GetContainerForItemOverride() {
			return new StripLineControl();
		}
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is StripLineControl;
		}
		/// <summary>
		/// Tells the view the mouse has left before the container is cleared, so hover state does
		/// not stay on a control that is removed or reused, then drops the bindings set when it was
		/// prepared.
		/// </summary>
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			base.ClearContainerForItemOverride(element, item);
			var control = element as StripLineControl;
			if(control != null) {
				if(View != null)
					View.StripLineMouseLeave(control);
				BindingOperations.ClearAllBindings(control);
			}
		}
		/// <summary>
		/// The string paths have no source, so they resolve against the container's DataContext,
		/// which WPF sets to the item.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			var control = element as StripLineControl;
			var interval = item as StripLineInterval;
			// Items that are not intervals get no bindings.
			if(interval == null)
				return;
			control.SetBinding(StripLineControl.OffsetProperty, "Offset");
			control.SetBinding(StripLineControl.StripLineProperty, "StripLine");
			control.SetBinding(StripLineControl.StripLineRangeProperty, "StripLineRange");
			// The path is chosen when the container is prepared, so changing IsPrinting later does
			// not restyle containers already in place.
			control.SetBinding(StripLineControl.StyleProperty, CreateStripLineStyleBindingPath());
			// Index is set through StripLineInterval.SetZIndex and orders overlapping strip lines.
			control.SetBinding(System.Windows.Controls.Panel.ZIndexProperty, "Index");
		}
		private string CreateStripLineStyleBindingPath() {
			var stripLineStyleName = IsPrinting ? "PrintControlStyle" : "ControlStyle";
			return string.Join(".", new string[] { "StripLine", stripLineStyleName });
		}
		internal void OnMouseEnter(StripLineControl stripLineControl) {
			View.StripLineMouseEnter(stripLineControl);
		}
		internal void OnMouseLeave(StripLineControl stripLineControl) {
			View.StripLineMouseLeave(stripLineControl);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsPrinting {
			get { return (bool)GetValue(IsPrintingProperty); }
			set { SetValue(IsPrintingProperty, value); }
		}
	}
	/// <summary>
	/// Negates all four sides, so (1, 2, 3, 4) becomes (-1, -2, -3, -4), and any other value
	/// returns Binding.DoNothing, which leaves the target unchanged. Negation undoes itself, which
	/// is why ConvertBack reuses Convert, and ProvideValue returns the instance so it can be
	/// written as a markup extension.
	/// </summary>
	public sealed class InvertThicknessConverter : System.Windows.Markup.MarkupExtension, IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			if(value is Thickness) {
				Thickness thickness = (Thickness)value;
				return new Thickness(-thickness.Left, -thickness.Top, -thickness.Right, -thickness.Bottom);
			}
			return Binding.DoNothing;
		}
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			return Convert(value, targetType, parameter, culture);
		}
		public override object ProvideValue(IServiceProvider serviceProvider) {
			return this;
		}
	}
	public class StripLinesPanel : System.Windows.Controls.Panel {
		public static readonly DependencyProperty FirstVisibleDateProperty;
		public static readonly DependencyProperty ZoomProperty;
		/// <summary>
		/// Changing FirstVisibleDate invalidates only arrange, while a Zoom change invalidates
		/// measure.
		/// </summary>
		static StripLinesPanel() {
			DependencyPropertyRegistrator<StripLinesPanel>.New()
				.Register(d => d.FirstVisibleDate, out FirstVisibleDateProperty, default(DateTime), FrameworkPropertyMetadataOptions.AffectsArrange)
				.Register(d => d.Zoom, out ZoomProperty, default(TimeSpan), FrameworkPropertyMetadataOptions.AffectsMeasure);
		}
		protected override Size MeasureOverride(Size availableSize) {
			// Every child must be a StripLineControl; each one is measured at its interval's
			// width, or at the full available width when it has no interval.
			foreach(StripLineControl child in Children)
				child.Measure(new Size(child.Interval?.Width ?? availableSize.Width, availableSize.Height));
			return base.MeasureOverride(availableSize);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			// Each child sits at its Offset and spans the full height. Its width is at least one
			// unit, so a desired width of 0.3 is still arranged one unit wide. Both position and
			// width pass through DpiUtils.RoundToDpi.
			foreach(StripLineControl child in Children)
				child.Arrange(new Rect(DpiUtils.RoundToDpi(child.Offset, MidpointRounding.ToEven), 0, DpiUtils.RoundToDpi(Math.Max(1, child.DesiredSize.Width),
					MidpointRounding.AwayFromZero), finalSize.Height));
			return finalSize;
		}
		public DateTime FirstVisibleDate {
			get { return (DateTime)GetValue(FirstVisibleDateProperty); }
			set { SetValue(FirstVisibleDateProperty, value); }
		}
		public TimeSpan Zoom {
			get { return (TimeSpan)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}
	}
	/// <summary>
	/// Holds one strip line's horizontal span as Offset and Width, together with the strip line and
	/// date range it comes from; its property changes drive the bindings set in StripLinesControl.
	/// </summary>
	public sealed class StripLineInterval : DevExpress.Mvvm.BindableBase {
		private StripLineBase stripLine;
		private DateTimeRange stripLineRange;
		public double Offset {
			get { return GetValue<double>(); }
			private set { SetValue(value); }
		}
		public double Width {
			get { return GetValue<double>(); }
			private set { SetValue(value); }
		}
		internal double End { get { return this.Offset + this.Width; } }
		public int Index {
			get { return GetValue<int>(); }
			private set { SetValue(value); }
		}
		public StripLineBase StripLine {
			get { return stripLine; }
			private set {
				// Compares by reference, so only a different strip line object raises a change.
				if(!object.ReferenceEquals(stripLine, value)) {
					stripLine = value;
					RaisePropertyChanged("StripLine");
				}
			}
		}
		public DateTimeRange StripLineRange {
			get { return stripLineRange; }
			private set {
				if(stripLineRange != value) {
					stripLineRange = value;
					RaisePropertyChanged("StripLineRange");
				}
			}
		}
		/// <summary>
		/// Width is end minus start, so (10, 25) gives Offset 10 and Width 15 and prints as "[10,
		/// 25)"; the strip line and range fields are set directly, without raising changes.
		/// </summary>
		internal StripLineInterval(double start, double end, StripLineBase stripLine = null, DateTimeRange? stripLineRange = null) {
			Offset = start;
			Width = end - start;
			this.stripLine = stripLine;
			this.stripLineRange = stripLineRange ?? DateTimeRange.Empty;
		}
		public override string ToString() {
			return String.Format("[{0}, {1})", this.Offset, this.End);
		}
		/// <summary>
		/// Copies four values through their setters, so bound controls see each one that changed;
		/// Index is not copied.
		/// </summary>
		internal void Assign(StripLineInterval interval) {
			StripLine = interval.StripLine;
			StripLineRange = interval.StripLineRange;
			Offset = interval.Offset;
			Width = interval.Width;
		}
		/// <summary>
		/// Equality ignores Offset, Width and Index: two intervals are equal when they refer to the
		/// same strip line object and equal date ranges, and GetHashCode uses the same two values.
		/// </summary>
		public override bool Equals(object obj) {
			StripLineInterval interval = obj as StripLineInterval;
			return interval != null
				&& object.ReferenceEquals(interval.StripLine, StripLine)
				&& interval.StripLineRange == StripLineRange;
		}
		public override int GetHashCode() {
			return DevExpress.Utils.HashCodeHelper.Calculate(StripLine.GetHashCode(), StripLineRange.GetHashCode());
		}
		public void SetZIndex(int index) {
			Index = index;
		}
	}
}
