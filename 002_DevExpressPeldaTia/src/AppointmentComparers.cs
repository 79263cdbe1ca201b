using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
namespace DevExpress.PeldaTia {
	#region AppointmentBaseComparer
	/// <summary>Orders appointments; ties are broken by their rows (CompareAppointmentHandles).</summary>
	public abstract class AppointmentBaseComparer : IComparer<Appointment> {
		public abstract int Compare(Appointment x, Appointment y);
		protected internal virtual int CompareAppointmentHandles(Appointment aptX, Appointment aptY) {
			IComparable x = aptX == null ? null : aptX.RowHandle as IComparable;
			object y = aptY == null ? null : aptY.RowHandle;
			if (x == null || y == null || x.GetType() != y.GetType())
				return 0;
			return x.CompareTo(y);
		}
		protected static int CompareHandlersAsInt(int x, int y) {
			return x.CompareTo(y);
		}
	}
	/// <summary>Earlier start first, then longer first, then row order.</summary>
	public class AppointmentTimeIntervalComparer : AppointmentBaseComparer {
		public override int Compare(Appointment x, Appointment y) {
			if (ReferenceEquals(x, y))
				return 0;
			int result = x.Start.CompareTo(y.Start);
			if (result != 0)
				return result;
			result = y.Duration.CompareTo(x.Duration);
			if (result != 0)
				return result;
			return CompareAppointmentHandles(x, y);
		}
	}
	/// <summary>The week view's order: by day, then appointments spanning days first, then by time.</summary>
	public class WeekViewAppointmentComparer : AppointmentTimeIntervalComparer {
		public override int Compare(Appointment x, Appointment y) {
			if (ReferenceEquals(x, y))
				return 0;
			int result = x.Start.Date.CompareTo(y.Start.Date);
			if (result != 0)
				return result;
			result = y.LongerThanADay.CompareTo(x.LongerThanADay);
			if (result != 0)
				return result;
			return base.Compare(x, y);
		}
	}
	/// <summary>Puts a comparer the application gives first; the built-in order breaks its ties.</summary>
	class ExternalAppointmentTimeIntervalComparer : AppointmentTimeIntervalComparer {
		readonly IComparer<Appointment> external;
		public ExternalAppointmentTimeIntervalComparer(IComparer<Appointment> external) {
			this.external = external;
		}
		public override int Compare(Appointment x, Appointment y) {
			int result = external.Compare(x, y);
			return result != 0 ? result : base.Compare(x, y);
		}
	}
	class ExternalWeekViewAppointmentComparer : WeekViewAppointmentComparer {
		readonly IComparer<Appointment> external;
		public ExternalWeekViewAppointmentComparer(IComparer<Appointment> external) {
			this.external = external;
		}
		public override int Compare(Appointment x, Appointment y) {
			int result = external.Compare(x, y);
			return result != 0 ? result : base.Compare(x, y);
		}
	}
	#endregion
	#region AppointmentComparerProvider
	/// <summary>Hands out the appointment orders; a comparer registered in the service provider comes first.</summary>
	public abstract class AppointmentComparerProvider {
		readonly IServiceProvider provider;
		protected AppointmentComparerProvider(IServiceProvider provider) {
			this.provider = provider;
		}
		protected IComparer<Appointment> GetExternalAppointmentComparer() {
			return provider == null ? null : provider.GetService(typeof(IComparer<Appointment>)) as IComparer<Appointment>;
		}
		/// <summary>The order used when no view info gives one: by start, then longer first.</summary>
		public static AppointmentBaseComparer CreateDefaultAppointmentComparer() {
			return new AppointmentTimeIntervalComparer();
		}
		public abstract AppointmentBaseComparer CreateAppointmentComparer();
		public abstract AppointmentBaseComparer CreateWeekViewAppointmentComparer();
	}
	#endregion
}
