/*
 * Holds display data for one appointment: a date, a time string, resource text, flags for
 * continuation items at the start and end, and an optional replacement subject. Callers set these
 * values through the property setters. The class itself only works out which subject to show and
 * which color to use. It reports hits as appointment content and names the same-day appointment
 * skin and its left and right border skins.
 */
using System;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.Skins;

namespace DevExpress.PeldaTia.Drawing {
	#region AgendaAppointmentViewInfo
	public class AgendaAppointmentViewInfo : AppointmentViewInfo, IAppointmentView {
		#region Fields
		DateTime date;
		string time;
		bool hasStartContinueItem;
		bool hasEndContinueItem;
		string resourceText;
		string customSubject;
		bool backgroundCustomized;
		#endregion
		public AgendaAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper)
			: base(appointment, timeZoneHelper) {
		}
		#region Properties
		public DateTime Date { get { return date; } set { date = value; } }
		/// <summary>
		/// Hits on this view are always reported as appointment content.
		/// </summary>
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.AppointmentContent; } }
		public string Subject { get { return Appointment.Subject; } }
		public string Time { get { return time; } set { time = value; } }
		public bool HasStartContinueItem { get { return hasStartContinueItem; } set { hasStartContinueItem = value; } }
		public bool HasEndContinueItem { get { return hasEndContinueItem; } set { hasEndContinueItem = value; } }
		public string ResourceText { get { return resourceText; } set { resourceText = value; } }
		/// <summary>
		/// If the custom subject is null or empty, the appointment's own subject is returned, so
		/// setting it to null or an empty string brings back the default.
		/// </summary>
		public string CustomSubject { 
			get { 
				if (!String.IsNullOrEmpty(customSubject))
					return customSubject;
				return Subject;
			} 
			set { customSubject = value; } 
		}
		#endregion
		#region Internal Properties
		/// <summary>
		/// This flag is only stored and read here; nothing in this class sets it.
		/// </summary>
		internal bool BackgroundCustomized { get { return backgroundCustomized; } set { backgroundCustomized = value; } }
		#endregion
		#region Protected Properties
		protected internal override string ContentSkinElementName { get { return SchedulerSkins.SkinAppointment; } }
		protected internal override string StartBorderSkinElementName { get { return SchedulerSkins.SkinAppointmentLeftBorder; } }
		protected internal override string EndBorderSkinElementName { get { return SchedulerSkins.SkinAppointmentRightBorder; } }
		protected internal override string AppointmentSkinElementName { get { return SchedulerSkins.SkinAppointmentSameDay; } }
		#endregion
		#region Internal Methods
		/// <summary>
		/// Picks the color the appointment is drawn with, starting from the label color.
		/// </summary>
		internal override System.Drawing.Color CheckAppointmentColor(ColoredSkinElementCache elementCache, DevExpress.Skins.ISkinProvider lookAndFeel) {
			System.Drawing.Color defaultColor = this.LabelColor;
			// The resource color replaces the label color only when the cache colorizes the none
			// label and a resource color is set. For example, if ColorizeNoneLabel is false,
			// LabelColor is returned even when ResourceColor is set.
			if (!elementCache.ColorizeNoneLabel || this.ResourceColor == System.Drawing.Color.Empty)
				return defaultColor;
			return this.ResourceColor;
		}
		#endregion
	}
	#endregion
}
