using System;
using DevExpress.LookAndFeel;
using DevExpress.Utils.DPI;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.Controls;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerPaintStyle
	/// <summary>
	/// A look of the scheduler: it makes the painter of each view, and the look and feel its painters
	/// take skins and colours from. The control holds its styles in a SchedulerPaintStyleCollection,
	/// which owns (and disposes) them.
	/// </summary>
	public abstract class SchedulerPaintStyle : IDisposable {
		UserLookAndFeel userLookAndFeel;
		public abstract string Name { get; }
		/// <summary>Whether the style can be used on this system.</summary>
		public virtual bool IsAvailable { get { return true; } }
		/// <summary>The control the style paints; set when the control takes the style in.</summary>
		protected internal SchedulerControl Scheduler { get; internal set; }
		/// <summary>The DPI scale of the control, passed on to the painters the style makes.</summary>
		internal ScaleHelper ScaleDPI { get { return Scheduler != null ? Scheduler.ScaleHelper : ScaleHelper.NoScale; } }
		/// <summary>The style's own look and feel, made on first use; its parent is the control's.</summary>
		public UserLookAndFeel UserLookAndFeel {
			get {
				if (userLookAndFeel == null) {
					userLookAndFeel = CreateUserLookAndFeel();
					if (Scheduler != null)
						userLookAndFeel.ParentLookAndFeel = Scheduler.LookAndFeel;
				}
				return userLookAndFeel;
			}
		}
		public abstract ViewPainter CreateDayViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateWorkWeekViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateWeekViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateMonthViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateTimelineViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateYearViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateGanttViewPainter(bool isRightToLeft);
		public abstract ViewPainter CreateAgendaViewPainter(bool isRightToLeft);
		/// <summary>The painter of the line under the date navigation bar, made for the active view.</summary>
		public abstract DateNavigationBarPainter CreateDateNavigationBarPainter();
		protected internal abstract UserLookAndFeel CreateUserLookAndFeel();
		/// <summary>The painter of the control's frame of the given border style: none for NoBorder, a line for the others.</summary>
		public virtual BorderPainter CreateBorderPainter(BorderStyles borderStyle) {
			if (borderStyle == BorderStyles.NoBorder)
				return new EmptyBorderPainter();
			return new BorderPainter();
		}
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing) {
			if (disposing)
				userLookAndFeel = null;
			Scheduler = null;
		}
	}
	#endregion
}
