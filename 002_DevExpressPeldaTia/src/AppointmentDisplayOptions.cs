using System;
using System.ComponentModel;
using DevExpress.Utils.Controls;
namespace DevExpress.PeldaTia {
	#region AppointmentTimeVisibility
	public enum AppointmentTimeVisibility { Auto, Always, Never }
	#endregion
	#region AppointmentDisplayOptions
	/// <summary>
	/// How a view shows its appointments' times and continue arrows; each change is reported to
	/// the options' listeners.
	/// </summary>
	public class AppointmentDisplayOptions : BaseOptions {
		AppointmentTimeVisibility startTimeVisibility;
		AppointmentTimeVisibility endTimeVisibility;
		AppointmentContinueArrowDisplayType continueArrowDisplayType;
		bool appointmentAutoHeight;
		[DefaultValue(AppointmentTimeVisibility.Auto), NotifyParentProperty(true)]
		public AppointmentTimeVisibility StartTimeVisibility {
			get { return startTimeVisibility; }
			set { SetValue(ref startTimeVisibility, value, "StartTimeVisibility"); }
		}
		[DefaultValue(AppointmentTimeVisibility.Auto), NotifyParentProperty(true)]
		public AppointmentTimeVisibility EndTimeVisibility {
			get { return endTimeVisibility; }
			set { SetValue(ref endTimeVisibility, value, "EndTimeVisibility"); }
		}
		[DefaultValue(AppointmentContinueArrowDisplayType.None), NotifyParentProperty(true)]
		public AppointmentContinueArrowDisplayType ContinueArrowDisplayType {
			get { return continueArrowDisplayType; }
			set { SetValue(ref continueArrowDisplayType, value, "ContinueArrowDisplayType"); }
		}
		/// <summary>Whether appointments grow to show all of their content.</summary>
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool AppointmentAutoHeight {
			get { return appointmentAutoHeight; }
			set { SetValue(ref appointmentAutoHeight, value, "AppointmentAutoHeight"); }
		}
		protected void SetValue<T>(ref T field, T value, string name) {
			if (Equals(field, value))
				return;
			T oldValue = field;
			field = value;
			OnChanged(name, oldValue, value);
		}
	}
	#endregion
	#region AgendaViewAppointmentDisplayOptions
	/// <summary>
	/// What the agenda's rows show: the resource column and its width, the subject row height
	/// (0 sizes rows to their text), a bold or multi-line subject, HTML text and the label.
	/// </summary>
	public class AgendaViewAppointmentDisplayOptions : AppointmentDisplayOptions {
		bool showResource = true;
		int resourceAreaWidth;
		int subjectAreaHeight;
		bool subjectBold;
		bool allowMultiLineSubject;
		bool allowHtmlText;
		bool showLabel = true;
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool ShowResource { get { return showResource; } set { SetValue(ref showResource, value, "ShowResource"); } }
		[DefaultValue(0), NotifyParentProperty(true)]
		public int ResourceAreaWidth { get { return resourceAreaWidth; } set { SetValue(ref resourceAreaWidth, Math.Max(0, value), "ResourceAreaWidth"); } }
		[DefaultValue(0), NotifyParentProperty(true)]
		public int SubjectAreaHeight { get { return subjectAreaHeight; } set { SetValue(ref subjectAreaHeight, Math.Max(0, value), "SubjectAreaHeight"); } }
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool SubjectBold { get { return subjectBold; } set { SetValue(ref subjectBold, value, "SubjectBold"); } }
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool AllowMultiLineSubject { get { return allowMultiLineSubject; } set { SetValue(ref allowMultiLineSubject, value, "AllowMultiLineSubject"); } }
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool AllowHtmlText { get { return allowHtmlText; } set { SetValue(ref allowHtmlText, value, "AllowHtmlText"); } }
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool ShowLabel { get { return showLabel; } set { SetValue(ref showLabel, value, "ShowLabel"); } }
	}
	#endregion
}
