/*
 * Strip-line types for the Gantt view, plus the collection that holds them. StripLineCollection
 * mirrors its membership into the owning view, calling AddChild after an insertion and RemoveChild
 * before a removal or a clear. StripLineRule places lines by a recurrence and a start offset,
 * StripLine by a start date plus the base Duration, and CurrentDateTimeStripLine by the current
 * local time. Changing any registered placement property calls InvalidateIntervals.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
namespace DevExpress.Garsator.Gantt {
	public sealed class StripLineCollection : ObservableCollection<StripLineBase> {
		readonly GanttView View;
		internal StripLineCollection(GanttView view) {
			// The view is required because every insert and removal is forwarded to it.
			GuardHelper.ArgumentNotNull(view, "view");
			View = view;
		}
		protected override void InsertItem(int index, StripLineBase item) {
			// The base insert runs first, so if it throws, the view never receives the child.
			base.InsertItem(index, item);
			((DataViewBase)View).AddChild(item);
		}
		protected override void RemoveItem(int index) {
			// The item is fetched before the base removal, because afterwards the index no longer
			// refers to it.
			StripLineBase item = this[index];
			((DataViewBase)View).RemoveChild(item);
			base.RemoveItem(index);
		}
		protected override void ClearItems() {
			// Items are detached while the list still holds them; after base.ClearItems there
			// would be nothing left to enumerate.
			foreach(StripLineBase item in this)
				((DataViewBase)View).RemoveChild(item);
			base.ClearItems();
		}
	}
	[ContentProperty("Recurrence")]
	public sealed class StripLineRule : StripLineBase {
		public static readonly DependencyProperty RecurrenceProperty;
		public static readonly DependencyProperty StartOffsetProperty;
		[System.ComponentModel.Description("Gets or sets the strip line rule recurrence (weekly, daily, etc.). This is a dependency property.")]
		[System.ComponentModel.Category("Options Behavior")]
		public RecurrenceBase Recurrence {
			get => (RecurrenceBase)GetValue(RecurrenceProperty);
			set => SetValue(RecurrenceProperty, value);
		}
		[System.ComponentModel.Description("Gets or sets the strip line rule start offset. This is a dependency property.")]
		[System.ComponentModel.Category("Options Behavior")]
		public System.TimeSpan StartOffset {
			get => (System.TimeSpan)GetValue(StartOffsetProperty);
			set => SetValue(StartOffsetProperty, value);
		}
		static StripLineRule() {
			// Both properties call InvalidateIntervals when they change. Recurrence defaults to
			// null and StartOffset to TimeSpan.Zero.
			DependencyPropertyRegistrator<StripLineRule>.New()
				.OverrideDefaultStyleKey()
				.Register<RecurrenceBase>(nameof(Recurrence), out RecurrenceProperty, null, x => x.InvalidateIntervals())
				.Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"))
				.Register(nameof(StartOffset), out StartOffsetProperty, default(System.TimeSpan), x => x.InvalidateIntervals())
				.Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"));
		}
	}
	public sealed class StripLine : StripLineBase {
		public static readonly DependencyProperty StartDateProperty;
		/// <summary>
		/// EndDate is derived on each read; for example, a one-hour Duration gives an EndDate one
		/// hour after StartDate.
		/// </summary>
		public System.DateTime EndDate => StartDate + Duration;
		[System.ComponentModel.Description("Gets or sets the strip line’s start date. This is a dependency property.")]
		[System.ComponentModel.Category("Options Behavior")]
		public System.DateTime StartDate {
			get => (System.DateTime)GetValue(StartDateProperty);
			set => SetValue(StartDateProperty, value);
		}
		static StripLine() {
			// StartDate defaults to default(DateTime), and a change calls InvalidateIntervals.
			DependencyPropertyRegistrator<StripLine>.New()
				.OverrideDefaultStyleKey()
				.Register(nameof(StartDate), out StartDateProperty, default(System.DateTime), x => x.InvalidateIntervals())
				.Attributes(Attributes.DXDescription, Attributes.Category("Options Behavior"));
		}
	}
	public sealed class CurrentDateTimeStripLine : StripLineBase {
		static CurrentDateTimeStripLine() {
			// FixPropertyValue is given TimeSpan.Zero for Duration and null for HideOnZoom.
			DependencyPropertyRegistrator<CurrentDateTimeStripLine>.New()
				.OverrideDefaultStyleKey()
				.FixPropertyValue(DurationProperty, System.TimeSpan.Zero)
				.FixPropertyValue(HideOnZoomProperty, null);
		}
		/// <summary>
		/// Reads the clock on every call and returns local time rather than UTC.
		/// </summary>
		internal System.DateTime GetCurrentDateTime() {
			return System.DateTime.Now;
		}
	}
}
