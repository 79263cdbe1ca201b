using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentViewInfo (status)
	public partial class AppointmentViewInfo {
		readonly ViewInfoItemCollection statusItems = new ViewInfoItemCollection();
		/// <summary>The appointment's status (free, busy, out of office ...), as the storage gives it; null where it has none.</summary>
		public IAppointmentStatus Status { get; set; }
		/// <summary>The strips that show the status along the box's side.</summary>
		public ViewInfoItemCollection StatusItems { get { return statusItems; } }
	}
	#endregion
	#region AppointmentViewInfoStatusItem
	/// <summary>
	/// The status strip of an appointment box: a background strip along the side and, over the part
	/// of it that stands for the appointment's own time, a foreground strip in the status's brush.
	/// </summary>
	public class AppointmentViewInfoStatusItem : ViewInfoItem {
		public AppointmentViewInfoStatusItem(AppointmentStatusViewInfo background, AppointmentStatusViewInfo foreground) {
			BackgroundViewInfo = background;
			ForegroundViewInfo = foreground;
		}
		public AppointmentStatusViewInfo BackgroundViewInfo { get; private set; }
		public AppointmentStatusViewInfo ForegroundViewInfo { get; private set; }
		/// <summary>The background strip's bounds; setting them moves the foreground strip by as much.</summary>
		public override Rectangle Bounds {
			get { return BackgroundViewInfo.Bounds; }
			set {
				Rectangle old = BackgroundViewInfo.Bounds;
				BackgroundViewInfo.Bounds = value;
				Rectangle foreground = ForegroundViewInfo.Bounds;
				foreground.Offset(value.X - old.X, value.Y - old.Y);
				ForegroundViewInfo.Bounds = foreground;
			}
		}
		internal override Color ForeColor { get; set; }
		/// <summary>The skin mask element the strip is cut by (the left or top status mask) and which of its images.</summary>
		public string SkinElementName { get; set; }
		public int MaskImageIndex { get; set; }
		/// <summary>Whether the strip's appointment is selected: a selected strip is cut wider, inside the selection outline.</summary>
		public bool IsAppointmentSelected { get; set; }
		/// <summary>The masked strip images a skin status painter keeps, by target bounds; null until cached.</summary>
		public Dictionary<Rectangle, Image> CachedImages { get; set; }
		/// <summary>The colour of the strip's appointment (its label's), which a skinned strip is tinted with; empty for none.</summary>
		public Color AppointmentColor { get; set; }
		/// <summary>A strip keeps the size it was laid out with.</summary>
		protected internal override Size CalcContentSize(GraphicsCache cache, Rectangle availableBounds) {
			return Bounds.Size;
		}
		/// <summary>Drawn by an appointment painter's status painter; other item painters draw no status.</summary>
		public override void Draw(GraphicsCache cache, IViewInfoItemPainter painter) {
			AppointmentPainter appointmentPainter = painter as AppointmentPainter;
			if (appointmentPainter != null && appointmentPainter.StatusPainter != null)
				appointmentPainter.StatusPainter.Draw(cache, this);
		}
	}
	#endregion
}
