/*
 * A disposable animation manager. Callers suspend it and resume it by an id object, and can ask it
 * to take a snapshot on resume. It paints into a GraphicsCache and reports a bool. Its
 * restrictions are set from a list of change types, or by the overload that takes no arguments,
 * and RemoveRestrictions can reset them. It also has lock and unlock calls, a hard reset and a
 * call that completes the running animation.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Animation.Internal {
	public interface ISchedulerAnimationManager : IDisposable {
		void Suspend(object id);
		void Resume(object id, bool takeSnapshot);
		bool Paint(GraphicsCache cache);
		void SetRestrictions(List<SchedulerControlChangeType> changeTypes);
		void SetRestrictions();
		void RemoveRestrictions(bool reset);
		void Lock();
		void Unlock();
		void HardReset();
		void CompleteAnimation();
	}
}
