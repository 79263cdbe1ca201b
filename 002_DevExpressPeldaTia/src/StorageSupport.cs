using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia {
	/// <summary>What a layout of an appointment tells comparers and group handlers.</summary>
	public interface IAppointmentLayoutInfo {
		Appointment Appointment { get; }
		DateTime Start { get; }
		DateTime End { get; }
		Resource Resource { get; }
	}
	/// <summary>Keeps the appointments that belong to one of the given resources (or to none, which matches all).</summary>
	public class AppointmentResourcesMatchFilter : IPredicate<Appointment> {
		public AppointmentResourcesMatchFilter(ResourceBaseCollection resources) {
			Resources = resources;
		}
		public ResourceBaseCollection Resources { get; private set; }
		public bool IsEmpty { get { return Resources == null; } }
		public bool Calculate(Appointment apt) {
			return MatchAppointmentResourceIds(apt);
		}
		public bool MatchAppointmentResourceIds(Appointment apt) {
			if (Resources == null || apt.ResourceIds.HasDefaultId())
				return true;
			foreach (Resource resource in Resources)
				if (ReferenceEquals(resource, Internal.Implementations.ResourceBase.Empty) || apt.ResourceIds.Contains(resource.Id))
					return true;
			return false;
		}
	}
	public delegate void LoadObjectsCoreHandler();
	/// <summary>A list-bound data manager; the data storages keep no separate one (they return null).</summary>
	public abstract class DataManager<T> where T : IPersistentObject {
	}
	/// <summary>The pattern of a recurring series met while loading rows, and its exceptions.</summary>
	public class RecurrentAppointmentInfo {
		readonly AppointmentBaseCollection exceptions = new AppointmentBaseCollection();
		public Appointment Pattern { get; set; }
		public AppointmentBaseCollection Exceptions { get { return exceptions; } }
		public void AddException(Appointment exception) {
			exceptions.Add(exception);
		}
	}
	#region Resources tree
	/// <summary>A column the resources tree sorts by.</summary>
	public class ResourcesTreeColumnInfo {
		public ResourcesTreeColumnInfo(string fieldName, ListSortDirection sortOrder) {
			FieldName = fieldName;
			SortOrder = sortOrder;
		}
		public string FieldName { get; private set; }
		public ListSortDirection SortOrder { get; private set; }
	}
	public class ResourcesTreeColumnInfos : NotificationCollection<ResourcesTreeColumnInfo> {
	}
	#endregion
	/// <summary>An interval made of pieces; Interval spans them all.</summary>
	public class TimeIntervalCollection : NotificationCollection<TimeInterval> {
		public TimeIntervalCollection() : base(DXCollectionUniquenessProviderType.None) { }
		public TimeInterval Interval {
			get {
				if (Count == 0)
					return TimeInterval.Empty;
				return new TimeInterval(this.Min(x => x.Start), this.Max(x => x.End));
			}
		}
		public DateTime Start { get { return Interval.Start; } }
		public DateTime End { get { return Interval.End; } }
	}
	public class SchedulerUnhandledExceptionEventArgs : EventArgs {
		public SchedulerUnhandledExceptionEventArgs(Exception exception) {
			Exception = exception;
		}
		public Exception Exception { get; private set; }
		public bool Handled { get; set; }
	}
	/// <summary>Settings kept for compatibility with earlier versions.</summary>
	public static class SchedulerCompatibility {
		public static Color StatusOutOfOfficeColor = Color.FromArgb(0x80, 0x00, 0x80);
		/// <summary>When false, an occurrence is not given a data row of its own until it is changed.</summary>
		public static bool StoreDataSourceObjectsInOccurrences = false;
	}
	/// <summary>Something that shows times in a time zone of its own.</summary>
	public interface ITimeZoneHost {
		TimeZoneInfo TimeZone { get; }
	}
	/// <summary>A bound row's field could not be read or written; Name is the property.</summary>
	public class ActualMappingException : Exception {
		public ActualMappingException(string name, Exception innerException) : base(String.Format("The mapped field of '{0}' could not be accessed: {1}", name, innerException.Message), innerException) {
			Name = name;
		}
		public string Name { get; private set; }
	}
	/// <summary>Reads, writes and creates objects by reflection.</summary>
	static class ReflectionUtils {
		public static object CreateInstance(Type type) {
			return Activator.CreateInstance(type);
		}
		public static object GetPropertyValue(object obj, string propertyName) {
			System.Reflection.PropertyInfo property = obj.GetType().GetProperty(propertyName);
			return property == null ? null : property.GetValue(obj, null);
		}
		/// <summary>The value of a property path such as "Appointment.Subject"; null where a step has no value.</summary>
		public static object GetPropertyValueForHtml(object obj, string propertyPath) {
			foreach (string name in propertyPath.Split('.')) {
				if (obj == null)
					return null;
				obj = GetPropertyValue(obj, name);
			}
			return obj;
		}
		public static void SetPropertyValue(object obj, string propertyName, object value) {
			System.Reflection.PropertyInfo property = obj.GetType().GetProperty(propertyName);
			if (property == null || !property.CanWrite)
				return;
			if (value is DBNull)
				value = null;
			if (value == null && property.PropertyType.IsValueType && Nullable.GetUnderlyingType(property.PropertyType) == null)
				value = Activator.CreateInstance(property.PropertyType);
			if (value != null && !property.PropertyType.IsInstanceOfType(value)) {
				Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
				value = target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
			}
			property.SetValue(obj, value, null);
		}
	}
	public class AppointmentLabelMappingsTokenInfos : MappingsTokenInfos { }
	public class AppointmentStatusMappingsTokenInfos : MappingsTokenInfos { }
	public delegate void SchedulerUnhandledExceptionEventHandler(object sender, SchedulerUnhandledExceptionEventArgs e);
}
namespace DevExpress.PeldaTia.Native {
	#region SchedulerLocker
	/// <summary>A re-entrant lock flag: actions can be run under it, or skipped while it is held.</summary>
	public class SchedulerLocker {
		int lockCount;
		public bool IsLocked { get { return lockCount > 0; } }
		public IDisposable Lock() {
			lockCount++;
			return new Releaser(this);
		}
		public void Unlock() {
			if (lockCount > 0)
				lockCount--;
		}
		public void DoLockedAction(Action action) {
			Lock();
			try {
				action();
			}
			finally {
				Unlock();
			}
		}
		public void DoLockedActionIfNotLocked(Action action) {
			if (!IsLocked)
				DoLockedAction(action);
		}
		public void DoIfNotLocked(Action action) {
			if (!IsLocked)
				action();
		}
		sealed class Releaser : IDisposable {
			SchedulerLocker owner;
			public Releaser(SchedulerLocker owner) {
				this.owner = owner;
			}
			public void Dispose() {
				if (owner != null)
					owner.Unlock();
				owner = null;
			}
		}
	}
	#endregion
	#region DataFieldInfo
	/// <summary>A field of a bound row: its name and type.</summary>
	public class DataFieldInfo {
		public DataFieldInfo(string name, Type type) {
			Name = name;
			Type = type;
		}
		public string Name { get; private set; }
		public Type Type { get; private set; }
	}
	public class DataFieldInfoCollection : List<DataFieldInfo> {
	}
	#endregion
	#region IEnumerableExtensions
	public static class IEnumerableExtensions {
		/// <summary>The source itself when it is a list (a list source gives its list), otherwise null.</summary>
		public static IList AsListOrDefault(this IEnumerable source) {
			IListSource listSource = source as IListSource;
			if (listSource != null)
				return listSource.GetList();
			return source as IList;
		}
	}
	#endregion
	/// <summary>Date and time helpers of the scheduler.</summary>
	public static class DateTimeHelper {
		public static DateTime Now { get { return DateTime.Now; } }
		public static DateTime Today { get { return DateTime.Today; } }
		/// <summary>The length of a day.</summary>
		public static readonly TimeSpan DaySpan = TimeSpan.FromDays(1);
		/// <summary>The length of a week.</summary>
		public static readonly TimeSpan WeekSpan = TimeSpan.FromDays(7);
		public static DateTime Min(DateTime value1, DateTime value2) { return value1 < value2 ? value1 : value2; }
		public static DateTime Max(DateTime value1, DateTime value2) { return value1 > value2 ? value1 : value2; }
		public static TimeSpan Min(TimeSpan value1, TimeSpan value2) { return value1 < value2 ? value1 : value2; }
		/// <summary>Whether the time is a full hour (no minutes, seconds or smaller parts).</summary>
		public static bool IsBeginOfHour(DateTime value) { return value.TimeOfDay.Ticks % TimeSpan.TicksPerHour == 0; }
		public static DateTime CalcMiddleOfInterval(TimeInterval interval) { return interval.Start + TimeSpan.FromTicks(interval.Duration.Ticks / 2); }
		public static DateTime GetBeginOfMonth(DateTime value) { return new DateTime(value.Year, value.Month, 1); }
		/// <summary>The last day of the date's month.</summary>
		public static DateTime GetEndOfMonth(DateTime value) { return GetBeginOfMonth(value).AddMonths(1).AddDays(-1); }
		/// <summary>The start of each day the interval touches, in order.</summary>
		public static DateTime[] GetDates(TimeInterval interval) {
			List<DateTime> result = new List<DateTime>();
			for (DateTime date = interval.Start.Date; date < interval.End || date == interval.Start.Date; date = date.AddDays(1))
				result.Add(date);
			return result.ToArray();
		}
	}
}
namespace DevExpress.PeldaTia.Design {
	/// <summary>Offers the data source's column names for a mapping in the property grid.</summary>
	public class ColumnNameConverterBase : StringConverter {
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}
	public class AppointmentLabelColumnNameConverter : ColumnNameConverterBase { }
	public class AppointmentStatusColumnNameConverter : ColumnNameConverterBase { }
	public class TimeZoneIdStringTypeConverter : StringConverter {
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			return new StandardValuesCollection(TimeZoneInfo.GetSystemTimeZones().Select(x => x.Id).ToArray());
		}
	}
}
