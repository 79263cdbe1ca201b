/*
 * Supplies WPF building blocks for a Gantt view. A row control draws a selection border as an
 * adorner and reports hover and background changes to its owning view. Best-fit classes build
 * Gantt row data for measuring columns, and a splitter container turns thumb drags into tree-list
 * offsets. Freezable holders carry data-field mappings for resources and resource links. A
 * strip-line base refreshes the timescale's marked intervals when its duration changes, and a
 * comma-separated list of formattable items can be parsed, formatted and converted from strings,
 * specialized here for TimeSpanRange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Utils;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Bars;
namespace DevExpress.Garsator.Gantt {
	/// <summary>
	/// Both parts are looked up in OnApplyTemplate and are optional: a template without them leaves
	/// the matching field null, and the members that use them check or pass that null along.
	/// </summary>
	[TemplatePart(Name = PARTContent, Type = typeof(FrameworkElement))]
	[TemplatePart(Name = PARTGeometryPresenter, Type = typeof(FrameworkElement))]
	public class GanttRowControl : DevExpress.Mvvm.UI.Native.Control<GanttRowControl>, ILogicalChildrenContainer {
		private const string PARTGeometryPresenter = "PART_GeometryPresenter";
		private const string PARTContent = "PART_Content";
		[DPAccessModifier(default(MemberVisibility), default(MemberVisibility), false, NonBrowsable = true)]
		public static readonly DependencyProperty UserStyleProperty;
		[DPAccessModifier(default(MemberVisibility), default(MemberVisibility), false, SetterVisibility = MemberVisibility.Protected)]
		public static readonly DependencyProperty FadeSelectionProperty;
		/// <summary>
		/// Owns the selection Border for this row; UpdateSelectionAdorner shows or hides it, and
		/// UpdateSelectionBorder copies the current brush and thickness onto it.
		/// </summary>
		readonly GanttAdornerContainer<GanttRowControl, Border> adornerContainer;
		/// <summary>
		/// Null until a template is applied, or when the template lacks the named part;
		/// InvalidateContent checks content for null, while GetTaskElementBounds passes
		/// geometryPresenter as it is.
		/// </summary>
		FrameworkElement content, geometryPresenter;
		public static readonly DependencyProperty IsSelectedProperty;
		static readonly DependencyPropertyKey FadeSelectionPropertyKey;
		public static readonly DependencyProperty SelectedBorderThicknessProperty;
		public static readonly DependencyProperty SelectedBorderBrushProperty;
		/// <summary>
		/// Wires each property to its reaction. IsSelected toggles the adorner;
		/// SelectedBorderThickness, SelectedBorderBrush and the inherited BorderThickness refresh
		/// the border; Background asks the view to repaint row backgrounds; UserStyle is copied
		/// into Style. Rows also clip to bounds by default and use a row hit-test acceptor.
		/// </summary>
		static GanttRowControl() {
			DependencyPropertyRegistrator<GanttRowControl>.New()
				.Register("IsSelected", out IsSelectedProperty, false, d => d.UpdateSelectionAdorner())
				.RegisterReadOnly("FadeSelection", out FadeSelectionPropertyKey, out FadeSelectionProperty, false)
				.Register("SelectedBorderThickness", out SelectedBorderThicknessProperty, new Thickness(), d => d.UpdateSelectionBorder())
				.Register("SelectedBorderBrush", out SelectedBorderBrushProperty, default(Brush), d => d.UpdateSelectionBorder())
				.Register("UserStyle", out UserStyleProperty, default(Style), d => d.UpdateStyle())
				.OverrideMetadata(UIElement.ClipToBoundsProperty, BoxedValues.True)
				.OverrideMetadata(Control.BorderThicknessProperty, d => d.UpdateSelectionBorder())
				.OverrideMetadata(Control.BackgroundProperty, d => d.InvalidateBackgroundControl())
				.OverrideMetadata(GridViewHitInfoBase.HitTestAcceptorProperty, new RowTableViewHitTestAcceptor());
		}
		public GanttRowControl() {
			// Created in the constructor so the static property callbacks, which can fire as soon
			// as values are set, always find a container.
			adornerContainer = new GanttAdornerContainer<GanttRowControl, Border>(this);
		}
		public bool IsSelected {
			get { return (bool)base.GetValue(IsSelectedProperty); }
			set { base.SetValue(IsSelectedProperty, value); }
		}
		public bool FadeSelection {
			get { return (bool)base.GetValue(FadeSelectionProperty); }
			// The setter writes through the read-only key, so only code in this assembly can
			// change FadeSelection.
			internal set { base.SetValue(FadeSelectionPropertyKey, value); }
		}
		public Thickness SelectedBorderThickness {
			get { return (Thickness)base.GetValue(SelectedBorderThicknessProperty); }
			set { base.SetValue(SelectedBorderThicknessProperty, value); }
		}
		public Brush SelectedBorderBrush {
			get { return (Brush)base.GetValue(SelectedBorderBrushProperty); }
			set { base.SetValue(SelectedBorderBrushProperty, value); }
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Style UserStyle {
			get { return (Style)base.GetValue(UserStyleProperty); }
			set { base.SetValue(UserStyleProperty, value); }
		}
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			content = base.GetTemplateChild(PARTContent) as FrameworkElement;
			geometryPresenter = base.GetTemplateChild(PARTGeometryPresenter) as FrameworkElement;
		}
		protected override Size MeasureOverride(Size constraint) {
			// Content is measured with unlimited width so it reports its natural width, which is
			// then clamped to the available width and rounded up to whole pixels. Example: content
			// 123.4 wide and 20.2 high in a 100-wide constraint yields 100 by 21.
			Size value = base.MeasureOverride(new Size(double.PositiveInfinity, constraint.Height));
			return new Size(Math.Ceiling(Math.Min(value.Width, constraint.Width)), Math.Ceiling(value.Height));
		}
		/// <summary>
		/// Does nothing before the template supplies the content part.
		/// </summary>
		internal void InvalidateContent() {
			if(content != null)
				content.InvalidateMeasure();
		}
		internal Rect GetTaskElementBounds() {
			// The geometry presenter is the element whose bounds are sought; it is null when the
			// template has no such part.
			return GanttConnectorExtensions.FindChildAttachmentTargetBounds(this, geometryPresenter);
		}
		protected override void OnVisualParentChanged(DependencyObject oldParent) {
			base.OnVisualParentChanged(oldParent);
			// Re-evaluates the selection adorner whenever the row gets a new visual parent.
			UpdateSelectionAdorner();
		}
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseEnter(e);
			// Hover is reported to the view only while the row belongs to one; a detached row
			// ignores mouse enter and leave.
			if(this.View() != null)
				this.View().GanttRowControlMouseEnter(this);
		}
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseLeave(e);
			if(this.View() != null)
				this.View().GanttRowControlMouseLeave(this);
		}
		void UpdateSelectionAdorner() {
			// The factory builds the Border only when the container needs one. The -1 top margin
			// lets the border reach one pixel above the row, and turning off hit testing lets
			// mouse input pass through to the row beneath.
			adornerContainer.UpdateVisibility(IsSelected, () => new Border {
				Margin = new Thickness(0, -1, 0, 0),
				BorderBrush = SelectedBorderBrush,
				BorderThickness = SelectedBorderThickness,
				IsHitTestVisible = false
			});
		}
		void UpdateSelectionBorder() {
			// Copies the current brush and thickness onto the existing border rather than
			// rebuilding it.
			adornerContainer.Update(x => {
				x.BorderBrush = SelectedBorderBrush;
				x.BorderThickness = SelectedBorderThickness;
			});
		}
		void InvalidateBackgroundControl() {
			// A background change is repainted by the view for all rows, not by this control
			// alone.
			if(this.View() != null)
				this.View().InvalidateRowsBackground();
		}
		void UpdateStyle() {
			// A null UserStyle clears the local Style value rather than setting it to null, so the
			// style the control would otherwise get applies again.
			if(UserStyle == null)
				base.ClearValue(FrameworkElement.StyleProperty);
			else
				base.Style = UserStyle;
		}
		/// <summary>
		/// The explicit interface implementations make the protected logical-tree methods callable
		/// by code holding this control as an ILogicalChildrenContainer.
		/// </summary>
		void ILogicalChildrenContainer.AddLogicalChild(object child) {
			base.AddLogicalChild(child);
		}
		void ILogicalChildrenContainer.RemoveLogicalChild(object child) {
			base.RemoveLogicalChild(child);
		}
	}
	/// <summary>
	/// Best-fit control that measures a column's width by rendering rows built from Gantt row data.
	/// </summary>
	public class GanttBestFitControl : TreeListLightweightBestFitControl {
		public GanttBestFitControl(GanttView view, ColumnBase column)
			: base(view, column) {
		}
		protected override BestFitRowControl CreateBestFitRowControl() {
			// Default content is allowed only when the tree is derived with a child-nodes
			// selector.
			return new GanttBestFitRowControl(RowData, CellData, TreeListView.TreeDerivationMode == TreeDerivationMode.ChildNodesSelector);
		}
		internal override RowData CreateRowData(DataViewBase view) {
			// Each best-fit pass gets standalone row data built on the view's visual data tree
			// builder.
			return new GanttStandaloneRowData(view.VisualDataTreeBuilder);
		}
	}
	public class GanttBestFitRowControl : TreeListBestFitRowControl {
		public GanttBestFitRowControl(RowData rowData, GridColumnData cellData, bool allowDefaultContent)
			: base(rowData, cellData, allowDefaultContent) {
		}
	}
	public class GanttSplitterContainerControl : DevExpress.Mvvm.UI.Native.Control<GanttSplitterContainerControl> {
		System.Windows.Controls.Primitives.Thumb splitter;
		Thumb Splitter {
			get { return splitter; }
			// Moving the DragDelta handler from the old thumb to the new one keeps a replaced
			// template from leaving a live handler on a discarded thumb; the equality check
			// prevents subscribing the same thumb twice.
			set {
				if(splitter == value)
					return;
				if(splitter != null)
					splitter.DragDelta -= (Splitter_DragDelta);
				splitter = value;
				if(splitter != null)
					splitter.DragDelta += (Splitter_DragDelta);
			}
		}
		/// <summary>
		/// Null whenever the DataContext is not a GanttView.
		/// </summary>
		GanttView GanttView { get { return DataContext as GanttView; } }
		void Splitter_DragDelta(object sender, DragDeltaEventArgs e) {
			// The thumb's horizontal drag change is passed on to shift the tree list; a drag of 15
			// pixels to the right passes 15, one to the left passes a negative value.
			this.GanttView.Do(x => x.OffsetTreeList(e.HorizontalChange));
		}
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			// A missing or non-Thumb part yields null, which unsubscribes any previous thumb.
			Splitter = base.GetTemplateChild("PART_Splitter") as Thumb;
		}
	}
	/// <summary>
	/// Holds the data-field mappings for a resource's name, key and color; all three default to
	/// null.
	/// </summary>
	public sealed class GanttResourceMappings : DevExpress.Mvvm.UI.Native.Freezable<GanttResourceMappings> {
		public static readonly DependencyProperty NameProperty;
		public static readonly DependencyProperty KeyProperty;
		public static readonly DependencyProperty ColorProperty;
		[Description("Specifies a data field from which the GanttControl obtains a resource’s name. This is a dependency property.")]
		public Mapping Name {
			get { return (Mapping)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}
		[Description("Specifies a data field from which the GanttControl obtains a resource’s id. This is a dependency property.")]
		public Mapping Key {
			get { return (Mapping)GetValue(KeyProperty); }
			set { SetValue(KeyProperty, value); }
		}
		[Description("Specifies a data field from which the GanttControl obtains a resource’s color. This is a dependency property.")]
		public Mapping Color {
			get { return (Mapping)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}
		static GanttResourceMappings() {
			Type ownerType = typeof(GanttResourceMappings);
			NameProperty = DependencyProperty.Register("Name", typeof(Mapping), ownerType, new PropertyMetadata(null));
			KeyProperty = DependencyProperty.Register("Key", typeof(Mapping), ownerType, new PropertyMetadata(null));
			ColorProperty = DependencyProperty.Register("Color", typeof(Mapping), ownerType, new PropertyMetadata(null));
		}
	}
	/// <summary>
	/// Holds the data-field mappings that link a task to a resource together with its allocation
	/// percentage; all three default to null.
	/// </summary>
	public sealed class GanttResourceLinkMappings : DevExpress.Mvvm.UI.Native.Freezable<GanttResourceLinkMappings> {
		public static readonly DependencyProperty TaskProperty;
		public static readonly DependencyProperty ResourceProperty;
		public static readonly DependencyProperty AllocationPercentageProperty;
		[Description("Specifies a data field from which the GanttControl obtains a task. This is a dependency property.")]
		public Mapping Task {
			get { return (Mapping)GetValue(TaskProperty); }
			set { SetValue(TaskProperty, value); }
		}
		[Description("Specifies a data field from which the GanttControl obtains a resource. This is a dependency property.")]
		public Mapping Resource {
			get { return (Mapping)GetValue(ResourceProperty); }
			set { SetValue(ResourceProperty, value); }
		}
		[Description("Specifies a data field from which the GanttControl obtains the percentage of time a resource spends on a task. This is a dependency property.")]
		public Mapping AllocationPercentage {
			get { return (Mapping)GetValue(AllocationPercentageProperty); }
			set { SetValue(AllocationPercentageProperty, value); }
		}
		static GanttResourceLinkMappings() {
			Type ownerType = typeof(GanttResourceLinkMappings);
			TaskProperty = DependencyProperty.Register("Task", typeof(Mapping), ownerType, new PropertyMetadata(null));
			ResourceProperty = DependencyProperty.Register("Resource", typeof(Mapping), ownerType, new PropertyMetadata(null));
			AllocationPercentageProperty = DependencyProperty.Register("AllocationPercentage", typeof(Mapping), ownerType, new PropertyMetadata(null));
		}
	}
	/// <summary>
	/// Base for strip lines: a content element holding appearance and timing settings that the view
	/// reads, not a visual drawn by itself.
	/// </summary>
	public abstract class StripLineBase : FrameworkContentElement {
		public static readonly DependencyProperty BackgroundProperty;
		public static readonly DependencyProperty BorderBrushProperty;
		const string RealAppearanceCategory = "Appearance";
		public static readonly DependencyProperty BorderThicknessProperty;
		public static readonly DependencyProperty DurationProperty;
		public static readonly DependencyProperty HideOnZoomProperty;
		public static readonly DependencyProperty ControlStyleProperty;
		public static readonly DependencyProperty PrintControlStyleProperty;
		public static readonly DependencyProperty ToolTipTemplateProperty;
		[Description("Gets or sets the strip line’s background color. This is a dependency property.")]
		[Category(RealAppearanceCategory)]
		public Brush Background {
			get { return (Brush)GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}
		[Description("Gets or sets the strip line’s border color. This is a dependency property.")]
		[Category(RealAppearanceCategory)]
		public Brush BorderBrush {
			get { return (Brush)GetValue(BorderBrushProperty); }
			set { SetValue(BorderBrushProperty, value); }
		}
		static StripLineBase() {
			// Background and BorderBrush reuse Control's properties through AddOwner, so they
			// share identity with them. Of these properties, only Duration has a change callback,
			// and it recomputes the marked intervals.
			DependencyPropertyRegistrator<StripLineBase>.New()
				.AddOwner(ref BackgroundProperty, Control.BackgroundProperty, default(Brush)).Attributes(Attributes.DXDescription, Attributes.Category(RealAppearanceCategory))
				.AddOwner(ref BorderBrushProperty, Control.BorderBrushProperty, default(Brush)).Attributes(Attributes.DXDescription, Attributes.Category(RealAppearanceCategory))
				.Register("BorderThickness", out BorderThicknessProperty, new Thickness()).Attributes(Attributes.DXDescription, Attributes.Category(RealAppearanceCategory))
				.Register("Duration", out DurationProperty, default(TimeSpan), d => d.InvalidateIntervals()).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
				.Register("HideOnZoom", out HideOnZoomProperty, default(TimeSpan?)).Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
				.Register("ControlStyle", out ControlStyleProperty, default(Style)).Attributes(Attributes.DXDescription, Attributes.Category(RealAppearanceCategory))
				.Register("PrintControlStyle", out PrintControlStyleProperty, default(Style)).Attributes(Attributes.DXDescription, Attributes.Category("Appearance Print"))
				.Register("ToolTipTemplate", out ToolTipTemplateProperty, default(DataTemplate)).Attributes(Attributes.DXDescription, Attributes.Category(RealAppearanceCategory));
		}
		/// <summary>
		/// Recomputes the timescale's marked intervals; skipped while the strip line is not
		/// attached to a view.
		/// </summary>
		internal void InvalidateIntervals() {
			if(this.View() != null)
				this.View().TimescaleController.UpdateMarkedTimeIntervals();
		}
		[Description("Gets or sets the thickness of a strip line border (top and bottom values are ignored). This is a dependency property.")]
		[Category(RealAppearanceCategory)]
		public Thickness BorderThickness {
			get { return (Thickness)GetValue(BorderThicknessProperty); }
			set { SetValue(BorderThicknessProperty, value); }
		}
		[Description("Gets or sets the duration of the highlighted time range. This is a dependency property.")]
		[Category("Options Behavior")]
		public TimeSpan Duration {
			get { return (TimeSpan)GetValue(DurationProperty); }
			set { SetValue(DurationProperty, value); }
		}
		[Description("Gets or sets the control zoom level at which the strip line must be hidden. This is a dependency property.")]
		[Category("Options Behavior")]
		public TimeSpan? HideOnZoom {
			get { return (TimeSpan?)GetValue(HideOnZoomProperty); }
			set { SetValue(HideOnZoomProperty, value); }
		}
		[Description("Gets or sets the style applied to the control that is used to render strip lines. This is a dependency property.")]
		[Category(RealAppearanceCategory)]
		public Style ControlStyle {
			get { return (Style)GetValue(ControlStyleProperty); }
			set { SetValue(ControlStyleProperty, value); }
		}
		[Description("Gets or sets the style applied to strip lines in the printed GanttControl. This is a dependency property.")]
		[Category("Appearance Print")]
		public Style PrintControlStyle {
			get { return (Style)GetValue(PrintControlStyleProperty); }
			set { SetValue(PrintControlStyleProperty, value); }
		}
		[Description("Gets or sets the template used to represent a strip line’s tooltip on-screen. This is a dependency property.")]
		[Category(RealAppearanceCategory)]
		public DataTemplate ToolTipTemplate {
			get { return (DataTemplate)GetValue(ToolTipTemplateProperty); }
			set { SetValue(ToolTipTemplateProperty, value); }
		}
	}
	/// <summary>
	/// A list of formattable items written and read as comma-separated text.
	/// </summary>
	public abstract class BaseFormattableList<TItem> : List<TItem> where TItem : IFormattable {
		protected BaseFormattableList() { }
		protected BaseFormattableList(IEnumerable<TItem> collection)
			: base(collection) { }
		/// <summary>
		/// Hidden from designer serialization so only the items, not the list's internal capacity,
		/// are written out.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int Capacity {
			get { return base.Capacity; }
			set { base.Capacity = value; }
		}
		internal static bool TryParse<TList>(string input, out TList result, Func<IEnumerable<TItem>, TList> createList, Func<string, Option<TItem>> parse) where TList : BaseFormattableList<TItem> {
			// Splits the input on commas, trims each part and hands it to parse. A part that
			// yields no value carries state false, and the predicate ok => !ok marks that as the
			// stop condition; createList builds the list from the parsed items. Example: "a, b"
			// gives parts "a" and " b", trimmed to "a" and "b".
			Stated<Boolean, TList> temp =
				input.Split(',')
					.AsEnumerable()
					.WithState(true)
					.SelectUntil((part, ok) => parse(part.Trim()).Match(x => x.WithState(true), () => default(TItem).WithState(false)), ok => !ok, createList);
			// The final state decides both the return value and the output: the built list on
			// success, null on failure. A null input throws from Split before any parsing happens.
			result = temp.State ? temp.Value : null;
			return temp.State;
		}
		public override string ToString() {
			// Joins the items with a bare comma and no spaces; TryParse trims parts, so this
			// output parses back.
			return string.Join(",", this.Select(x => x.ToString()));
		}
		public string ToString(IFormatProvider provider) {
			// Without a provider, falls back to the plain ToString; with one, formats each item
			// with an empty format string.
			return provider != null ? this.ToStringCore(string.Empty, provider) : this.ToString();
		}
		public string ToString(string format, IFormatProvider provider) {
			return this.ToStringCore(format, provider);
		}
		string ToStringCore(string format, IFormatProvider provider) {
			// A custom formatter offered by the provider formats the whole list at once; otherwise
			// each item is formatted with the given format and provider and joined with commas.
			var formatter = provider != null ? provider.GetFormat(typeof(ICustomFormatter)) as ICustomFormatter : null;
			return formatter != null
					   ? formatter.Format(format, this, provider)
					   : string.Join(",", this.Select(x => x.ToString(format, provider)));
		}
		/// <summary>
		/// Lets designers and markup convert between these lists and strings; subclasses supply
		/// ParseList for their item type.
		/// </summary>
		internal abstract class FormattableListTypeConverter : TypeConverter {
			protected abstract BaseFormattableList<TItem> ParseList(string value, System.Globalization.CultureInfo culture);
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
				return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
			}
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
				var str = value as string;
				// Non-string values go to the base converter, which throws NotSupportedException
				// when it cannot convert them.
				return str != null ? this.ParseList(str, culture) : base.ConvertFrom(context, culture, value);
			}
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
				// The culture acts as the format provider, so a null culture produces the plain
				// comma-joined text.
				return destinationType == typeof(string) && value is BaseFormattableList<TItem>
					? ((BaseFormattableList<TItem>)value).ToString(culture)
					: base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
	public sealed class TimeSpanRangeList : BaseFormattableList<TimeSpanRange> {
		public TimeSpanRangeList() { }
		public TimeSpanRangeList(IEnumerable<TimeSpanRange> collection)
			: base(collection) { }
		/// <summary>
		/// Throws FormatException without a message when any part fails to parse.
		/// </summary>
		public static TimeSpanRangeList Parse(string input, System.Globalization.CultureInfo culture) {
			TimeSpanRangeList result;
			if(!TimeSpanRangeList.TryParse(input, culture, out result))
				throw new FormatException();
			return result;
		}
		public static bool TryParse(string input, System.Globalization.CultureInfo culture, out TimeSpanRangeList result) {
			// Adapts TimeSpanRange.TryParse to the Option-returning parser the base method
			// expects, passing the same culture for every part.
			return TryParse(input, out result,
				x => new TimeSpanRangeList(x),
				x => {
					TimeSpanRange y;
					return TimeSpanRange.TryParse(x, culture, out y)
								? y.AsOption()
								: Option<TimeSpanRange>.Empty;
				});
		}
		/// <summary>
		/// Supplies the string-to-list parsing for TimeSpanRangeList by calling Parse, so a bad
		/// string surfaces as a FormatException.
		/// </summary>
		internal class TimeSpanRangeListTypeConverter : FormattableListTypeConverter {
			protected override BaseFormattableList<TimeSpanRange> ParseList(string value, System.Globalization.CultureInfo culture) {
				return TimeSpanRangeList.Parse(value, culture);
			}
		}
	}
}
