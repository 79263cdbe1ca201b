/*
 * Base view info for scheduler elements that have bounds, a time interval and a resource, and that
 * can be selected and hit-tested. Bounds are stored in OriginalBounds, ScrollBounds shifts them up
 * by ScrollOffset, and hit testing uses HitTestBounds, which defaults to Bounds. CalculateHitInfo
 * chains results: a hit wraps the incoming next hit info, and a miss passes it on unchanged. A
 * shared empty instance with an Undefined hit type stands in where no element exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SelectableIntervalViewInfo (base for all elements with Bounds)
	public abstract class SelectableIntervalViewInfo : ObjectInfoArgs, DevExpress.PeldaTia.Native.ISelectableIntervalViewInfo {
		#region Fields
		static readonly EmptySelectableIntervalViewInfo emptyViewInfo = new EmptySelectableIntervalViewInfo();
		TimeInterval interval = TimeInterval.Empty;
		Resource resource = DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty;
		bool selected;
		#endregion
		string toolTipText = String.Empty;
		public string ToolTipText { get { return toolTipText; } set { toolTipText = value; } }
		protected SelectableIntervalViewInfo() {
		}
		#region Properties
		public virtual int ScrollOffset { get; set; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public virtual Rectangle ScrollBounds { get { return Bounds.WithOffset(0, -ScrollOffset); } }
		public override Rectangle Bounds {
			get { return OriginalBounds; }
			set { OriginalBounds = value; }
		}
		public virtual Rectangle HitTestBounds { get { return Bounds; } }
		public virtual TimeInterval Interval { get { return interval; } set { interval = value; } }
		/// <summary>
		/// OnSelectionChanged runs only on a real change; assigning the current value does nothing.
		/// </summary>
		public virtual bool Selected { get { return selected; } set { if (selected == value) return; selected = value; OnSelectionChanged(); } }
		/// <summary>
		/// A null value is routed to Exceptions.ThrowArgumentException together with the current
		/// resource. The default is ResourceBase.Empty rather than null.
		/// </summary>
		public virtual Resource Resource { get { return resource; } set { if (value == null) DevExpress.PeldaTia.Native.Exceptions.ThrowArgumentException("Resource", resource); resource = value; } }
		public bool ShouldShowToolTip { get; set; }
		internal bool HotTrackedInternal { get; set; }
		internal ResourceCategory ResourceCategory { get; set; }
		protected internal Rectangle OriginalBounds { get; set; }
		protected internal virtual bool AllowHotTrack { get { return false; } }
		#endregion
		SchedulerHitTest DevExpress.PeldaTia.Native.ISelectableIntervalViewInfo.HitTestType { get { return HitTestType; } }
		public static SelectableIntervalViewInfo Empty { get { return emptyViewInfo; } }
		public abstract SchedulerHitTest HitTestType { get; }
		/// <summary>
		/// Callers pass the hit info already found as nextHitInfo. A point inside HitTestBounds
		/// yields a new info that keeps it as NextHitInfo, so one point can build a chain across
		/// nested elements.
		/// </summary>
		public virtual SchedulerHitInfo CalculateHitInfo(Point pt, SchedulerHitInfo nextHitInfo) {
			if (HitTestBounds.Contains(pt))
				return new SchedulerHitInfo(this, HitTestType, nextHitInfo, pt);
			else
				return nextHitInfo;
		}
		[Obsolete("You should use the 'CalculateHitInfo' instead", false), EditorBrowsable(EditorBrowsableState.Never)]
		public void CalcHitInfo(SchedulerHitInfo info, Point pt) {
			// Starting from SchedulerHitInfo.None and copying the result into the caller's object
			// keeps the fill-in-place signature working on top of CalculateHitInfo.
			SchedulerHitInfo operInfo = CalculateHitInfo(pt, SchedulerHitInfo.None);
			info.SetProperties(operInfo.ViewInfo, operInfo.HitTest, operInfo.NextHitInfo, operInfo.HitPoint);
		}
		protected virtual void OnSelectionChanged() {
		}
		/// <summary>
		/// Raises the element's custom draw event with the default drawing handed in; true when a
		/// handler drew the element. Elements with no such event draw by default.
		/// </summary>
		protected internal virtual bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			return false;
		}
		#region Inner Classes
		internal sealed class EmptySelectableIntervalViewInfo : SelectableIntervalViewInfo {
			public EmptySelectableIntervalViewInfo() {
			}
			public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Undefined; } }
		}
		#endregion
	}
	#endregion
}
