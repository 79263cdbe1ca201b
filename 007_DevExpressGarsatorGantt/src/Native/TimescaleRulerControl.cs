/*
 * Displays a timescale ruler and collapses itself when it does not apply. It tracks the active
 * data view through ActiveViewProperty metadata and keeps that view only when it is a GanttView.
 * Whenever the view or the Timescale changes, Visibility is recomputed from Timescale.GetIsVisible
 * for that view. The text and tick properties are plain dependency properties with no logic in
 * this class.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;

	using DevExpress.Mvvm.UI.Native;
	using DevExpress.Garsator.Core;
	using DevExpress.Garsator.Core.Native;
	using DevExpress.Garsator.Grid;

	using TextAlignment = System.Windows.TextAlignment;
	using Visibility = System.Windows.Visibility;

	public class TimescaleRulerControl : Control<TimescaleRulerControl> {
		public static readonly System.Windows.DependencyProperty TextAlignmentProperty;
		public static readonly System.Windows.DependencyProperty StartDateProperty;
		public static readonly System.Windows.DependencyProperty TextMarginProperty;
		public static readonly System.Windows.DependencyProperty TimescaleProperty;
		public static readonly System.Windows.DependencyProperty ShowTicksProperty;
		public static readonly System.Windows.DependencyProperty TickBrushProperty;
		public static readonly System.Windows.DependencyProperty TickWidthProperty;
		public static readonly System.Windows.DependencyProperty TickHeightProperty;
		/// <summary>
		/// Holds the active view only when it is a GanttView, otherwise null.
		/// </summary>
		GanttView view;
		public TextAlignment TextAlignment {
			get { return (TextAlignment)GetValue(TextAlignmentProperty); }
			set { SetValue(TextAlignmentProperty, value); }
		}
		public DateTime StartDate {
			get { return (DateTime)GetValue(StartDateProperty); }
			set { SetValue(StartDateProperty, value); }
		}
		public System.Windows.Thickness TextMargin {
			get { return (System.Windows.Thickness)GetValue(TextMarginProperty); }
			set { SetValue(TextMarginProperty, value); }
		}
		public TimescaleRuler Timescale {
			get { return (TimescaleRuler)GetValue(TimescaleProperty); }
			set { SetValue(TimescaleProperty, value); }
		}
		public bool ShowTicks {
			get { return (bool)GetValue(ShowTicksProperty); }
			set { SetValue(ShowTicksProperty, value); }
		}
		public System.Windows.Media.Brush TickBrush {
			get { return (System.Windows.Media.Brush)GetValue(TickBrushProperty); }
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
		/// <summary>
		/// TextAlignment reuses TextBlock's property with a Left default, StartDate shares
		/// TimescaleControl's property, and ShowTicks defaults to true. Overriding the
		/// ActiveViewProperty metadata routes active view changes to OnActiveViewChanged, and a
		/// Timescale change recomputes Visibility.
		/// </summary>
		static TimescaleRulerControl() {
			DependencyPropertyRegistrator<TimescaleRulerControl>.New()
				.AddOwner(ref TextAlignmentProperty, System.Windows.Controls.TextBlock.TextAlignmentProperty, TextAlignment.Left)
				.AddOwner(ref StartDateProperty, TimescaleControl.StartDateProperty)
				.Register(d => d.TextMargin, out TextMarginProperty)
				.Register(d => d.Timescale, out TimescaleProperty, x => x.UpdateVisibility())
				.Register(d => d.ShowTicks, out ShowTicksProperty, true)
				.Register(d => d.TickBrush, out TickBrushProperty)
				.Register(d => d.TickWidth, out TickWidthProperty)
				.Register(d => d.TickHeight, out TickHeightProperty)
				.OverrideMetadata<DataViewBase>(DataControlBase.ActiveViewProperty, (x, a, newValue) => x.OnActiveViewChanged(newValue));
		}
		void OnActiveViewChanged(DataViewBase newValue) {
			view = newValue as GanttView;
			UpdateVisibility();
		}
		void UpdateVisibility() {
			this.Visibility = GetVisibility();
		}
		/// <summary>
		/// Collapsed when there is no Timescale or no Gantt view; otherwise the result of
		/// Timescale.GetIsVisible for the view decides. Within this class the value is recomputed
		/// only when the view or the Timescale changes.
		/// </summary>
		Visibility GetVisibility() {
			if(Timescale == null)
				return Visibility.Collapsed;
			return view != null ? Timescale.GetIsVisible(view).ToVisibility() : Visibility.Collapsed;
		}
	}
}
