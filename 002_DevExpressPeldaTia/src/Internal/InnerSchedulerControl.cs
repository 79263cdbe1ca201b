using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia {
	#region IInnerSchedulerControlOwner
	/// <summary>The control that hosts an inner scheduler control; it repaints when the inner control changes.</summary>
	public interface IInnerSchedulerControlOwner {
		void OnInnerControlChanged();
	}
	#endregion
	#region IInnerSchedulerViewOwner
	/// <summary>The view object that owns an inner view.</summary>
	public interface IInnerSchedulerViewOwner {
		InnerSchedulerControl InnerControl { get; }
		/// <summary>How many resource categories the view shows; the filtered resources' count where it shows none.</summary>
		int FilteredCategoryCount { get; }
	}
	#endregion
	#region TimeOfDayInterval
	/// <summary>A span of the day, such as the visible time 0:00-24:00 or the work time 8:00-17:00.</summary>
	public class TimeOfDayInterval {
		public TimeOfDayInterval() : this(TimeSpan.Zero, TimeSpan.FromDays(1)) {
		}
		public TimeOfDayInterval(TimeSpan start, TimeSpan end) {
			if (end < start)
				throw new ArgumentException("end");
			Start = start;
			End = end;
		}
		public TimeSpan Start { get; private set; }
		public TimeSpan End { get; private set; }
		public TimeSpan Duration { get { return End - Start; } }
		/// <summary>This span on the given day.</summary>
		public TimeInterval ToTimeInterval(DateTime date) {
			return new TimeInterval(date.Date + Start, date.Date + End);
		}
	}
	#endregion
	#region WorkDaysCollection
	/// <summary>The days of the week that are work days; Monday to Friday at first.</summary>
	public class WorkDaysCollection {
		WeekDays weekDays = WeekDays.WorkDays;
		public WeekDays GetWeekDays() {
			return weekDays;
		}
		public void SetWeekDays(WeekDays value) {
			weekDays = value;
		}
		/// <summary>Makes the given days work days too.</summary>
		public void Add(WeekDays value) {
			weekDays |= value;
		}
		public bool IsWorkDay(DateTime date) {
			return (weekDays & RecurrenceInfo.DayOfWeekToWeekDay(date.DayOfWeek)) != 0;
		}
	}
	#endregion
	#region TimeZoneHelper
	/// <summary>
	/// Converts between the storage's operation time zone, in which appointments are kept, and the
	/// client time zone in which the control shows them.
	/// </summary>
	public class TimeZoneHelper {
		public TimeZoneHelper(TimeZoneInfo operationTimeZone, TimeZoneInfo clientTimeZone) {
			OperationTimeZone = operationTimeZone ?? TimeZoneEngine.Local;
			ClientTimeZone = clientTimeZone ?? TimeZoneEngine.Local;
		}
		public TimeZoneInfo OperationTimeZone { get; private set; }
		public TimeZoneInfo ClientTimeZone { get; private set; }
		public DateTime ToClientTime(DateTime dateTime) {
			return TimeZoneEngineBase.ConvertTime(dateTime, OperationTimeZone, ClientTimeZone);
		}
		public DateTime FromClientTime(DateTime dateTime) {
			return TimeZoneEngineBase.ConvertTime(dateTime, ClientTimeZone, OperationTimeZone);
		}
		public TimeInterval ToClientTime(TimeInterval interval) {
			return ToClientTime(interval, false);
		}
		/// <summary>An all-day interval keeps its dates when keepAllDay is set; it is converted otherwise.</summary>
		public TimeInterval ToClientTime(TimeInterval interval, bool keepAllDay) {
			if (keepAllDay && interval.AllDay)
				return interval.Clone();
			return new TimeInterval(ToClientTime(interval.Start), ToClientTime(interval.End));
		}
		public TimeInterval FromClientTime(TimeInterval interval) {
			return new TimeInterval(FromClientTime(interval.Start), FromClientTime(interval.End));
		}
	}
	#endregion
	#region InnerSchedulerControl
	/// <summary>
	/// The scheduler control's core, free of WinForms: the storage it shows (it registers itself as
	/// one of the storage's visual clients and listens to its changes), the start date, the active
	/// view type, the grouping and the views. Changes are reported to the owner, batched between
	/// BeginUpdate and EndUpdate.
	/// </summary>
	public partial class InnerSchedulerControl : IStorageVisualClient, ITimeZoneHost, IDisposable, DevExpress.PeldaTia.Commands.ISchedulerCommandTarget, DevExpress.PeldaTia.Internal.ISchedulerControlChangeTarget {
		readonly IInnerSchedulerControlOwner owner;
		/// <summary>Counts the final layouts of the views, so that what keeps a laid-out state can tell whether it is still the latest.</summary>
		internal int StateIdentity { get; private set; }
		void DevExpress.PeldaTia.Internal.ISchedulerControlChangeTarget.UpdateStateIdentity() {
			StateIdentity++;
		}
		readonly List<InnerSchedulerViewBase> views = new List<InnerSchedulerViewBase>();
		readonly WorkDaysCollection workDays = new WorkDaysCollection();
		ISchedulerStorageBase storage;
		DateTime start = DateTime.Today;
		SchedulerViewType activeViewType = SchedulerViewType.Day;
		SchedulerGroupType groupType = SchedulerGroupType.None;
		TimeZoneInfo clientTimeZone = TimeZoneEngine.Local;
		DayOfWeek firstDayOfWeek = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
		bool changedWhileLocked;
		public InnerSchedulerControl(IInnerSchedulerControlOwner owner) {
			this.owner = owner;
			AddNavigationService();
		}
		readonly System.ComponentModel.Design.ServiceContainer services = new System.ComponentModel.Design.ServiceContainer();
		/// <summary>The control's services; the command factory is made on first request.</summary>
		public object GetService(Type serviceType) {
			if (serviceType == typeof(DevExpress.PeldaTia.Services.ISchedulerCommandFactoryService) && services.GetService(serviceType) == null)
				services.AddService(serviceType, CreateSchedulerCommandFactoryService());
			return services.GetService(serviceType);
		}
		public T GetService<T>() where T : class {
			return GetService(typeof(T)) as T;
		}
		public void AddService(Type serviceType, object service) {
			services.RemoveService(serviceType);
			services.AddService(serviceType, service);
		}
		/// <summary>Commands made on the inner control (a view's own moves) run against it directly.</summary>
		InnerSchedulerControl DevExpress.PeldaTia.Commands.ISchedulerCommandTarget.InnerControl { get { return this; } }
		/// <summary>What commands run against: the hosting control.</summary>
		protected internal virtual DevExpress.PeldaTia.Commands.ISchedulerCommandTarget ISchedulerCommandTarget { get { return owner as DevExpress.PeldaTia.Commands.ISchedulerCommandTarget; } }
		protected virtual object CreateSchedulerCommandFactoryService() {
			return new DevExpress.PeldaTia.Services.SchedulerCommandFactoryService(ISchedulerCommandTarget);
		}
		public IInnerSchedulerControlOwner Owner { get { return owner; } }
		public bool IsDisposed { get; private set; }
		public bool IsUpdateLocked { get { return batchUpdateHelper.IsUpdateLocked; } }
		public WorkDaysCollection WorkDays { get { return workDays; } }
		public IList<InnerSchedulerViewBase> Views { get { return views; } }
		public ISchedulerStorageBase Storage {
			get { return storage; }
			set {
				if (storage == value)
					return;
				UnsubscribeStorageEvents();
				storage = value;
				SubscribeStorageEvents();
				RaiseChanged();
			}
		}
		public DateTime Start {
			get { return start; }
			set {
				if (start == value.Date)
					return;
				start = value.Date;
				RaiseChanged();
			}
		}
		public SchedulerViewType ActiveViewType {
			get { return activeViewType; }
			set {
				if (activeViewType == value)
					return;
				if (!views.Any(v => v.Type == value))
					throw new ArgumentException("The control has no " + value + " view.", "value");
				if (!views.First(v => v.Type == value).Enabled)
					throw new InvalidOperationException("The " + value + " view is not enabled.");
				activeViewType = value;
				RaiseChanged();
			}
		}
		public InnerSchedulerViewBase ActiveView { get { return views.FirstOrDefault(v => v.Type == activeViewType); } }
		/// <summary>The cells selected: their interval and resource.</summary>
		public SchedulerViewSelection Selection { get; } = new SchedulerViewSelection();
		/// <summary>Set by an auto-scroll step: the appointments are to be queried from the storage again for the interval scrolled to.</summary>
		public bool ForceQueryAppointments { get; set; }
		public SchedulerGroupType GroupType {
			get { return groupType; }
			set {
				if (groupType == value)
					return;
				groupType = value;
				RaiseChanged();
			}
		}
		/// <summary>The day weeks start on; the culture's at first.</summary>
		public DayOfWeek FirstDayOfWeek {
			get { return firstDayOfWeek; }
			set {
				if (firstDayOfWeek == value)
					return;
				firstDayOfWeek = value;
				RaiseChanged();
			}
		}
		/// <summary>The time zone the control shows appointments in; the local one at first.</summary>
		public TimeZoneInfo ClientTimeZone {
			get { return clientTimeZone; }
			set {
				clientTimeZone = value ?? TimeZoneEngine.Local;
				RaiseChanged();
			}
		}
		TimeZoneInfo ITimeZoneHost.TimeZone { get { return clientTimeZone; } }
		public TimeZoneHelper TimeZoneHelper {
			get {
				ISupportTimeZoneEngine engine = storage as ISupportTimeZoneEngine;
				TimeZoneInfo operation = engine != null ? engine.TimeZoneEngine.OperationTimeZone : TimeZoneEngine.Local;
				return new TimeZoneHelper(operation, clientTimeZone);
			}
		}
		public void RegisterView(InnerSchedulerViewBase view) {
			if (!views.Contains(view))
				views.Add(view);
		}
		/// <summary>The storage's appointments that meet the client-time interval (none without a storage).</summary>
		public AppointmentBaseCollection GetAppointments(TimeInterval interval) {
			if (storage == null)
				return new AppointmentBaseCollection();
			return storage.GetAppointmentsCore(TimeZoneHelper.FromClientTime(interval), this);
		}
		/// <summary>A filter passing the appointments of the given resources.</summary>
		public AppointmentResourcesMatchFilter CreateAppointmentResourcesMatchFilter(ResourceBaseCollection resources) {
			return new AppointmentResourcesMatchFilter(resources);
		}
		/// <summary>The storage's visible resources, in order (none without a storage).</summary>
		public ResourceBaseCollection GetFilteredResources() {
			ResourceDataStorage resources = storage == null ? null : storage.Resources as ResourceDataStorage;
			if (resources == null)
				return new ResourceBaseCollection();
			return resources.GetFilteredResources(true);
		}
		public virtual void BeginUpdate() {
			batchUpdateHelper.BeginUpdate();
		}
		public virtual void EndUpdate() {
			if (!IsUpdateLocked)
				return;
			batchUpdateHelper.EndUpdate();
			if (!IsUpdateLocked && changedWhileLocked)
				RaiseChanged();
		}
		public virtual void CancelUpdate() {
			if (!IsUpdateLocked)
				return;
			batchUpdateHelper.CancelUpdate();
			if (!IsUpdateLocked)
				changedWhileLocked = false;
		}
		public event EventHandler Changed;
		protected internal void RaiseChanged() {
			if (IsUpdateLocked) {
				changedWhileLocked = true;
				return;
			}
			changedWhileLocked = false;
			if (Changed != null)
				Changed(this, EventArgs.Empty);
			if (owner != null)
				owner.OnInnerControlChanged();
		}
		protected internal virtual void SubscribeStorageEvents() {
			IInternalSchedulerStorageBase internalStorage = storage as IInternalSchedulerStorageBase;
			if (internalStorage != null)
				internalStorage.RegisterClientControl(this);
			SchedulerDataStorage dataStorage = storage as SchedulerDataStorage;
			if (dataStorage == null)
				return;
			dataStorage.AppointmentsInserted += OnStorageObjectsChanged;
			dataStorage.AppointmentsChanged += OnStorageObjectsChanged;
			dataStorage.AppointmentsDeleted += OnStorageObjectsChanged;
			dataStorage.AppointmentCollectionLoaded += OnStorageChanged;
			dataStorage.AppointmentCollectionCleared += OnStorageChanged;
			dataStorage.ResourcesInserted += OnStorageObjectsChanged;
			dataStorage.ResourcesChanged += OnStorageObjectsChanged;
			dataStorage.ResourcesDeleted += OnStorageObjectsChanged;
			dataStorage.ResourceCollectionLoaded += OnStorageChanged;
			dataStorage.ResourceCollectionCleared += OnStorageChanged;
		}
		protected internal virtual void UnsubscribeStorageEvents() {
			UnregisterClientControl();
			SchedulerDataStorage dataStorage = storage as SchedulerDataStorage;
			if (dataStorage == null)
				return;
			dataStorage.AppointmentsInserted -= OnStorageObjectsChanged;
			dataStorage.AppointmentsChanged -= OnStorageObjectsChanged;
			dataStorage.AppointmentsDeleted -= OnStorageObjectsChanged;
			dataStorage.AppointmentCollectionLoaded -= OnStorageChanged;
			dataStorage.AppointmentCollectionCleared -= OnStorageChanged;
			dataStorage.ResourcesInserted -= OnStorageObjectsChanged;
			dataStorage.ResourcesChanged -= OnStorageObjectsChanged;
			dataStorage.ResourcesDeleted -= OnStorageObjectsChanged;
			dataStorage.ResourceCollectionLoaded -= OnStorageChanged;
			dataStorage.ResourceCollectionCleared -= OnStorageChanged;
		}
		void OnStorageObjectsChanged(object sender, PersistentObjectsEventArgs e) {
			RaiseChanged();
		}
		void OnStorageChanged(object sender, EventArgs e) {
			RaiseChanged();
		}
		public void Dispose() {
			Dispose(true);
		}
		protected virtual void Dispose(bool disposing) {
			if (IsDisposed)
				return;
			UnsubscribeStorageEvents();
			storage = null;
			IsDisposed = true;
		}
	}
	#endregion
	#region InnerSchedulerViewBase
	/// <summary>A view's logic free of WinForms: its type and the days and resources it shows.</summary>
	public abstract class InnerSchedulerViewBase {
		protected InnerSchedulerViewBase(IInnerSchedulerViewOwner owner) {
			Owner = owner;
			Control.RegisterView(this);
		}
		/// <summary>A view whose settings live in the properties given; their changes reach the control.</summary>
		protected InnerSchedulerViewBase(IInnerSchedulerViewOwner owner, ISchedulerViewPropertiesBase properties) : this(owner) {
			Properties = properties;
			if (properties != null)
				properties.Changed += (sender, e) => Control.RaiseChanged();
		}
		public IInnerSchedulerViewOwner Owner { get; private set; }
		public ISchedulerViewPropertiesBase Properties { get; private set; }
		/// <summary>Whether the view can be made the active one; a view without properties always can.</summary>
		public bool Enabled {
			get { return Properties == null || Properties.Enabled; }
			set {
				if (Properties != null)
					Properties.Enabled = value;
			}
		}
		public InnerSchedulerControl Control { get { return Owner.InnerControl; } }
		public abstract SchedulerViewType Type { get; }
		public ResourceBaseCollection FilteredResources { get { return Control.GetFilteredResources(); } }
		/// <summary>The resources the view lays out: grouped by resource, a page of the filtered ones from the first visible one; else the one column of any resource.</summary>
		public ResourceBaseCollection VisibleResources {
			get {
				ResourceBaseCollection filtered = FilteredResources;
				if (Control.GroupType != SchedulerGroupType.Resource || filtered.Count == 0)
					return new ResourceBaseCollection(new Resource[] { DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty });
				int count = ActualResourcesPerPage;
				return new ResourceBaseCollection(filtered.Skip(Math.Max(0, Math.Min(FirstVisibleResourceIndex, filtered.Count - count))).Take(count));
			}
		}
		/// <summary>When the buttons to a resource's previous and next appointments show.</summary>
		public NavigationButtonVisibility NavigationButtonVisibility {
			get { return navigationButtonVisibility; }
			set {
				if (navigationButtonVisibility == value)
					return;
				navigationButtonVisibility = value;
				Control.RaiseChanged();
			}
		}
		NavigationButtonVisibility navigationButtonVisibility;
		int firstVisibleResourceIndex;
		int resourcesPerPage;
		/// <summary>How many resources are shown at once when grouped by resource; 0 shows them all.</summary>
		public int ResourcesPerPage {
			get { return resourcesPerPage; }
			set {
				value = Math.Max(0, value);
				if (resourcesPerPage == value)
					return;
				resourcesPerPage = value;
				Control.RaiseChanged();
			}
		}
		/// <summary>The index, among the filtered resources, of the first one shown when grouped by resource.</summary>
		public int FirstVisibleResourceIndex {
			get { return firstVisibleResourceIndex; }
			set {
				value = Math.Max(0, value);
				if (firstVisibleResourceIndex == value)
					return;
				SetFirstVisibleResourceIndexCore(value);
				Control.RaiseChanged();
			}
		}
		protected internal virtual void SetFirstVisibleResourceIndexCore(int value) {
			firstVisibleResourceIndex = value;
		}
		/// <summary>How many resources a page holds: ResourcesPerPage of them, all when it is 0 or more than there are.</summary>
		internal virtual int ActualResourcesPerPage {
			get {
				int count = FilteredResources.Count;
				return ResourcesPerPage > 0 ? Math.Min(ResourcesPerPage, count) : count;
			}
		}
		/// <summary>Whether the view scrolls its resources by pixels (see the WinInner views).</summary>
		protected virtual bool IsSupportResourcePerPixelScrolling { get { return false; } }
		/// <summary>Lets a view that scrolls resources by pixels work out which resources are in sight once laid out.</summary>
		internal virtual void UpdateResourceScrollManagerVisibleIndexes() {
		}
		/// <summary>The time at the point: the start of the cell the hit is in (a timeline finds the time within the cell).</summary>
		protected internal virtual DateTime GetActualDate(ISchedulerHitInfo hitInfo, System.Drawing.Point point) {
			return hitInfo.FindFirstLayoutHitInfo().ViewInfo.Interval.Start;
		}
		/// <summary>Moves the view so that the date comes under the point; a view of whole days starts at the date.</summary>
		protected internal virtual void AlignIntervalByDate(DateTime date, System.Drawing.Point point) {
			Control.Start = date;
		}
		/// <summary>The days shown, from the control's start date on.</summary>
		public abstract List<TimeInterval> GetVisibleDays();
		public TimeInterval GetVisibleInterval() {
			List<TimeInterval> days = GetVisibleDays();
			return new TimeInterval(days[0].Start, days[days.Count - 1].End);
		}
		/// <summary>The intervals shown (days, or a timeline's cells), in order.</summary>
		public virtual TimeIntervalCollection InnerVisibleIntervals {
			get {
				TimeIntervalCollection result = new TimeIntervalCollection();
				foreach (TimeInterval interval in GetVisibleDays())
					result.Add(interval);
				return result;
			}
		}
	}
	#endregion
	#region InnerDayView
	/// <summary>The day view's logic: how many days it shows from the start date, at what time scale, over which time of day.</summary>
	public class InnerDayView : InnerSchedulerViewBase {
		int dayCount = 1;
		TimeSpan timeScale = TimeSpan.FromMinutes(30);
		TimeSpan topRowTime = TimeSpan.Zero;
		TimeOfDayInterval visibleTime = new TimeOfDayInterval();
		TimeOfDayInterval workTime = new TimeOfDayInterval(TimeSpan.FromHours(8), TimeSpan.FromHours(17));
		public InnerDayView(IInnerSchedulerViewOwner owner) : base(owner) {
		}
		public InnerDayView(IInnerSchedulerViewOwner owner, IDayViewProperties properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.Day; } }
		public int DayCount {
			get { return dayCount; }
			set {
				if (value < 1)
					throw new ArgumentOutOfRangeException("value");
				dayCount = value;
				Control.RaiseChanged();
			}
		}
		/// <summary>The length of one row; it must divide an hour or a day evenly.</summary>
		public TimeSpan TimeScale {
			get { return timeScale; }
			set {
				if (value <= TimeSpan.Zero || TimeSpan.FromDays(1).Ticks % value.Ticks != 0)
					throw new ArgumentOutOfRangeException("value");
				timeScale = value;
				Control.RaiseChanged();
			}
		}
		public TimeOfDayInterval VisibleTime {
			get { return visibleTime; }
			set {
				visibleTime = value ?? new TimeOfDayInterval();
				TopRowTime = topRowTime;
			}
		}
		public TimeOfDayInterval WorkTime {
			get { return workTime; }
			set {
				workTime = value ?? new TimeOfDayInterval();
				Control.RaiseChanged();
			}
		}
		/// <summary>The time of the first row in sight, kept within the visible time and on a row's start.</summary>
		public TimeSpan TopRowTime {
			get { return topRowTime; }
			set {
				if (value < visibleTime.Start)
					value = visibleTime.Start;
				if (value > visibleTime.End)
					value = visibleTime.End;
				topRowTime = visibleTime.Start + TimeSpan.FromTicks((value - visibleTime.Start).Ticks / timeScale.Ticks * timeScale.Ticks);
				Control.RaiseChanged();
			}
		}
		public override List<TimeInterval> GetVisibleDays() {
			List<TimeInterval> days = new List<TimeInterval>();
			for (int i = 0; i < dayCount; i++)
				days.Add(new TimeInterval(Control.Start.AddDays(i), TimeSpan.FromDays(1)));
			return days;
		}
	}
	#endregion
	#region InnerWorkWeekView
	/// <summary>The work-week view's logic: the work days of the week that holds the start date (the whole week when none is a work day).</summary>
	public class InnerWorkWeekView : InnerDayView {
		public InnerWorkWeekView(IInnerSchedulerViewOwner owner) : base(owner) {
		}
		public InnerWorkWeekView(IInnerSchedulerViewOwner owner, IWorkWeekViewProperties properties) : base(owner, properties) {
		}
		public override SchedulerViewType Type { get { return SchedulerViewType.WorkWeek; } }
		public override List<TimeInterval> GetVisibleDays() {
			DateTime weekStart = Control.Start.AddDays(-(((int)Control.Start.DayOfWeek - (int)Control.FirstDayOfWeek + 7) % 7));
			List<TimeInterval> week = Enumerable.Range(0, 7).Select(i => new TimeInterval(weekStart.AddDays(i), TimeSpan.FromDays(1))).ToList();
			List<TimeInterval> workDays = week.Where(d => Control.WorkDays.IsWorkDay(d.Start)).ToList();
			return workDays.Count > 0 ? workDays : week;
		}
	}
	#endregion
}
