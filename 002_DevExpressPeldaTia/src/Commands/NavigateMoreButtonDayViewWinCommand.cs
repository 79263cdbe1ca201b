/*
 * Handles the day view's more button by computing a row time from the target view start and making
 * that time the active DayView's top row.
 */
using System;
using DevExpress.Utils.Commands;
using DevExpress.PeldaTia.Services;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
namespace DevExpress.PeldaTia.Commands {
	public class NavigateMoreButtonDayViewWinCommand : NavigateMoreButtonWinCommand {
		public NavigateMoreButtonDayViewWinCommand(SchedulerControl control, TimeInterval interval, Resource resource, DateTime viewStart)
			: base(control, interval, resource, viewStart) {
		}
		protected internal override void PerformNavigation() {
			InnerDayView dayView = (InnerDayView)InnerControl.ActiveView;
			TimeSpan time = CalcActualTime(dayView, TargetViewStart);
			DayView activeDayView = SchedulerControl.ActiveView as DayView;
			// Scroll animation is turned on only when the view allows it, and this is set before
			// TopRowTime is assigned.
			activeDayView.ShouldAnimatePosition = activeDayView.AllowScrollAnimation;
			activeDayView.TopRowTime = time;
		}
	}
}
