using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Utils;

namespace DevExpress.PeldaTia {
	#region TimeScale
	/// <summary>
	/// One level of the timeline's time axis (hours, days, weeks...): how a date is rounded down to
	/// the start of its interval, the next and previous interval starts, which interval starts are
	/// shown, and how wide a cell of the level is drawn. Enabled scales make the view's header levels;
	/// the finest of them gives the cells.
	/// </summary>
	public abstract class TimeScale {
		bool enabled = true;
		bool visible = true;
		int width = 60;
		string displayName;
		string menuCaption;
		public bool Enabled { get { return enabled; } set { enabled = value; RaiseChanged(); } }
		public bool Visible { get { return visible; } set { visible = value; RaiseChanged(); } }
		/// <summary>The width of one cell of this scale, in pixels.</summary>
		public int Width {
			get { return width; }
			set {
				if (value < 1)
					throw new ArgumentOutOfRangeException("value");
				width = value;
				RaiseChanged();
			}
		}
		/// <summary>Raised when Enabled, Visible or Width changes, so that the view is laid out again.</summary>
		public event EventHandler Changed;
		void RaiseChanged() {
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
		public string DisplayName { get { return displayName ?? DefaultDisplayName; } set { displayName = value; } }
		public string MenuCaption { get { return menuCaption ?? DefaultMenuCaption; } set { menuCaption = value; } }
		protected internal virtual string DefaultDisplayName { get { return GetType().Name; } }
		protected internal virtual string DefaultMenuCaption { get { return DefaultDisplayName; } }
		/// <summary>The nominal length of an interval of the scale; finer scales sort first.</summary>
		protected internal abstract TimeSpan SortingWeight { get; }
		/// <summary>The start of the interval that holds the date.</summary>
		public abstract DateTime Floor(DateTime date);
		/// <summary>The date itself when it starts an interval, else the start of the next one.</summary>
		public virtual DateTime Ceil(DateTime date) {
			DateTime floor = Floor(date);
			return floor == date ? date : GetNextDate(floor);
		}
		public abstract DateTime GetNextDate(DateTime date);
		public abstract DateTime GetPrevDate(DateTime date);
		/// <summary>Whether the interval starting at the date is shown; all are, unless a scale hides some (work days, work hours).</summary>
		public virtual bool IsDateVisible(DateTime date) {
			return true;
		}
		/// <summary>The caption of the header over the interval starting at the date.</summary>
		public virtual string FormatCaption(DateTime start, DateTime end) {
			return start.ToString("d", CultureInfo.CurrentCulture);
		}
	}
	#endregion
	#region TimeScaleFixedInterval
	/// <summary>A scale of intervals of one fixed length, counted from midnight of 1 January of year 1.</summary>
	public class TimeScaleFixedInterval : TimeScale {
		readonly TimeSpan value;
		public TimeScaleFixedInterval(TimeSpan value) {
			if (value <= TimeSpan.Zero)
				throw new ArgumentOutOfRangeException("value");
			this.value = value;
		}
		public TimeSpan Value { get { return value; } }
		protected internal override TimeSpan SortingWeight { get { return value; } }
		public override DateTime Floor(DateTime date) {
			return new DateTime(date.Ticks / value.Ticks * value.Ticks, date.Kind);
		}
		public override DateTime GetNextDate(DateTime date) {
			return date + value;
		}
		public override DateTime GetPrevDate(DateTime date) {
			return date - value;
		}
		public override string FormatCaption(DateTime start, DateTime end) {
			return value < TimeSpan.FromDays(1) ? start.ToString("t", CultureInfo.CurrentCulture) : base.FormatCaption(start, end);
		}
	}
	#endregion
	#region TimeScaleHour
	public class TimeScaleHour : TimeScaleFixedInterval {
		public TimeScaleHour() : base(TimeSpan.FromHours(1)) {
		}
		protected internal override string DefaultDisplayName { get { return "Hour"; } }
	}
	#endregion
	#region TimeScaleDay
	public class TimeScaleDay : TimeScaleFixedInterval {
		public TimeScaleDay() : base(TimeSpan.FromDays(1)) {
		}
		protected internal override string DefaultDisplayName { get { return "Day"; } }
		public override string FormatCaption(DateTime start, DateTime end) {
			return start.ToString("ddd d", CultureInfo.CurrentCulture);
		}
	}
	#endregion
	#region TimeScaleWeek
	/// <summary>Weeks starting on FirstDayOfWeek.</summary>
	public class TimeScaleWeek : TimeScale {
		public TimeScaleWeek() {
			FirstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
		}
		public DayOfWeek FirstDayOfWeek { get; set; }
		protected internal override string DefaultDisplayName { get { return "Week"; } }
		protected internal override TimeSpan SortingWeight { get { return TimeSpan.FromDays(7); } }
		public override DateTime Floor(DateTime date) {
			return date.Date.AddDays(-(((int)date.DayOfWeek - (int)FirstDayOfWeek + 7) % 7));
		}
		public override DateTime GetNextDate(DateTime date) {
			return date.AddDays(7);
		}
		public override DateTime GetPrevDate(DateTime date) {
			return date.AddDays(-7);
		}
	}
	#endregion
	#region TimeScaleMonth
	public class TimeScaleMonth : TimeScale {
		protected internal override string DefaultDisplayName { get { return "Month"; } }
		protected internal override TimeSpan SortingWeight { get { return TimeSpan.FromDays(30); } }
		public override DateTime Floor(DateTime date) {
			return new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind);
		}
		public override DateTime GetNextDate(DateTime date) {
			return date.AddMonths(1);
		}
		public override DateTime GetPrevDate(DateTime date) {
			return date.AddMonths(-1);
		}
		public override string FormatCaption(DateTime start, DateTime end) {
			return start.ToString("Y", CultureInfo.CurrentCulture);
		}
	}
	#endregion
	#region TimeScaleCollection
	/// <summary>The scales of a timeline; enabled and visible ones, coarsest first, make its header levels.</summary>
	public class TimeScaleCollection : NotificationCollection<TimeScale> {
		public TimeScaleCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
		/// <summary>Raised when a scale of the collection changes its settings.</summary>
		public event EventHandler ScaleChanged;
		protected override void OnInsertComplete(int index, TimeScale value) {
			value.Changed += OnScaleChanged;
			base.OnInsertComplete(index, value);
		}
		protected override void OnRemoveComplete(int index, TimeScale value) {
			value.Changed -= OnScaleChanged;
			base.OnRemoveComplete(index, value);
		}
		protected override bool OnClear() {
			if (!base.OnClear())
				return false;
			foreach (TimeScale scale in this)
				scale.Changed -= OnScaleChanged;
			return true;
		}
		void OnScaleChanged(object sender, EventArgs e) {
			if (ScaleChanged != null)
				ScaleChanged(this, EventArgs.Empty);
		}
		public TimeScaleCollection GetVisibleEnabledScales() {
			TimeScaleCollection result = new TimeScaleCollection();
			result.AddRange(this.Where(x => x.Enabled && x.Visible).OrderByDescending(x => x.SortingWeight));
			return result;
		}
	}
	#endregion
	#region TimeScaleLevelsCalculator
	/// <summary>Works out the cells of a timeline's levels of scales.</summary>
	public class TimeScaleLevelsCalculator {
		/// <summary>
		/// The count cells of the base level (the finest of the actual scales, the finest enabled
		/// scale when none is actual) that the base scale shows from the given date on.
		/// </summary>
		public TimeIntervalCollection CalculateBaseLevelIntervals(TimeScaleCollection scales, TimeScaleCollection actualScales, DateTime start, int count) {
			TimeScale baseScale = actualScales.Count > 0 ? actualScales[actualScales.Count - 1] : scales.Where(x => x.Enabled).OrderBy(x => x.SortingWeight).First();
			TimeScaleIntervalCollection intervals = new TimeScaleIntervalCollection(baseScale);
			intervals.Populate(start, count);
			TimeIntervalCollection result = new TimeIntervalCollection();
			result.AddRange(intervals);
			return result;
		}
	}
	#endregion
	#region TimeScaleIntervalCollection
	/// <summary>Intervals of one scale, one after another.</summary>
	public class TimeScaleIntervalCollection : TimeIntervalCollection {
		public TimeScaleIntervalCollection(TimeScale scale) {
			Guard.ArgumentNotNull(scale, "scale");
			Scale = scale;
		}
		public TimeScale Scale { get; private set; }
		/// <summary>
		/// Fills the collection with count visible intervals of the scale from the one holding start on;
		/// intervals the scale hides (IsDateVisible) are passed over.
		/// </summary>
		public void Populate(DateTime start, int count) {
			Clear();
			DateTime date = Scale.Floor(start);
			for (int guard = 0; Count < count && guard < count * 1000; guard++) {
				DateTime next = Scale.GetNextDate(date);
				if (Scale.IsDateVisible(date))
					Add(new TimeInterval(date, next));
				date = next;
			}
		}
	}
	#endregion
}
