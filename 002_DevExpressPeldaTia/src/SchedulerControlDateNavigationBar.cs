using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	/// <summary>The panel a date navigation bar shows: bound to the scheduler, it says its best size and lays itself out from the bar's view info.</summary>
	public interface ISchedulerDateNavigationBarPanel {
		SchedulerControl SchedulerControl { get; set; }
		Size CalcBestSize();
		void Recalculate(DateNavigationBarViewInfo viewInfo);
	}
	public partial class SchedulerControl {
		SchedulerDateNavigationBar dateNavigationBar;
		DateNavigationBarLayoutCalculator dateNavigationBarLayoutCalculator;
		DateNavigationBarViewInfo dateNavigationBarViewInfo;
		/// <summary>
		/// The bar above the views that shows the visible dates with back, forward and today buttons (none
		/// until one made for this control is set): its panel becomes a child of the control, and a change of
		/// its settings lays the control out anew.
		/// </summary>
		[Category("Scheduler"), DefaultValue(null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SchedulerDateNavigationBar DateNavigationBar {
			get { return dateNavigationBar; }
			set {
				if (dateNavigationBar == value)
					return;
				if (dateNavigationBar != null) {
					dateNavigationBar.PropertyChanged -= OnDateNavigationBarPropertyChanged;
					((IDisposable)dateNavigationBar).Dispose();
				}
				dateNavigationBar = value;
				dateNavigationBarViewInfo = null;
				dateNavigationBarLayoutCalculator = null;
				if (dateNavigationBar != null) {
					dateNavigationBarLayoutCalculator = new DateNavigationBarLayoutCalculator(dateNavigationBar);
					((ISchedulerDateNavigationBar)dateNavigationBar).AttachToOwner();
					dateNavigationBar.PropertyChanged += OnDateNavigationBarPropertyChanged;
				}
				layoutValid = false;
				Invalidate();
			}
		}
		/// <summary>The component the control's menus and popups are shown through (a bar manager); null when the control makes its own.</summary>
		[Category("Scheduler"), DefaultValue(null)]
		public IDXMenuManager MenuManager { get; set; }
		/// <summary>Raised when the date navigation bar's caption is made; a handler may replace it.</summary>
		public event EventHandler<CustomizeDateNavigationBarCaptionEventArgs> CustomizeDateNavigationBarCaption;
		void OnDateNavigationBarPropertyChanged(object sender, PropertyChangedEventArgs e) {
			layoutValid = false;
			Invalidate();
		}
		/// <summary>Lays the date navigation bar out at the top of the client area for the active view's visible dates and applies the layout to its panel.</summary>
		void CalcDateNavigationBarLayout() {
			if (dateNavigationBar == null)
				return;
			TimeInterval interval = ActiveView.GetVisibleIntervals().Interval;
			dateNavigationBarViewInfo = dateNavigationBarLayoutCalculator.CalculateLayout(ClientRectangle, interval, PaintStyle.CreateDateNavigationBarPainter(), ActiveView);
			EventHandler<CustomizeDateNavigationBarCaptionEventArgs> handler = CustomizeDateNavigationBarCaption;
			if (handler != null && dateNavigationBarViewInfo.Visible) {
				CustomizeDateNavigationBarCaptionEventArgs args = new CustomizeDateNavigationBarCaptionEventArgs(dateNavigationBarViewInfo, interval);
				handler(this, args);
				dateNavigationBarViewInfo.Caption = args.Caption;
			}
			((ISchedulerDateNavigationBar)dateNavigationBar).ApplyLayout(dateNavigationBarViewInfo);
		}
		/// <summary>Draws the line under the date navigation bar along the laid-out view.</summary>
		void PaintDateNavigationBar(GraphicsCache cache) {
			if (dateNavigationBarViewInfo == null)
				return;
			dateNavigationBarViewInfo.CalculateBottomLineBounds(ActiveView.ViewInfo, Rectangle.Empty);
			PaintStyle.CreateDateNavigationBarPainter().Draw(cache, dateNavigationBarViewInfo);
		}
	}
}
namespace DevExpress.PeldaTia {
	public partial class InnerSchedulerControl {
		/// <summary>The client-time days of the interval that hold appointments of the given resources (of any where resources is null), for the calendar asking to show bold.</summary>
		public IList<DateTime> GetAppointmentTreeFilteredAppointments(TimeInterval interval, ResourceBaseCollection resources, DateNavigatorBase calendar) {
			AppointmentResourcesMatchFilter filter = CreateAppointmentResourcesMatchFilter(resources);
			SortedSet<DateTime> days = new SortedSet<DateTime>();
			foreach (Appointment appointment in GetAppointments(interval)) {
				if (!filter.IsEmpty && !filter.Calculate(appointment))
					continue;
				TimeInterval clientInterval = TimeZoneHelper.ToClientTime(new TimeInterval(appointment.Start, appointment.End));
				DateTime day = clientInterval.Start.Date;
				do {
					if (day >= interval.Start && day < interval.End)
						days.Add(day);
					day = day.AddDays(1);
				} while (day < clientInterval.End);
			}
			return new List<DateTime>(days);
		}
	}
}
