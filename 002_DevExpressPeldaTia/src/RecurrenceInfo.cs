/*
 * Holds a recurrence rule (RecurrenceInfo), lists its occurrences by stepping through periods from
 * Start (OccurrenceCalculator), and links a rule to its pattern and exceptions (RecurrenceChain2).
 * It also writes a rule as one XML element and reads it back. The chain owns a RecurrenceInfo and
 * listens to its Changed event. Each occurrence lookup makes a new calculator and walks
 * EnumerateStarts from the first occurrence, so its cost grows with the index. Reading XML fills a
 * temporary rule and copies it over, id included, without raising Changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia {
	/// <summary>
	/// ToXml stores these values as their ints, so reordering them changes the meaning of stored
	/// rules.
	/// </summary>
	public enum RecurrenceType { Daily, Weekly, Monthly, Yearly, Minutely, Hourly }
	public enum RecurrenceRange { NoEndDate, OccurrenceCount, EndByDate }
	/// <summary>
	/// Each day is 1 shifted left by its DayOfWeek value, so the mapping in DayOfWeekToWeekDay is a
	/// single shift.
	/// </summary>
	[Flags]
	public enum WeekDays { Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64, WeekendDays = Sunday | Saturday, WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday, EveryDay = WorkDays | WeekendDays }
	#region RecurrenceInfo
	/// <summary>
	/// The rule of a series: every Periodicity days, weeks (on WeekDays), months (on DayNumber),
	/// years (on Month and DayNumber), hours or minutes from Start, ending never, after
	/// OccurrenceCount occurrences, or by End.
	/// </summary>
	public class RecurrenceInfo : IRecurrenceInfo, IInternalRecurrenceInfo {
		DateTime start;
		/// <summary>
		/// The parameterless constructor gives every rule a new Guid as its id.
		/// </summary>
		public RecurrenceInfo() : this(Guid.NewGuid()) { }
		public RecurrenceInfo(object id) {
			Id = id;
			// The defaults are every one period, on Monday, on day 1 of January, one occurrence,
			// and no end date. Type and Range stay at their first values, Daily and NoEndDate.
			Periodicity = 1;
			WeekDays = WeekDays.Monday;
			DayNumber = 1;
			Month = 1;
			OccurrenceCount = 1;
			End = DateTime.MaxValue;
		}
		public event EventHandler Changed;
		public object Id { get; private set; }
		public DateTime Start {
			get { return start; }
			set {
				// Only Start raises Changed, and only when the value really changes; setting the
				// other properties raises nothing.
				if (start == value)
					return;
				start = value;
				RaiseChanged();
			}
		}
		public DateTime End { get; set; }
		public RecurrenceType Type { get; set; }
		public int Periodicity { get; set; }
		public WeekDays WeekDays { get; set; }
		public int DayNumber { get; set; }
		public int Month { get; set; }
		public RecurrenceRange Range { get; set; }
		public int OccurrenceCount { get; set; }
		public string TimeZoneId { get; private set; }
		public TimeZoneEngine TimeZoneEngine { get; set; }
		public void SetTimeZoneId(string timeZoneId) {
			TimeZoneId = timeZoneId;
		}
		/// <summary>Takes over the rule of src; the id stays.</summary>
		public void Assign(IRecurrenceInfo src) {
			// A src that is not a RecurrenceInfo, null included, is ignored. Otherwise every rule
			// field is copied and Changed is raised once, even if nothing differed.
			RecurrenceInfo source = src as RecurrenceInfo;
			if (source == null)
				return;
			AssignRule(source);
			RaiseChanged();
		}
		/// <summary>Takes over the rule and the id of src, with no notification.</summary>
		internal void AssignInternal(RecurrenceInfo src) {
			Id = src.Id;
			AssignRule(src);
		}
		void AssignRule(RecurrenceInfo src) {
			// The field is written instead of the property so that no Changed event is raised
			// here; Assign raises its single event afterwards. TimeZoneEngine is not copied.
			start = src.Start;
			End = src.End;
			Type = src.Type;
			Periodicity = src.Periodicity;
			WeekDays = src.WeekDays;
			DayNumber = src.DayNumber;
			Month = src.Month;
			Range = src.Range;
			OccurrenceCount = src.OccurrenceCount;
			TimeZoneId = src.TimeZoneId;
		}
		void RaiseChanged() {
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
		public static WeekDays DayOfWeekToWeekDay(DayOfWeek day) {
			// DayOfWeek.Wednesday is 3, so the result is 1 << 3 = 8, which is WeekDays.Wednesday.
			return (WeekDays)(1 << (int)day);
		}
	}
	#endregion
	#region OccurrenceCalculator
	/// <summary>Works out the occurrences of a rule: their starts in order, numbered from 0.</summary>
	public class OccurrenceCalculator {
		/// <summary>
		/// At most this many periods are scanned. A NoEndDate daily rule therefore stops after
		/// 100000 days, and a weekly rule after up to seven times as many occurrences.
		/// </summary>
		const int MaxScan = 100000;
		readonly RecurrenceInfo info;
		protected OccurrenceCalculator(RecurrenceInfo info) {
			this.info = info;
		}
		public static OccurrenceCalculator CreateInstance(IRecurrenceInfo info) {
			return new OccurrenceCalculator((RecurrenceInfo)info);
		}
		public static OccurrenceCalculator CreateInstance(IRecurrenceInfo info, TimeZoneInfo timeZone) {
			return CreateInstance(info);
		}
		/// <summary>The occurrence starts in order; stops at the rule's range.</summary>
		public IEnumerable<DateTime> EnumerateStarts() {
			int count = 0;
			// A periodicity below 1 counts as 1.
			int periodicity = Math.Max(1, info.Periodicity);
			DateTime start = info.Start;
			for (int step = 0; step < MaxScan; step++) {
				// The offset is in units of Type. With Daily and periodicity 2, step 3 gives the
				// candidate 6 days after Start.
				foreach (DateTime candidate in CandidatesOfPeriod(start, step * periodicity)) {
					// Candidates before Start are skipped and not counted; this matters for the
					// Weekly and Monthly periods, which begin before Start.
					if (candidate < start)
						continue;
					// Only dates are compared, so an occurrence on End's day is kept whatever its
					// time.
					if (info.Range == RecurrenceRange.EndByDate && candidate.Date > info.End.Date)
						yield break;
					// Checked before counting, so OccurrenceCount 3 yields three starts and stops
					// at the fourth candidate; 0 yields none.
					if (info.Range == RecurrenceRange.OccurrenceCount && count >= info.OccurrenceCount)
						yield break;
					count++;
					yield return candidate;
				}
			}
		}
		IEnumerable<DateTime> CandidatesOfPeriod(DateTime start, int offset) {
			// Weekly, Monthly and Yearly candidates reuse Start's time of day.
			TimeSpan time = start.TimeOfDay;
			switch (info.Type) {
				case RecurrenceType.Minutely:
					yield return start.AddMinutes(offset);
					break;
				case RecurrenceType.Hourly:
					yield return start.AddHours(offset);
					break;
				case RecurrenceType.Daily:
					yield return start.AddDays(offset);
					break;
				case RecurrenceType.Weekly:
					// The period begins on the Sunday on or before Start, plus offset weeks. For a
					// Wednesday 09:00 start with WeekDays Monday and Friday, period 0 gives Monday
					// 09:00, which is skipped as before Start, and Friday 09:00.
					DateTime weekStart = start.Date.AddDays(-(int)start.DayOfWeek).AddDays(7 * offset);
					for (int i = 0; i < 7; i++) {
						DateTime day = weekStart.AddDays(i);
						if ((info.WeekDays & RecurrenceInfo.DayOfWeekToWeekDay(day.DayOfWeek)) != 0)
							yield return day + time;
					}
					break;
				case RecurrenceType.Monthly:
					DateTime month = new DateTime(start.Year, start.Month, 1).AddMonths(offset);
					// A month that lacks DayNumber gives no candidate. With DayNumber 31, the
					// series passes over 30-day months.
					if (info.DayNumber <= DateTime.DaysInMonth(month.Year, month.Month))
						yield return month.AddDays(info.DayNumber - 1) + time;
					break;
				case RecurrenceType.Yearly:
					int year = start.Year + offset;
					// The year limit keeps new DateTime in range. February 29 appears only in leap
					// years, and a Month outside 1 to 12 makes DaysInMonth throw
					// ArgumentOutOfRangeException.
					if (year <= DateTime.MaxValue.Year - 1 && info.DayNumber <= DateTime.DaysInMonth(year, info.Month))
						yield return new DateTime(year, info.Month, info.DayNumber) + time;
					break;
			}
		}
		/// <summary>
		/// Walks from the first occurrence. A negative index, or one beyond the last occurrence or
		/// the scan limit, gives DateTime.MinValue.
		/// </summary>
		public DateTime CalcOccurrenceStartByIndex(int index) {
			int i = 0;
			foreach (DateTime occurrenceStart in EnumerateStarts()) {
				if (i == index)
					return occurrenceStart;
				i++;
			}
			return DateTime.MinValue;
		}
		/// <summary>
		/// Gives the same result as CalcOccurrenceStartByIndex.
		/// </summary>
		public DateTime CalcOccurrenceStartTime(int index) {
			return CalcOccurrenceStartByIndex(index);
		}
		/// <summary>
		/// The index of the pattern's first occurrence still running at the date or coming after
		/// it; the last one's when all are over by then.
		/// </summary>
		public int FindNearestOccurrenceIndex(Appointment pattern, DateTime date) {
			// The counter starts at -1, so the first occurrence gets index 0. For daily 09:00
			// occurrences lasting one hour and a date on day 2 at 09:30, occurrence 2 ends at
			// 10:00, after the date, so the result is 2. A rule with no occurrences gives 0.
			int index = -1;
			foreach (DateTime occurrenceStart in EnumerateStarts()) {
				index++;
				if (occurrenceStart + pattern.Duration > date)
					break;
			}
			return Math.Max(0, index);
		}
		public Appointment CalcOccurrenceByIndex(int index, Appointment pattern) {
			// Goes to the pattern chain's CreateOccurrence, not GetOccurrence, so a registered
			// exception at that index is not returned.
			return ((IInternalAppointment)pattern).RecurrenceChain.CreateOccurrence(index);
		}
		/// <summary>From the first occurrence to the end of the last (far future for a series without end).</summary>
		public TimeInterval CalcSequenceInterval(Appointment pattern) {
			return CalcSequenceInterval(info, pattern.Duration);
		}
		/// <summary>The same for occurrences of the given duration (a time region's); recurrence is the rule the calculator was made for.</summary>
		public TimeInterval CalcSequenceInterval(IRecurrenceInfo recurrence, TimeSpan duration) {
			// A NoEndDate rule ends at DateTime.MaxValue.Date without enumerating. Otherwise every
			// start is walked, and with no occurrences the interval runs from Start to Start plus
			// duration.
			if (info.Range == RecurrenceRange.NoEndDate)
				return new TimeInterval(info.Start, DateTime.MaxValue.Date);
			DateTime last = info.Start;
			foreach (DateTime occurrenceStart in EnumerateStarts())
				last = occurrenceStart;
			return new TimeInterval(info.Start, last + duration);
		}
		/// <summary>The start of every occurrence of the given duration that overlaps interval.</summary>
		public IEnumerable<DateTime> CalcOccurrences(TimeInterval interval, IRecurrenceInfo recurrence, TimeSpan duration) {
			return CalcOccurrences(interval, duration).Select(occurrence => occurrence.Value);
		}
		/// <summary>The index and start of every occurrence that overlaps interval.</summary>
		public IEnumerable<KeyValuePair<int, DateTime>> CalcOccurrences(TimeInterval interval, TimeSpan duration) {
			int index = 0;
			foreach (DateTime occurrenceStart in EnumerateStarts()) {
				// Stops at the first start at or after the interval's end. The exception is a
				// zero-duration occurrence exactly at the start of an interval whose start is not
				// before its end.
				if (occurrenceStart >= interval.End && !(duration == TimeSpan.Zero && occurrenceStart == interval.Start))
					yield break;
				TimeInterval occurrence = new TimeInterval(occurrenceStart, duration);
				if (occurrence.IntersectsWithExcludingBoundsEx(interval) || interval.IntersectsWithExcludingBoundsEx(occurrence))
					yield return new KeyValuePair<int, DateTime>(index, occurrenceStart);
				// The index counts every enumerated occurrence, yielded or not, so it matches
				// CalcOccurrenceStartByIndex.
				index++;
			}
		}
	}
	#endregion
	#region RecurrenceChain2
	/// <summary>A pattern's chain: its rule, and its exceptions (changed or deleted occurrences).</summary>
	class RecurrenceChain2 : IRecurrenceChain {
		readonly AppointmentItem pattern;
		readonly AppointmentBaseCollection exceptions = new AppointmentBaseCollection();
		RecurrenceInfo recurrenceInfo;
		/// <summary>
		/// Stays null until RegisterOccurrenceCache is called.
		/// </summary>
		DevExpress.PeldaTia.Internal.OccurrenceCache occurrenceCache;
		public RecurrenceChain2(AppointmentItem pattern) {
			this.pattern = pattern;
			// The rule's Start is set before the handler is attached, so the constructor raises no
			// PropertyChanged.
			recurrenceInfo = new RecurrenceInfo();
			recurrenceInfo.Start = pattern.Start;
			recurrenceInfo.Changed += OnRecurrenceInfoChanged;
		}
		public event CancellablePropertyChangingEventHandler PropertyChanging;
		public event PropertyChangingEventHandler NotifyPropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		public RecurrenceInfo RecurrenceInfoInstance { get { return recurrenceInfo; } }
		public Appointment RecurrencePattern { get { return pattern; } }
		public IRecurrenceInfo RecurrenceInfo {
			get { return recurrenceInfo; }
			// A null value, a value that is not a RecurrenceInfo, or the current instance is
			// ignored. Otherwise the Changed subscription moves to the new rule, but
			// PropertyChanged is not raised for the swap.
			set {
				RecurrenceInfo info = value as RecurrenceInfo;
				if (info == null || info == recurrenceInfo)
					return;
				recurrenceInfo.Changed -= OnRecurrenceInfoChanged;
				recurrenceInfo = info;
				recurrenceInfo.Changed += OnRecurrenceInfoChanged;
			}
		}
		public AppointmentBaseCollection RecurrenceExceptions { get { return exceptions; } }
		/// <summary>
		/// The pattern's query time is reset before listeners hear about the change.
		/// </summary>
		void OnRecurrenceInfoChanged(object sender, EventArgs e) {
			pattern.ResetQueryTime();
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("RecurrenceInfo"));
		}
		public Appointment CreateOccurrence(int recurrenceIndex) {
			// An index beyond the series still yields an occurrence, one that starts at
			// DateTime.MinValue.
			DateTime start = OccurrenceCalculator.CreateInstance(recurrenceInfo).CalcOccurrenceStartByIndex(recurrenceIndex);
			return CreateOccurrence(start, recurrenceIndex);
		}
		public Appointment CreateOccurrence(DateTime start) {
			// The index is the number of occurrences that start before start. For daily 09:00
			// occurrences and a start on day 2 at 09:00, it is 2. A start between occurrences gets
			// the index it would fall at.
			int index = 0;
			foreach (DateTime occurrenceStart in OccurrenceCalculator.CreateInstance(recurrenceInfo).EnumerateStarts()) {
				if (occurrenceStart >= start)
					break;
				index++;
			}
			return CreateOccurrence(start, index);
		}
		/// <summary>An occurrence carries the pattern's data, moved to start and keeping the pattern's duration.</summary>
		public Appointment CreateOccurrence(DateTime start, int recurrenceIndex) {
			AppointmentItem occurrence = new AppointmentItem(AppointmentType.Occurrence);
			// The pattern's data is copied first, so the start and recurrence index set afterwards
			// are not overwritten.
			occurrence.AssignPatternDataToOccurrence(pattern);
			occurrence.Interval.Start = start;
			occurrence.SetRecurrenceIndex(recurrenceIndex);
			occurrence.AppointmentStorage = pattern.AppointmentStorage;
			return occurrence;
		}
		public Appointment CreateException(AppointmentType type, int recurrenceIndex) {
			// The exception is not added to the exception list; RegisterException does that.
			Appointment occurrence = CreateOccurrence(recurrenceIndex);
			((IInternalAppointment)occurrence).SetTypeCore(type);
			return occurrence;
		}
		public Appointment FindException(int recurrenceIndex) {
			return exceptions.Find(x => x.RecurrenceIndex == recurrenceIndex);
		}
		/// <summary>The exception at the index, else the occurrence (the cached one when the pattern is in a storage).</summary>
		public Appointment GetOccurrence(int recurrenceIndex) {
			// Exceptions are checked first, so a changed or deleted occurrence is returned in
			// place of the computed one.
			Appointment exception = FindException(recurrenceIndex);
			if (exception != null)
				return exception;
			if (occurrenceCache == null)
				return CreateOccurrence(recurrenceIndex);
			DateTime start = OccurrenceCalculator.CreateInstance(recurrenceInfo).CalcOccurrenceStartByIndex(recurrenceIndex);
			return occurrenceCache.GetOccurrence(pattern, recurrenceIndex, start);
		}
		public void RegisterOccurrenceCache(DevExpress.PeldaTia.Internal.OccurrenceCache cache) {
			occurrenceCache = cache;
		}
		public void RegisterException(Appointment exception) {
			// An exception that is already registered is not added twice.
			if (!exceptions.Contains(exception))
				exceptions.Add(exception);
		}
		public bool CanDeleteExceptions() {
			return exceptions.Count > 0;
		}
		public bool CanDeleteOccurrence(Appointment occurrence) {
			return occurrence.RecurrencePattern == pattern;
		}
		public void DeleteExceptions() {
			// The loop runs over a copy, so it is unaffected if Delete changes the list; Clear
			// then drops whatever remains.
			foreach (Appointment exception in exceptions.ToArray())
				exception.Delete();
			exceptions.Clear();
		}
		/// <summary>Forgets the exceptions without deleting them.</summary>
		public void ClearExceptionsSilently() {
			exceptions.BeginUpdate();
			exceptions.Clear();
			exceptions.CancelUpdate();
		}
		public void DeleteOccurrence(Appointment occurrence) {
			// An occurrence of another pattern is left unchanged.
			if (CanDeleteOccurrence(occurrence))
				occurrence.Type = AppointmentType.DeletedOccurrence;
		}
		public void Dispose() {
			// Only detaches from the rule; the exceptions and the cache are kept.
			recurrenceInfo.Changed -= OnRecurrenceInfoChanged;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Xml {
	/// <summary>A recurrence rule as a short XML element, as data sources store it in a text field.</summary>
	public static class RecurrenceInfoXmlPersistenceHelper {
		public static string ToXml(IRecurrenceInfo recurrenceInfo) {
			RecurrenceInfo info = (RecurrenceInfo)recurrenceInfo;
			CultureInfo c = CultureInfo.InvariantCulture;
			// Uses the invariant culture, writes dates in the round-trip "o" format, and writes
			// enums as ints. TimeZoneId and TimeZoneEngine are not written. A rule that is not a
			// RecurrenceInfo throws InvalidCastException at the cast above.
			return String.Format(c, "<RecurrenceInfo Id=\"{0}\" Start=\"{1:o}\" End=\"{2:o}\" Type=\"{3}\" Periodicity=\"{4}\" WeekDays=\"{5}\" DayNumber=\"{6}\" Month=\"{7}\" Range=\"{8}\" OccurrenceCount=\"{9}\" />",
				info.Id, info.Start, info.End, (int)info.Type, info.Periodicity, (int)info.WeekDays, info.DayNumber, info.Month, (int)info.Range, info.OccurrenceCount);
		}
		static XmlElement Parse(string xml) {
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			return document.DocumentElement;
		}
		public static object ReadId(string xml) {
			string id = Parse(xml).GetAttribute("Id");
			Guid guid;
			// Text that parses as a Guid comes back as a Guid; any other text comes back as a
			// string.
			return Guid.TryParse(id, out guid) ? guid : id;
		}
		public static void FromXml(IRecurrenceInfo recurrenceInfo, string xml) {
			XmlElement e = Parse(xml);
			CultureInfo c = CultureInfo.InvariantCulture;
			// The text is parsed twice, here and by Parse above. A missing or malformed number or
			// date makes Parse throw FormatException before the target changes.
			RecurrenceInfo source = new RecurrenceInfo(ReadId(xml));
			source.Start = DateTime.Parse(e.GetAttribute("Start"), c, DateTimeStyles.RoundtripKind);
			source.End = DateTime.Parse(e.GetAttribute("End"), c, DateTimeStyles.RoundtripKind);
			source.Type = (RecurrenceType)Int32.Parse(e.GetAttribute("Type"), c);
			source.Periodicity = Int32.Parse(e.GetAttribute("Periodicity"), c);
			source.WeekDays = (WeekDays)Int32.Parse(e.GetAttribute("WeekDays"), c);
			source.DayNumber = Int32.Parse(e.GetAttribute("DayNumber"), c);
			source.Month = Int32.Parse(e.GetAttribute("Month"), c);
			source.Range = (RecurrenceRange)Int32.Parse(e.GetAttribute("Range"), c);
			source.OccurrenceCount = Int32.Parse(e.GetAttribute("OccurrenceCount"), c);
			((RecurrenceInfo)recurrenceInfo).AssignInternal(source);
		}
	}
}
