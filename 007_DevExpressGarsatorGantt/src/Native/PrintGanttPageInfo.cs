/*
 * Collects what printing needs to draw the Gantt chart area. PrintWholeGanttInfo.Create computes
 * these values once for the whole chart: the printed width, the first date shown, and the marked
 * intervals and strip lines that fall in that span. Each PrintGanttPageInfo carries its own rows,
 * connectors and grid flag, and reads the shared values through the whole-chart object, so every
 * page built from it shows the same timescale span.
 */
namespace DevExpress.Garsator.Gantt.Native {
	#region Using directives
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	using DevExpress.Data.Helpers;
	using DevExpress.Utils;
	using DevExpress.Garsator.Editors;
	using DevExpress.Garsator.Printing;

	using DateTimeRange = DevExpress.Mvvm.DateTimeRange;
	#endregion
	public sealed class PrintGanttPageInfo : ImmutableObject {
		private readonly PrintWholeGanttInfo ganttPrintInfo;
		/// <summary>
		/// Only ShowGanttArea is copied at construction; the other shared values are read from
		/// ganttPrintInfo on each access.
		/// </summary>
		internal PrintGanttPageInfo(List<ContentControl> rows, List<GanttConnectorData> connectors, PrintWholeGanttInfo ganttPrintInfo, bool showGridElement) {
			Rows = rows;
			ShowGanttArea = ganttPrintInfo.ShowGanttArea;
			Connectors = connectors;
			ShowGridElement = showGridElement;
			this.ganttPrintInfo = ganttPrintInfo;
		}
		public List<ContentControl> Rows { get; }
		public bool ShowGanttArea { get; }
		public MarkedTimeIntervalCollection MarkedTimeIntervals { get { return ganttPrintInfo.MarkedTimeIntervals; } }
		public StripLineIntervalCollection StripLineIntervals { get { return ganttPrintInfo.StripLineIntervals; } }
		public DateTime FirstVisibleDate { get { return ganttPrintInfo.FirstVisibleDate; } }
		public List<GanttConnectorData> Connectors { get; }
		public double ChartWidth { get { return ganttPrintInfo.ChartWidth; } }
		public GanttView View { get { return ganttPrintInfo.View; } }
		public bool ShowGridElement { get; }
	}
	internal sealed class PrintWholeGanttInfo {
		public static PrintWholeGanttInfo Create(GanttView view) {
			double chartWidth = view.NavigationController.CalculateGanttAreaPrintWidth();
			DateTime firstVisibleDate = view.NavigationController.CalculateGanttAreaPrintFirstVisibleDate();
			var markedTimeIntervals = new MarkedTimeIntervalCollection();
			var stripLineIntervals = new StripLineIntervalCollection();
			// The range ends at the date that lies chartWidth screen units after the first date,
			// so the collections filled below cover exactly the printed width.
			var ganttRange = new DateTimeRange(firstVisibleDate,
				GanttViewDurationCalculatorActions.AddScreenOffset(view, firstVisibleDate, chartWidth));
			view.TimescaleController.UpdateMarkedTimeIntervals(markedTimeIntervals, ganttRange);
			view.TimescaleController.UpdateStripLines(stripLineIntervals, ganttRange);
			return new PrintWholeGanttInfo(view, chartWidth, firstVisibleDate, markedTimeIntervals, stripLineIntervals);
		}
		public double ChartWidth { get; }
		public MarkedTimeIntervalCollection MarkedTimeIntervals { get; }
		public StripLineIntervalCollection StripLineIntervals { get; }
		public DateTime FirstVisibleDate { get; }
		public bool ShowGanttArea { get; }
		public GanttView View { get; }
		PrintWholeGanttInfo(GanttView view, double chartWidth, DateTime firstVisibleDate,
			MarkedTimeIntervalCollection markedTimeIntervals, StripLineIntervalCollection stripLineIntervals) {
			View = view;
			ChartWidth = chartWidth;
			FirstVisibleDate = firstVisibleDate;
			// The chart area prints for every print area except the tree list alone.
			ShowGanttArea = view.PrintArea != PrintArea.TreeList;
			MarkedTimeIntervals = markedTimeIntervals;
			StripLineIntervals = stripLineIntervals;
		}
	}
	#region PrintGanttVisualTreeWalker
	sealed class PrintGanttVisualTreeWalker : IVisualTreeWalker {
		public int GetChildrenCount(DependencyObject reference) {
			// Reports no children for elements whose export target type is Panel, so a walk does
			// not descend into them; other elements expose their normal visual children.
			return ExportSettings.GetTargetType(reference) != TargetType.Panel ? VisualTreeHelper.GetChildrenCount(reference) : 0;
		}
		public DependencyObject GetChild(DependencyObject reference, int childIndex) {
			return VisualTreeHelper.GetChild(reference, childIndex);
		}
	}
	#endregion
}
