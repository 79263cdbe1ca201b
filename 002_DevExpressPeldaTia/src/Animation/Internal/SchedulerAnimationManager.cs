using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Animation.Internal {
	/// <summary>
	/// The control's animation manager: it counts the suspensions, locks and restrictions asked of
	/// it (a drag restricts animations while it runs); it runs no animation of its own, so it paints
	/// nothing and the control paints its views.
	/// </summary>
	public class SchedulerAnimationManager : ISchedulerAnimationManager {
		readonly HashSet<object> suspenders = new HashSet<object>();
		int lockCount;
		int restrictionCount;
		public bool IsSuspended { get { return suspenders.Count > 0; } }
		public bool IsLocked { get { return lockCount > 0; } }
		public bool IsRestricted { get { return restrictionCount > 0; } }
		public void Suspend(object id) {
			suspenders.Add(id ?? this);
		}
		public void Resume(object id, bool takeSnapshot) {
			suspenders.Remove(id ?? this);
		}
		public bool Paint(GraphicsCache cache) {
			return false;
		}
		public void SetRestrictions(List<SchedulerControlChangeType> changeTypes) {
			SetRestrictions();
		}
		public void SetRestrictions() {
			restrictionCount++;
		}
		public void RemoveRestrictions(bool reset) {
			restrictionCount = reset ? 0 : Math.Max(0, restrictionCount - 1);
		}
		public void Lock() {
			lockCount++;
		}
		public void Unlock() {
			lockCount = Math.Max(0, lockCount - 1);
		}
		public void HardReset() {
			suspenders.Clear();
			lockCount = 0;
			restrictionCount = 0;
		}
		public void CompleteAnimation() {
		}
		public void Dispose() {
			HardReset();
		}
	}
}
