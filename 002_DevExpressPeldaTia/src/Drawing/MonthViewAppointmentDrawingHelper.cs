/*
 * Saves an appointment view info's expanded layout and puts it back later. The constructor
 * captures the bounds, the cached skin element infos and each status item's bounds, and LoadState
 * writes them all back onto a view info. The month-view content calculator places status bars
 * directly under the appointment's top border.
 */
using DevExpress.Utils.Drawing;
using System.Drawing;
using DevExpress.PeldaTia.Internal;
using System.Collections;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing
{
	#region ExpandedAppointmentViewInfoState
	public class ExpandedAppointmentViewInfoState {
		#region Fields
		Rectangle bounds;
		AppointmentViewInfoSkinElementInfoCache skinElements;
		/// <summary>
		/// Keys are the status item objects themselves and values are boxed Rectangles, so
		/// restoring relies on finding the same item instances again.
		/// </summary>
		Hashtable statusItemBounds = new Hashtable();
		#endregion
		public ExpandedAppointmentViewInfoState(AppointmentViewInfo aptViewInfo) {
			this.bounds = aptViewInfo.Bounds;
			this.skinElements = aptViewInfo.CachedSkinElementInfos;
			PopulateStatusItemBounds(aptViewInfo);
		}
		protected internal virtual void PopulateStatusItemBounds(AppointmentViewInfo aptViewInfo) {
			int count = aptViewInfo.StatusItems.Count;
			for (int i = 0; i < count; i++) {
				ViewInfoItem statusItem = aptViewInfo.StatusItems[i];
				// Hashtable.Add throws if the same status item appears twice in StatusItems.
				this.statusItemBounds.Add(statusItem, statusItem.Bounds);
			}
		}
		protected internal virtual void LoadState(AppointmentViewInfo aptViewInfo) {
			aptViewInfo.CachedSkinElementInfos = this.skinElements;
			aptViewInfo.Bounds = bounds;
			// The loop runs over the saved count and indexes StatusItems by position. The target
			// must hold at least that many items, each one a saved key, otherwise the lookup
			// yields null and the unboxing cast throws.
			int count = this.statusItemBounds.Count;
			for (int i = 0; i < count; i++) {
				object bounds = this.statusItemBounds[aptViewInfo.StatusItems[i]];
				aptViewInfo.StatusItems[i].Bounds = (Rectangle)bounds;
			}
		}
	}
	#endregion
	#region MonthViewAppointmentContentLayoutCalculator
	public class MonthViewAppointmentContentLayoutCalculator : WeekViewAppointmentContentLayoutCalculator {
		public MonthViewAppointmentContentLayoutCalculator(ISupportAppointments viewInfo, AppointmentPainter painter)
			: base(viewInfo, painter) {
		}
		protected internal override void OffsetStatusItemVertically(AppointmentViewInfo aptViewInfo, AppointmentViewInfoStatusItem statusItem) {
			Rectangle foregroundbounds = statusItem.ForegroundViewInfo.Bounds;
			Rectangle backgroundbounds = statusItem.BackgroundViewInfo.Bounds;
			// The background and foreground bars both start just below the top border.
			backgroundbounds.Y = aptViewInfo.TopBorderBounds.Bottom;
			foregroundbounds.Y = aptViewInfo.TopBorderBounds.Bottom;
			// Vertical status bars take the appointment's full height. Otherwise the bars keep
			// their existing heights.
			if (ShowAppointmentStatusVertically) {
				backgroundbounds.Height = aptViewInfo.Bounds.Height;
				foregroundbounds.Height = aptViewInfo.Bounds.Height;
			}
			statusItem.BackgroundViewInfo.Bounds = backgroundbounds;
			statusItem.ForegroundViewInfo.Bounds = foregroundbounds;
		}
	}
	#endregion
}
