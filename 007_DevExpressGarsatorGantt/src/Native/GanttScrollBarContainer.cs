/*
 * Templated control that holds the chart's scroll bar. Code that needs the bar before the template
 * exists registers one Attach action, which OnApplyTemplate runs once with the found
 * PART_ScrollBar and then drops. Changing VerticalScrollBarVisibility makes the owning view
 * recompute the chart width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;

namespace DevExpress.Garsator.Gantt.Native {
	public class GanttScrollBarContainer : Control {
		static GanttScrollBarContainer() {
			DependencyPropertyRegistrator<GanttScrollBarContainer>.New()
				.Register("VerticalScrollBarVisibility", out VerticalScrollBarVisibilityProperty, Visibility.Visible,
					x => x.View()?.OnChartWidthChanged())
				.OverrideDefaultStyleKey();
		}
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			scrollBar = GetTemplateChild("PART_ScrollBar") as ScrollBar;
			// Only the latest Attach call is kept, and it runs once; if PART_ScrollBar is missing,
			// the action receives null.
			attachAction?.Invoke(scrollBar);
			attachAction = null;
		}
		internal void Update(Action<ScrollBar> updateAction) {
			// Before the template is applied scrollBar is null, so the update is skipped.
			scrollBar.Do(x => updateAction(x));
		}
		internal void Attach(Action<ScrollBar> attachAction) {
			this.attachAction = attachAction;
		}
		ScrollBar scrollBar;
		Action<ScrollBar> attachAction;

		#region dependency properties
		public static readonly DependencyProperty VerticalScrollBarVisibilityProperty;

		public Visibility VerticalScrollBarVisibility {
			get { return (Visibility)GetValue(VerticalScrollBarVisibilityProperty); }
			set { SetValue(VerticalScrollBarVisibilityProperty, value); }
		} 
		#endregion
	}
}
