using System.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;
namespace DevExpress.PeldaTia.Drawing {
	#region AppointmentViewInfo
	/// <summary>
	/// The colours an appointment is painted in (its label's and its resource's) and the skin
	/// elements it is painted with; views with their own appointment shapes name other elements.
	/// </summary>
	public partial class AppointmentViewInfo {
		/// <summary>The colour of the appointment's label; Color.Empty for none.</summary>
		public Color LabelColor { get; set; }
		/// <summary>The colour the appointment is painted in on the view's look and feel.</summary>
		public Color GetAppointmentColor(SchedulerViewInfoBase viewInfo) {
			return CheckAppointmentColor(viewInfo.View.Control.ColoredSkinElementCache, viewInfo.View.Control.LookAndFeel);
		}
		/// <summary>The colour of the appointment's resource; Color.Empty for none.</summary>
		public Color ResourceColor { get; set; }
		protected internal virtual string ContentSkinElementName { get { return SchedulerSkins.SkinAppointment; } }
		protected internal virtual string StartBorderSkinElementName { get { return SchedulerSkins.SkinAppointmentLeftBorder; } }
		protected internal virtual string EndBorderSkinElementName { get { return SchedulerSkins.SkinAppointmentRightBorder; } }
		protected internal virtual string AppointmentSkinElementName { get { return SchedulerSkins.SkinAppointment; } }
		/// <summary>The colour the appointment is painted in: its label's, or its resource's when it has no label and the skin colours such appointments.</summary>
		internal virtual Color CheckAppointmentColor(ColoredSkinElementCache elementCache, ISkinProvider lookAndFeel) {
			if (LabelColor.IsEmpty && elementCache.ColorizeNoneLabel && !ResourceColor.IsEmpty)
				return ResourceColor;
			return LabelColor;
		}
	}
	#endregion
}
