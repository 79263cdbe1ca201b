using System;
using System.ComponentModel;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	#region DayView (layout)
	public partial class DayView {
		/// <summary>Whether appointments of a day or longer are laid down the time cells too, rather than across the all-day area.</summary>
		bool showAllAppointmentsAtTimeCells;
		[DefaultValue(false)]
		public bool ShowAllAppointmentsAtTimeCells {
			get { return showAllAppointmentsAtTimeCells; }
			set {
				if (showAllAppointmentsAtTimeCells == value)
					return;
				showAllAppointmentsAtTimeCells = value;
				Control.InnerControl.RaiseChanged();
			}
		}
		/// <summary>The time of each day the view's columns show: its visible time.</summary>
		[Browsable(false)]
		public TimeOfDayInterval ActualVisibleTime { get { return VisibleTime; } }
		/// <summary>The start of the first day shown.</summary>
		[Browsable(false)]
		public DateTime VisibleStart { get { return GetVisibleIntervals().Start; } }
		/// <summary>The appointments of the columns and of the all-day area, cached per interval and resource.</summary>
		protected override LayoutContextBase CreateLayoutContext() {
			return new DayViewLayoutContext(this);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewPreliminaryLayoutResult
	/// <summary>What the day view's preliminary pass found: its columns and the container of its all-day area.</summary>
	public class DayViewPreliminaryLayoutResult : ViewInfoBasePreliminaryLayoutResult {
		public AllDayAreaScrollContainer AllDayAreaScrollContainer { get; set; } = AllDayAreaScrollContainer.Empty;
	}
	#endregion
	#region SchedulerViewCellContainer
	public partial class SchedulerViewCellContainer {
		/// <summary>How far the container's boxes are moved down from their cells, in pixels; 0 where the cells lie where they are shown.</summary>
		public int ScrollOffset { get; set; }
	}
	#endregion
	#region AppointmentViewInfo
	public partial class AppointmentViewInfo {
		/// <summary>Whether the box casts a shadow.</summary>
		public bool ShowShadow { get; set; }
	}
	#endregion
}
