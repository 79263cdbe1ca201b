using System;
using System.Drawing;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Native {
	#region ISelectableIntervalViewInfo
	/// <summary>A laid-out element that a point can hit: its kind, interval, resource and bounds.</summary>
	public interface ISelectableIntervalViewInfo {
		SchedulerHitTest HitTestType { get; }
		TimeInterval Interval { get; }
		Resource Resource { get; }
		bool Selected { get; }
		Rectangle Bounds { get; }
	}
	#endregion
	#region ISchedulerHitInfo
	/// <summary>
	/// What a point hits, innermost first: each hit info holds the element hit and the next,
	/// enclosing one (an appointment, then its cell), ending at the None hit info.
	/// </summary>
	public interface ISchedulerHitInfo {
		Point HitPoint { get; }
		SchedulerHitTest HitTest { get; }
		ISelectableIntervalViewInfo ViewInfo { get; }
		ISchedulerHitInfo NextHitInfo { get; }
		ISchedulerHitInfo FindHitInfo(SchedulerHitTest types);
		ISchedulerHitInfo FindHitInfo(SchedulerHitTest types, SchedulerHitTest stopTypes);
		ISchedulerHitInfo FindFirstLayoutHitInfo();
	}
	#endregion
	#region Exceptions
	/// <summary>The scheduler's argument and state checks throw through these.</summary>
	public static class Exceptions {
		public static void ThrowArgumentException(string propName, object val) {
			throw new ArgumentException(string.Format("Incorrect value \"{0}\" of the \"{1}\" argument.", val, propName), propName);
		}
		public static void ThrowArgumentNullException(string propName) {
			throw new ArgumentNullException(propName);
		}
		public static void ThrowInternalException() {
			throw new InvalidOperationException("Internal scheduler error.");
		}
	}
	#endregion
}
