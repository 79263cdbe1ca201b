using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;

namespace DevExpress.PeldaTia {
	#region InnerFullWeekView
	/// <summary>The full-week view's logic: the seven days of the week that holds the start date, as day columns.</summary>
	public class InnerFullWeekView : InnerDayView {
		public InnerFullWeekView(IInnerSchedulerViewOwner owner, IFullWeekViewProperties properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.FullWeek; } }
		public override List<TimeInterval> GetVisibleDays() {
			DateTime weekStart = InnerWeekView.GetWeekStart(Control.Start, Control.FirstDayOfWeek);
			return Enumerable.Range(0, 7).Select(i => new TimeInterval(weekStart.AddDays(i), TimeSpan.FromDays(1))).ToList();
		}
	}
	#endregion
	#region InnerWeekView
	/// <summary>The week view's logic: whole weeks of day cells, from the week that holds the start date on.</summary>
	public class InnerWeekView : InnerSchedulerViewBase {
		int weekCount = 1;
		public InnerWeekView(IInnerSchedulerViewOwner owner, IWeekViewProperties properties) : base(owner, properties) {
		}
		/// <summary>For views of whole weeks whose properties are not a week view's (the year view).</summary>
		protected InnerWeekView(IInnerSchedulerViewOwner owner, ISchedulerViewPropertiesBase properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Week; } }
		/// <summary>How many weeks are shown, one row each.</summary>
		public virtual int WeekCount {
			get { return weekCount; }
			set {
				if (value < 1)
					throw new ArgumentOutOfRangeException("value");
				weekCount = value;
				Control.RaiseChanged();
			}
		}
		public static DateTime GetWeekStart(DateTime date, DayOfWeek firstDayOfWeek) {
			return date.Date.AddDays(-(((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7));
		}
		/// <summary>The days of WeekCount weeks, week by week.</summary>
		public override List<TimeInterval> GetVisibleDays() {
			DateTime weekStart = GetWeekStart(Control.Start, Control.FirstDayOfWeek);
			return Enumerable.Range(0, WeekCount * 7).Select(i => new TimeInterval(weekStart.AddDays(i), TimeSpan.FromDays(1))).ToList();
		}
	}
	#endregion
	#region InnerMonthView
	/// <summary>The month view's logic: five weeks at first, from the week that holds the start date.</summary>
	public class InnerMonthView : InnerWeekView {
		public InnerMonthView(IInnerSchedulerViewOwner owner, IMonthViewProperties properties) : base(owner, properties) {
			WeekCount = 5;
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Month; } }
	}
	#endregion
	#region InnerYearView
	/// <summary>The year view's logic: MonthCount months (twelve at first), from the month that holds the start date.</summary>
	public class InnerYearView : InnerWeekView {
		int monthCount = 12;
		DefaultBoolean highlightWeekends = DefaultBoolean.Default;
		DefaultBoolean showOutOfScopeDays = DefaultBoolean.Default;
		public InnerYearView(IInnerSchedulerViewOwner owner, IYearViewProperties properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Year; } }
		/// <summary>How many months are shown, one row each.</summary>
		public int MonthCount {
			get { return monthCount; }
			set {
				if (value < 1)
					throw new ArgumentOutOfRangeException("value");
				monthCount = value;
				Control.RaiseChanged();
			}
		}
		/// <summary>Whether the weekend days are shaded.</summary>
		public DefaultBoolean HighlightWeekends {
			get { return highlightWeekends; }
			set {
				highlightWeekends = value;
				Control.RaiseChanged();
			}
		}
		/// <summary>Whether the days of the months before and after, in the first and last weeks, are shown.</summary>
		public DefaultBoolean ShowOutOfScopeDays {
			get { return showOutOfScopeDays; }
			set {
				showOutOfScopeDays = value;
				Control.RaiseChanged();
			}
		}
		/// <summary>The days of the MonthCount months from the first of the start date's month.</summary>
		public override List<TimeInterval> GetVisibleDays() {
			DateTime start = new DateTime(Control.Start.Year, Control.Start.Month, 1);
			int dayCount = (int)(start.AddMonths(MonthCount) - start).TotalDays;
			return Enumerable.Range(0, dayCount).Select(i => new TimeInterval(start.AddDays(i), TimeSpan.FromDays(1))).ToList();
		}
		/// <summary>The months shown, as GetVisibleMonths gives them.</summary>
		public override TimeIntervalCollection InnerVisibleIntervals { get { return GetVisibleMonths(); } }
		/// <summary>
		/// A span a month: the six weeks from the first day of the week that holds the month's first
		/// day, so that every month lies under the same day-of-week headers.
		/// </summary>
		public FatMonthIntervalCollection GetVisibleMonths() {
			FatMonthIntervalCollection result = new FatMonthIntervalCollection(Control.FirstDayOfWeek);
			DateTime month = new DateTime(Control.Start.Year, Control.Start.Month, 1);
			for (int i = 0; i < MonthCount; i++, month = month.AddMonths(1))
				result.Add(new TimeInterval(month.AddDays(-(((int)month.DayOfWeek - (int)Control.FirstDayOfWeek + 7) % 7)), TimeSpan.FromDays(42)));
			return result;
		}
	}
	#endregion
	#region InnerTimelineView
	/// <summary>
	/// The timeline's logic: its time scales and the cells of the finest enabled one (the base
	/// scale), from the interval that holds the start date on. The view's layout sets how many
	/// cells fit (VisibleIntervalCount).
	/// </summary>
	public class InnerTimelineView : InnerSchedulerViewBase {
		readonly TimeScaleCollection scales = new TimeScaleCollection();
		TimeOfDayInterval workTime = new TimeOfDayInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(17));
		int visibleIntervalCount = 10;
		public InnerTimelineView(IInnerSchedulerViewOwner owner, ITimelineViewProperties properties) : base(owner, properties) {
			scales.Add(new TimeScaleMonth { Enabled = false });
			scales.Add(new TimeScaleWeek { Enabled = false });
			scales.Add(new TimeScaleDay());
			scales.Add(new TimeScaleHour { Enabled = false });
			scales.CollectionChanged += (s, e) => Control.RaiseChanged();
			scales.ScaleChanged += (s, e) => Control.RaiseChanged();
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Timeline; } }
		public TimeScaleCollection Scales { get { return scales; } }
		/// <summary>The enabled, visible scales, coarsest first: the header levels.</summary>
		public TimeScaleCollection ActualScales { get { return scales.GetVisibleEnabledScales(); } }
		/// <summary>The finest of the actual scales; it gives the cells. A day scale when none is enabled.</summary>
		public TimeScale BaseScale {
			get {
				TimeScaleCollection actual = ActualScales;
				return actual.Count > 0 ? actual[actual.Count - 1] : new TimeScaleDay();
			}
		}
		public TimeOfDayInterval WorkTime {
			get { return workTime; }
			set {
				workTime = value ?? new TimeOfDayInterval();
				Control.RaiseChanged();
			}
		}
		/// <summary>How many base-scale cells are shown; the layout sets it from the width the cells get.</summary>
		public int VisibleIntervalCount {
			get { return visibleIntervalCount; }
			set { visibleIntervalCount = Math.Max(1, value); }
		}
		/// <summary>The base-scale cells last populated (see GetVisibleIntervals).</summary>
		public new TimeScaleIntervalCollection InnerVisibleIntervals { get; private set; }
		/// <summary>The base-scale cells shown from the start date on, as PopulateVisibleIntervalsCore finds them.</summary>
		public TimeScaleIntervalCollection GetVisibleIntervals() {
			InnerVisibleIntervals = new TimeScaleIntervalCollection(BaseScale);
			PopulateVisibleIntervalsCore(Control.Start);
			return InnerVisibleIntervals;
		}
		/// <summary>Fills InnerVisibleIntervals with VisibleIntervalCount visible cells from the one holding the date.</summary>
		protected internal virtual void PopulateVisibleIntervalsCore(DateTime date) {
			InnerVisibleIntervals.Populate(date, VisibleIntervalCount);
		}
		/// <summary>The cells shown (named for the base member; a timeline cell need not be a day).</summary>
		public override List<TimeInterval> GetVisibleDays() {
			return GetVisibleIntervals().ToList();
		}
	}
	#endregion
	#region InnerGanttView
	/// <summary>The Gantt view's logic: a timeline whose appointments show their dependencies.</summary>
	public class InnerGanttView : InnerTimelineView {
		public InnerGanttView(IInnerSchedulerViewOwner owner, IGanttViewProperties properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Gantt; } }
	}
	#endregion
}
