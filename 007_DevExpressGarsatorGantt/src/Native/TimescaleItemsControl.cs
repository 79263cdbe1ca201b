/*
 * Generates a TimescaleRulerControl container for each item unless the item already is one. Each
 * ruler's Timescale is bound to its own DataContext, and its StartDate to the templated-parent
 * TimescaleControl. Both bindings are cleared when the container is released.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Garsator.Gantt.Native {
	public class TimescaleItemsControl : ItemsControl {
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			var timescaleControl = TemplatedParent as TimescaleControl;
			base.PrepareContainerForItemOverride(element, item);
			var ruler = element as TimescaleRulerControl;
			if (ruler == null) return;
			// Binding to the ruler's own DataContext lets whatever object sits there supply the
			// timescale.
			ruler.SetBinding(TimescaleRulerControl.TimescaleProperty, new Binding("DataContext") { Source = ruler });
			ruler.SetBinding(TimescaleRulerControl.StartDateProperty, new Binding("StartDate") { Source = timescaleControl });
		}
		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			BindingOperations.ClearBinding(element, TimescaleRulerControl.StartDateProperty);
			BindingOperations.ClearBinding(element, TimescaleRulerControl.TimescaleProperty);
			base.ClearContainerForItemOverride(element, item);
		}
		protected override DependencyObject GetContainerForItemOverride() {
			return new TimescaleRulerControl();
		}
		/// <summary>
		/// Items that are already rulers serve as their own containers and still get the bindings
		/// in PrepareContainerForItemOverride.
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is TimescaleRulerControl;
		}
	}
}
