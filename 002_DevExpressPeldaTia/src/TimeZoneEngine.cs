using System;
namespace DevExpress.PeldaTia {
	#region TimeZoneEngineBase
	public class TimeZoneEngineBase {
		public static DateTime ConvertTime(DateTime dateTime, TimeZoneInfo source, TimeZoneInfo destination) {
			if (source == null || destination == null || source.Id == destination.Id)
				return dateTime;
			return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified), source, destination);
		}
	}
	#endregion
	#region TimeZoneEngine
	/// <summary>
	/// The storage's time zones: the zone the storage operates in, and the zone new appointments get.
	/// Both start as the local zone.
	/// </summary>
	public class TimeZoneEngine : TimeZoneEngineBase {
		TimeZoneInfo operationTimeZone = Local;
		TimeZoneInfo defaultAppointmentTimeZone = Local;
		public static TimeZoneInfo Local { get { return TimeZoneInfo.Local; } }
		/// <summary>Throws for a null or unknown id.</summary>
		public static TimeZoneInfo FindSystemTimeZoneById(string id) {
			if (id == null)
				throw new ArgumentNullException("id");
			if (id == Local.Id)
				return Local;
			return TimeZoneInfo.FindSystemTimeZoneById(id);
		}
		public TimeZoneInfo OperationTimeZone {
			get { return operationTimeZone; }
			set { operationTimeZone = value ?? Local; }
		}
		public TimeZoneInfo DefaultAppointmentTimeZone {
			get { return defaultAppointmentTimeZone; }
			set { defaultAppointmentTimeZone = value ?? Local; }
		}
		/// <summary>Converts a time of the given zone into the operation zone.</summary>
		public DateTime ToOperationTime(DateTime dateTime, string timeZoneId) {
			TimeZoneInfo source;
			try {
				source = FindSystemTimeZoneById(timeZoneId);
			}
			catch {
				source = Local;
			}
			return ConvertTime(dateTime, source, OperationTimeZone);
		}
	}
	#endregion
}
