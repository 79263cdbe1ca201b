/*
 * Describes what lies under a point of a scheduler view as a singly linked chain of hit entries.
 * Each entry holds a view info, hit-test flags, an optional point and a link to the next entry.
 * Every chain ends at the shared None entry, not at null. FindHitInfo, FindFirstLayoutHitInfo and
 * Contains all walk from the current entry along NextHitInfo until they reach None. The explicit
 * interface members only forward to the public ones.
 */
using DevExpress.PeldaTia.Native;
using System.Drawing;
using DevExpress.Utils.Text.Internal;
using DevExpress.PeldaTia;

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerHitInfo
	public class SchedulerHitInfo : ISchedulerHitInfo {
		/// <summary>
		/// Sentinel that ends every chain. Its private constructor points its NextHitInfo back at
		/// itself, so walks compare against it by reference instead of checking for null.
		/// </summary>
		static readonly SchedulerHitInfo none = new SchedulerHitInfo();
		public static SchedulerHitInfo None { get { return none; } }

		SelectableIntervalViewInfo viewInfo;
		SchedulerHitTest hitTest;
		SchedulerHitInfo nextHitInfo;
		Point hitPoint;

		private SchedulerHitInfo() {
			this.viewInfo = SelectableIntervalViewInfo.Empty;
			this.hitTest =  SchedulerHitTest.None;
			this.nextHitInfo = this;
			this.hitPoint = Point.Empty; 
		}
		public SchedulerHitInfo(SelectableIntervalViewInfo viewInfo, SchedulerHitTest hitTest)
			: this(viewInfo, hitTest, None) {
		}
		public SchedulerHitInfo(SelectableIntervalViewInfo viewInfo, SchedulerHitTest hitTest, SchedulerHitInfo nextHitInfo)
			: this(viewInfo, hitTest, nextHitInfo, Point.Empty) {
		}
		/// <summary>
		/// A null viewInfo or nextHitInfo is reported through Exceptions.ThrowArgumentException, so
		/// a chain's last entry has to link to None.
		/// </summary>
		public SchedulerHitInfo(SelectableIntervalViewInfo viewInfo, SchedulerHitTest hitTest, SchedulerHitInfo nextHitInfo, Point hitPoint) {
			if (viewInfo == null)
				Exceptions.ThrowArgumentException("viewInfo", viewInfo);
			if (nextHitInfo == null)
				Exceptions.ThrowArgumentException("nextHitInfo", nextHitInfo);
			SetProperties(viewInfo, hitTest, nextHitInfo, hitPoint);
		}
		#region ISchedulerHitInfo Members
		Point ISchedulerHitInfo.HitPoint {
			get { return HitPoint; }
		}
		public Point HitPoint {
			get { return hitPoint; }
		}
		public SchedulerHitTest HitTest {
			get { return hitTest; }
		}
		public SelectableIntervalViewInfo ViewInfo {
			get { return viewInfo; }
			protected set { viewInfo = value; }
		}
		ISelectableIntervalViewInfo ISchedulerHitInfo.ViewInfo { get { return this.ViewInfo; } }
		public SchedulerHitInfo NextHitInfo {
			get { return nextHitInfo; }
		}
		ISchedulerHitInfo ISchedulerHitInfo.NextHitInfo { get { return this.NextHitInfo; } }
		#endregion
		protected internal virtual void SetProperties(SelectableIntervalViewInfo viewInfo, SchedulerHitTest hitTest, SchedulerHitInfo nextHitInfo) {
			SetProperties(viewInfo, hitTest, nextHitInfo, Point.Empty);
		}
		protected internal virtual void SetProperties(SelectableIntervalViewInfo viewInfo, SchedulerHitTest hitTest, SchedulerHitInfo nextHitInfo, Point hitPoint) {
			this.viewInfo = viewInfo;
			this.hitTest = hitTest;
			this.nextHitInfo = nextHitInfo;
			this.hitPoint = hitPoint;
		}
		public virtual SchedulerHitInfo FindHitInfo(SchedulerHitTest types) {
			return FindHitInfo(types, SchedulerHitTest.None);
		}
		ISchedulerHitInfo ISchedulerHitInfo.FindHitInfo(SchedulerHitTest types) {
			return FindHitInfo(types);
		}
		/// <summary>
		/// Returns the first entry, from this one onward, whose flags overlap types. An entry whose
		/// flags overlap stopTypes ends the search with None. Types are tested before stop types,
		/// so any bit shared by both masks could never stop the walk; overlapping masks are
		/// therefore rejected up front.
		/// </summary>
		public SchedulerHitInfo FindHitInfo(SchedulerHitTest types, SchedulerHitTest stopTypes) {
			if ((types & stopTypes) != 0)
				Exceptions.ThrowArgumentException("stopTypes", stopTypes);
			SchedulerHitInfo hitInfo = this;
			// Example: for a chain A -> B -> C where only B carries a stop flag and only C carries
			// a wanted flag, the walk returns None at B without reaching C.
			while (hitInfo != None) {
				if ((hitInfo.HitTest & types) != 0)
					return hitInfo;
				if ((hitInfo.HitTest & stopTypes) != 0)
					return None;
				hitInfo = hitInfo.NextHitInfo;
			}
			return None;
		}
		ISchedulerHitInfo ISchedulerHitInfo.FindHitInfo(SchedulerHitTest types, SchedulerHitTest stopTypes) {
			return FindHitInfo(types, stopTypes);
		}
		public virtual SchedulerHitInfo FindFirstLayoutHitInfo() {
			// Searches with a fixed mask of several hit-test flags and no stop types, returning
			// the first entry that matches any of them.
			return FindHitInfo((SchedulerHitTest)0x18101E);
		}
		ISchedulerHitInfo ISchedulerHitInfo.FindFirstLayoutHitInfo() {
			return FindFirstLayoutHitInfo();
		}
		public virtual bool Contains(SchedulerHitTest types) {
			// Same walk as FindHitInfo without stop types, but it only answers whether a match
			// exists.
			SchedulerHitInfo hitInfo = this;
			while (hitInfo != None) {
				if ((hitInfo.HitTest & types) != 0)
					return true;
				hitInfo = hitInfo.NextHitInfo;
			}
			return false;
		}

		internal StringBlock HyperlinkBlock { get; set; }
	}
	#endregion
}
