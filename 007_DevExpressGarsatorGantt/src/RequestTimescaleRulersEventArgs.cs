/*
 * Event data for a routed event raised from a GanttView to request timescale rulers for a given
 * zoom. Handlers may replace the ruler list and both nonworking visibilities. The zoom is
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Windows;
namespace DevExpress.Garsator.Gantt {
	public sealed class RequestTimescaleRulersEventArgs : RoutedEventArgs {
		public List<TimescaleRuler> TimescaleRulers { get; set; }
		public Visibility NonworkingDayVisibility { get; set; }
		public Visibility NonworkingTimeVisibility { get; set; }
		public TimeSpan Zoom { get; }
		internal RequestTimescaleRulersEventArgs(GanttView source, List<TimescaleRuler> timescaleRulers, Visibility nonworkingDayVisibility, Visibility nonworkingTimeVisibility, TimeSpan zoom)
			: base(GanttView.RequestTimescaleRulersEvent, source) {
			TimescaleRulers = timescaleRulers;
			NonworkingDayVisibility = nonworkingDayVisibility;
			NonworkingTimeVisibility = nonworkingTimeVisibility;
			Zoom = zoom;
		}
	}
}
