/*
 * Lays out appointment content in a timeline view. After the base bounds calculation, inner bounds
 * are clamped horizontally to the view info's bounds less ContentHorizontalGap on each side.
 * Status items start at the bottom of the top border. When statuses are shown vertically, they
 * span the appointment's height and align left.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Utils.Text;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewAppointmentContentLayoutCalculator
	public class TimelineViewAppointmentContentLayoutCalculator : TimelineViewAppointmentContentLayoutCalculatorBase {
		public TimelineViewAppointmentContentLayoutCalculator(SchedulerViewInfoBase viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
		/// <summary>
		/// Casts the base view info to SchedulerViewInfoBase; the cast throws if the object is of
		/// another type.
		/// </summary>
		protected internal SchedulerViewInfoBase ViewInfo {
			get { return ((SchedulerViewInfoBase)base.ViewInfo); }
		}
		/// <summary>
		/// With view bounds 0–500, gap 2 and inner bounds 10–600, the result is 10–498. Top and
		/// bottom are kept.
		/// </summary>
		protected internal virtual void RestrictViewInfoInnerBounds(AppointmentViewInfo aptViewInfo) {
			Rectangle viewInfoBounds = ViewInfo.Bounds;
			Rectangle aptInnerBounds = aptViewInfo.InnerBounds;
			int left = Math.Max(aptInnerBounds.Left, viewInfoBounds.Left + Painter.ContentHorizontalGap);
			int right = Math.Min(aptInnerBounds.Right, viewInfoBounds.Right - Painter.ContentHorizontalGap);
			aptViewInfo.InnerBounds = Rectangle.FromLTRB(left, aptInnerBounds.Top, right, aptInnerBounds.Bottom);
		}
		/// <summary>
		/// The clamp runs after the base calculation, so it acts on the inner bounds that
		/// calculation produced.
		/// </summary>
		protected internal override void CalculateViewInfoBounds(AppointmentViewInfo aptViewInfo) {
			base.CalculateViewInfoBounds(aptViewInfo);
			RestrictViewInfoInnerBounds(aptViewInfo);
		}
		/// <summary>
		/// Only Y, and in vertical mode Height, are changed; X and Width of both status parts stay
		/// as they were.
		/// </summary>
		protected internal override void OffsetStatusItemVertically(AppointmentViewInfo aptViewInfo, AppointmentViewInfoStatusItem statusItem) {
			Rectangle statusBackgroundBounds = statusItem.BackgroundViewInfo.Bounds;
			Rectangle statusForegroundBounds = statusItem.ForegroundViewInfo.Bounds;
			statusBackgroundBounds.Y = aptViewInfo.TopBorderBounds.Bottom;
			statusForegroundBounds.Y = aptViewInfo.TopBorderBounds.Bottom;
			if (ShowAppointmentStatusVertically) {
				statusBackgroundBounds.Height = aptViewInfo.Bounds.Height;
				statusForegroundBounds.Height = aptViewInfo.Bounds.Height;
			}
			statusItem.BackgroundViewInfo.Bounds = statusBackgroundBounds;
			statusItem.ForegroundViewInfo.Bounds = statusForegroundBounds;
		}
		/// <summary>
		/// Vertical statuses always align left; otherwise the base alignment applies.
		/// </summary>
		protected internal override ViewInfoItemAlignment StatusAlignment {
			get {
				if (ShowAppointmentStatusVertically)
					return ViewInfoItemAlignment.Left;
				return base.StatusAlignment;
			}
		}
	}
	#endregion
}
