/*
 * Draws marked time intervals as full-height rectangles filled with the control's Background.
 * Replacing the interval collection moves the change subscription from the old collection to the
 * new one. Collection changes and Background changes both trigger a redraw. Hit testing is fixed
 * off, so the control never catches input.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;

namespace DevExpress.Garsator.Gantt {
	public class MarkedTimeControl : Control {
		public static readonly DependencyProperty MarkedTimeIntervalsProperty;

		static MarkedTimeControl() {
			DependencyPropertyRegistrator<MarkedTimeControl>.New()
				.Register(d => d.MarkedTimeIntervals, out MarkedTimeIntervalsProperty, null, 
					(d, o, n) => d.SubscribeIntervalCollectionNotifications(o, n), 
					null)
					.OverrideMetadata(BackgroundProperty, null, null, FrameworkPropertyMetadataOptions.AffectsRender)
					.FixPropertyValue(IsHitTestVisibleProperty, false)
					.OverrideDefaultStyleKey();
		}
		/// <summary>
		/// Unsubscribing the old collection stops its changes from redrawing a control that no
		/// longer shows it.
		/// </summary>
		void SubscribeIntervalCollectionNotifications(INotifyCollectionChanged oldValue, INotifyCollectionChanged newValue) {
			oldValue.Do(x => x.CollectionChanged -= IntervalCollectionChanged);
			newValue.Do(x => x.CollectionChanged += IntervalCollectionChanged);
			InvalidateVisual();
		}
		void IntervalCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			InvalidateVisual();
		}
		protected override void OnRender(DrawingContext drawingContext) {
			// Nothing is drawn while Background is null. Start and End are used directly as x
			// coordinates: Start 10 and End 40 fill x 10 to 40 over the whole rendered height.
			Background.Do(background => MarkedTimeIntervals.ForEach(x => drawingContext.DrawRectangle(background, null, new Rect(new Point(x.Start, 0), new Point(x.End, RenderSize.Height)))));
		}
		public MarkedTimeIntervalCollection MarkedTimeIntervals {
			get { return (MarkedTimeIntervalCollection)GetValue(MarkedTimeIntervalsProperty); }
			set { SetValue(MarkedTimeIntervalsProperty, value); }
		}
	}
}
