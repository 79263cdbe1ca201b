/*
 * Holds the per-row print settings for the Gantt chart part of a printed tree list row: the row
 * and timescale header templates, the first date and width of the printed chart, and the border
 * thickness of the Gantt part. Each setter is internal and raises a property change notification
 * only when the new value differs from the stored one, so bound print templates are not notified
 * redundantly.
 */
using System;
using System.Windows;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt.Native {
	public sealed class GanttPrintRowInfo : TreeListPrintRowInfo {
		DataTemplate additionalElementTemplate;
		DataTemplate additionalElementHeaderTemplate;
		DateTime firstVisibleDate;
		double chartWidth;
		Thickness ganttRowBorderThickness;
		public override DataTemplate AdditionalElementTemplate {
			get { return additionalElementTemplate; }
			internal set {
				if(additionalElementTemplate != value) {
					additionalElementTemplate = value;
					OnPropertyChanged("AdditionalElementTemplate");
				}
			}
		}
		public override DataTemplate AdditionalElementHeaderTemplate {
			get { return additionalElementHeaderTemplate; }
			internal set {
				if(additionalElementHeaderTemplate != value) {
					additionalElementHeaderTemplate = value;
					OnPropertyChanged("AdditionalElementHeaderTemplate");
				}
			}
		}
		public DateTime FirstVisibleDate {
			get { return firstVisibleDate; }
			internal set {
				if(firstVisibleDate != value) {
					firstVisibleDate = value;
					OnPropertyChanged("FirstVisibleDate");
				}
			}
		}
		public double ChartWidth {
			get { return chartWidth; }
			internal set {
				if(chartWidth != value) {
					chartWidth = value;
					OnPropertyChanged("ChartWidth");
				}
			}
		}
		/// <summary>
		/// Set by the page builder from the row's position on the page; the last row placed on a
		/// page gets a forced bottom border.
		/// </summary>
		public Thickness GanttRowBorderThickness {
			get { return ganttRowBorderThickness; }
			internal set {
				if(ganttRowBorderThickness != value) {
					ganttRowBorderThickness = value;
					OnPropertyChanged("GanttRowBorderThickness");
				}
			}
		}
	}
}
