/*
 * Shows one strip line interval on the timeline. Setting StripLineRange copies its start, end and
 * duration into read-only properties and triggers a remeasure and a parent arrange. Offset changes
 * trigger only a parent arrange. MeasureOverride takes its width from the StripLineInterval in the
 * DataContext. Mouse enter and leave are forwarded to the containing StripLinesControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
namespace DevExpress.Garsator.Gantt {
	public class StripLineControl : ContentControl {
		static StripLineControl() {
			DependencyPropertyRegistrator<StripLineControl>.New()
				.OverrideDefaultStyleKey()
				.Register(x => x.Offset, out OffsetProperty, 0.0, FrameworkPropertyMetadataOptions.AffectsParentArrange)
				.Register(x => x.StripLine, out StripLineProperty, defaultValue: null)
				.Register(x => x.StripLineRange, out StripLineRangeProperty, default(DateTimeRange), x => x.OnStripLineRangeChanged(), FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange)
				.RegisterReadOnly(x => x.StripLineStart, out StripLineStartPropertyKey, out StripLineStartProperty, default(DateTime))
				.RegisterReadOnly(x => x.StripLineEnd, out StripLineEndPropertyKey, out StripLineEndProperty, default(DateTime))
				.RegisterReadOnly(x => x.StripLineDuration, out StripLineDurationPropertyKey, out StripLineDurationProperty, default(TimeSpan))
				;
		}
		public StripLineControl() {
			// Marks each instance as row-transparent for GanttView hit testing.
			GanttView.SetHitTestVisibility(this, GanttViewHitTestVisibility.RowTransparent);
		}
		/// <summary>
		/// Direct cast: a non-null DataContext of another type throws here, while null gives a null
		/// interval.
		/// </summary>
		internal StripLineInterval Interval { get { return (StripLineInterval)DataContext; } }
		void OnStripLineRangeChanged() {
			// Exposes each part of the range as its own property.
			StripLineStart = StripLineRange.Start;
			StripLineEnd = StripLineRange.End;
			StripLineDuration = StripLineRange.Duration;
		}
		protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint) {
			var result = base.MeasureOverride(constraint);
			if(Interval != null) {
				// Only the width is overridden; the height stays as measured. Without an interval,
				// the measured size is returned unchanged.
				result.Width = Interval.Width;
			}
			return result;
		}
		/// <summary>
		/// The items control that generated this container, or null when the control is not an item
		/// container. The direct cast throws for an owner that is not a StripLinesControl.
		/// </summary>
		StripLinesControl Owner { get { return (StripLinesControl)ItemsControl.ItemsControlFromItemContainer(this); } }
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseEnter(e);
			// Requires an owning StripLinesControl, since Owner is used here without a null check.
			Owner.OnMouseEnter(this);
		}
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
			// Notifies the owner before the base handler runs, and only when an owner is found.
			if(Owner != null)
				Owner.OnMouseLeave(this);
			base.OnMouseLeave(e);
		}
		public double Offset {
			get { return (double)GetValue(OffsetProperty); }
			set { SetValue(OffsetProperty, value); }
		}
		public DevExpress.Garsator.Gantt.StripLineBase StripLine {
			get { return (DevExpress.Garsator.Gantt.StripLineBase)GetValue(StripLineProperty); }
			set { SetValue(StripLineProperty, value); }
		}
		public DateTimeRange StripLineRange {
			get { return (DateTimeRange)GetValue(StripLineRangeProperty); }
			set { SetValue(StripLineRangeProperty, value); }
		}
		public DateTime StripLineStart {
			get { return (DateTime)GetValue(StripLineStartProperty); }
			private set { SetValue(StripLineStartPropertyKey, value); }
		}
		public DateTime StripLineEnd {
			get { return (DateTime)GetValue(StripLineEndProperty); }
			private set { SetValue(StripLineEndPropertyKey, value); }
		}
		public TimeSpan StripLineDuration {
			get { return (TimeSpan)GetValue(StripLineDurationProperty); }
			private set { SetValue(StripLineDurationPropertyKey, value); }
		}
		public static readonly DependencyProperty OffsetProperty;
		public static readonly DependencyProperty StripLineProperty;
		public static readonly DependencyProperty StripLineRangeProperty;
		public static readonly DependencyProperty StripLineStartProperty;
		static readonly DependencyPropertyKey StripLineStartPropertyKey;
		public static readonly DependencyProperty StripLineEndProperty;
		static readonly DependencyPropertyKey StripLineEndPropertyKey;
		public static readonly DependencyProperty StripLineDurationProperty;
		static readonly DependencyPropertyKey StripLineDurationPropertyKey;
	}
}
