using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentViewInfoOptions
	/// <summary>What a box shows besides its text: how its percent complete is shown.</summary>
	public class AppointmentViewInfoOptions {
		public PercentCompleteDisplayType PercentCompleteDisplayType { get; set; }
	}
	#endregion
	#region AppointmentViewInfo
	public partial class AppointmentViewInfo {
		readonly AppointmentViewInfoOptions options = new AppointmentViewInfoOptions();
		public AppointmentViewInfoOptions Options { get { return options; } }
		/// <summary>The part of the box that shows the appointment's percent complete; empty where none is shown.</summary>
		protected internal virtual Rectangle PercentCompleteBounds { get; set; }
		protected internal virtual Color PercentCompleteColor { get; set; }
		/// <summary>Recolours the text, once, to stand out on the skin element the box keeps, where the painter is a skinned one.</summary>
		internal void AutoAdjustForeColor(AppointmentPainter painter) {
			AppointmentSkinPainter skinPainter = painter as AppointmentSkinPainter;
			if (IsAdjustedForeColor || skinPainter == null || CachedSkinElementInfos == null || CachedSkinElementInfos.Content == null)
				return;
			skinPainter.AdjustAppointmentForeColor(this, CachedSkinElementInfos.Content, null);
		}
	}
	#endregion
	#region GanttViewAppointmentPainter
	/// <summary>Paints a Gantt bar: the timeline's box with its completed part filled in a darker shade of its back colour.</summary>
	public class GanttViewAppointmentPainter : TimelineAppointmentPainter {
		public GanttViewAppointmentPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>The back colour darkened by a quarter (white where there is none).</summary>
		public static Color GetBackColorForPercentComplete(Color backColor) {
			Color color = backColor.IsEmpty ? Color.White : backColor;
			return Color.FromArgb(color.A, color.R * 3 / 4, color.G * 3 / 4, color.B * 3 / 4);
		}
		protected override void DrawBackgroundContent(GraphicsCache cache, AppointmentViewInfo viewInfo) {
			base.DrawBackgroundContent(cache, viewInfo);
			Rectangle bounds = viewInfo.PercentCompleteBounds;
			if (bounds.Width > 0 && bounds.Height > 0)
				cache.FillRectangle(viewInfo.PercentCompleteColor, bounds);
		}
	}
	#endregion
}
