/*
 * Draws background stripes behind printed Gantt rows. OnRender walks Rows from top to bottom and,
 * for each row that contains a print Gantt row control, fills a full-width rectangle with that
 * control's background at the row's offset and height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Core.Native;

namespace DevExpress.Garsator.Gantt.Native {
	public class RowsPrintBackgroundControl : FrameworkElement {
		public static readonly DependencyProperty RowsProperty;

		static RowsPrintBackgroundControl() {
			DependencyPropertyRegistrator<RowsPrintBackgroundControl>.New()
				.Register("Rows", out RowsProperty, (List<ContentControl>)null);
		}

		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			var top = 0d;
			foreach(var row in Rows) {
				var rowControl = row.FindElementByType<PrintGanttRowControl>();
				if(rowControl != null)
					drawingContext.DrawRectangle(rowControl.Background, null, new Rect(0, top, RenderSize.Width, row.ActualHeight));
				// The offset advances even for rows without a Gantt control, so later stripes stay
				// aligned.
				top += row.ActualHeight;
			}
		}

		public List<ContentControl> Rows {
			get { return (List<ContentControl>)GetValue(RowsProperty); }
			set { SetValue(RowsProperty, value); }
		}
	}
}
