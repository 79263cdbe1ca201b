using System;
using System.ComponentModel;
using DevExpress.Utils.Controls;
using DevExpress.Utils.DPI;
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
		public virtual AppointmentContinueArrowDisplayType ContinueArrowDisplayType {
			get { return continueArrowDisplayType; }
			set { SetValue(ref continueArrowDisplayType, value, "ContinueArrowDisplayType"); }
		}
		/// <summary>Whether appointments grow to show all of their content.</summary>
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool AppointmentAutoHeight {
			get { return appointmentAutoHeight; }
			set { SetValue(ref appointmentAutoHeight, value, "AppointmentAutoHeight"); }
		}
		AdjustColorMode autoAdjustForeColor;
		/// <summary>Whether an appointment's text colour is adjusted to stand out on its background.</summary>
		[DefaultValue(AdjustColorMode.Auto), NotifyParentProperty(true)]
		public AdjustColorMode AutoAdjustForeColor {
			get { return autoAdjustForeColor; }
			set { SetValue(ref autoAdjustForeColor, value, "AutoAdjustForeColor"); }
		}
		AppointmentSnapToCellsMode snapToCellsMode;
		/// <summary>Whether appointment boxes fill the cells they touch (Always), keep to their times (Never), or fill them where the box is short (Auto).</summary>
		[DefaultValue(AppointmentSnapToCellsMode.Auto), NotifyParentProperty(true)]
		public AppointmentSnapToCellsMode SnapToCellsMode {
			get { return snapToCellsMode; }
			set { SetValue(ref snapToCellsMode, value, "SnapToCellsMode"); }
		}
		/// <summary>The room between lines of appointments; a negative value takes the painter's.</summary>
		protected internal virtual int InnerAppointmentVerticalInterspacing { get { return -1; } }
		protected void SetValue<T>(ref T field, T value, string name) {
			if (Equals(field, value))
				return;
			T oldValue = field;
			field = value;
			OnChanged(name, oldValue, value);
		}
		AppointmentStatusDisplayType statusDisplayType;
		AppointmentTimeDisplayType timeDisplayType;
		int appointmentInterspacing;
		bool showClippedImages;
		bool showClippedText;
		bool showAppointmentStatusVertically;
		/// <summary>How an appointment's status is shown; each view's options give the default.</summary>
		[NotifyParentProperty(true)]
		public virtual AppointmentStatusDisplayType StatusDisplayType {
			get { return statusDisplayType; }
			set { SetValue(ref statusDisplayType, value, "StatusDisplayType"); }
		}
		/// <summary>How an appointment's times are shown: as clocks, text, or as the view sees fit.</summary>
		[NotifyParentProperty(true)]
		public AppointmentTimeDisplayType TimeDisplayType {
			get { return timeDisplayType; }
			set { SetValue(ref timeDisplayType, value, "TimeDisplayType"); }
		}
		/// <summary>The space between appointments, in pixels.</summary>
		[DefaultValue(0), NotifyParentProperty(true)]
		public virtual int AppointmentInterspacing {
			get { return appointmentInterspacing; }
			set { SetValue(ref appointmentInterspacing, value, "AppointmentInterspacing"); }
		}
		[DefaultValue(false), NotifyParentProperty(true)]
		public virtual bool ShowAppointmentStatusVertically {
			get { return showAppointmentStatusVertically; }
			set { SetValue(ref showAppointmentStatusVertically, value, "ShowAppointmentStatusVertically"); }
		}
		/// <summary>Whether images and texts that do not fit are drawn clipped; the views that allow it publish these.</summary>
		protected internal bool ShowClippedImagesInternal {
			get { return showClippedImages; }
			set { SetValue(ref showClippedImages, value, "ShowClippedImages"); }
		}
		protected internal bool ShowClippedTextInternal {
			get { return showClippedText; }
			set { SetValue(ref showClippedText, value, "ShowClippedText"); }
		}
		/// <summary>Along which side of a box laid across a row of cells its status shows: its top.</summary>
		public virtual DevExpress.PeldaTia.Drawing.ViewInfoItemAlignment StatusAlignment { get { return DevExpress.PeldaTia.Drawing.ViewInfoItemAlignment.Top; } }
		internal virtual AppointmentStatusDisplayType DefaultStatusDisplayType { get { return AppointmentStatusDisplayType.Never; } }
		internal virtual AppointmentContinueArrowDisplayType DefaultContinueArrowDisplayType { get { return AppointmentContinueArrowDisplayType.None; } }
		protected internal virtual AppointmentTimeDisplayType DefaultTimeDisplayType { get { return AppointmentTimeDisplayType.Auto; } }
		/// <summary>Puts the options every view has back to the view's defaults.</summary>
		public virtual void Reset() {
			StartTimeVisibility = AppointmentTimeVisibility.Auto;
			EndTimeVisibility = AppointmentTimeVisibility.Auto;
			ContinueArrowDisplayType = DefaultContinueArrowDisplayType;
			AppointmentAutoHeight = false;
			StatusDisplayType = DefaultStatusDisplayType;
			TimeDisplayType = DefaultTimeDisplayType;
			AppointmentInterspacing = 0;
			ShowAppointmentStatusVertically = false;
			ShowClippedImagesInternal = false;
			ShowClippedTextInternal = false;
			AutoAdjustForeColor = AdjustColorMode.Auto;
			SnapToCellsMode = AppointmentSnapToCellsMode.Auto;
		}
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			AppointmentDisplayOptions other = options as AppointmentDisplayOptions;
			if (other == null)
				return;
			StartTimeVisibility = other.StartTimeVisibility;
			EndTimeVisibility = other.EndTimeVisibility;
			ContinueArrowDisplayType = other.ContinueArrowDisplayType;
			AppointmentAutoHeight = other.AppointmentAutoHeight;
			StatusDisplayType = other.StatusDisplayType;
			SnapToCellsMode = other.SnapToCellsMode;
			TimeDisplayType = other.TimeDisplayType;
			AppointmentInterspacing = other.AppointmentInterspacing;
			ShowAppointmentStatusVertically = other.ShowAppointmentStatusVertically;
			ShowClippedImagesInternal = other.ShowClippedImagesInternal;
			ShowClippedTextInternal = other.ShowClippedTextInternal;
			AutoAdjustForeColor = other.AutoAdjustForeColor;
		}
	}
	#endregion
	#region DayViewAppointmentDisplayOptions
	/// <summary>
	/// The day view's appointment options: how the all-day area shows statuses;
	/// DayViewAppointmentDisplayOptionsEx publishes the WinForms ones.
	/// </summary>
	public class DayViewAppointmentDisplayOptions : AppointmentDisplayOptions {
		AppointmentStatusDisplayType allDayAppointmentsStatusDisplayType;
		public DayViewAppointmentDisplayOptions() {
			allDayAppointmentsStatusDisplayType = DefaultAllDayAppointmentsStatusDisplayType;
		}
		[NotifyParentProperty(true)]
		public virtual AppointmentStatusDisplayType AllDayAppointmentsStatusDisplayType {
			get { return allDayAppointmentsStatusDisplayType; }
			set { SetValue(ref allDayAppointmentsStatusDisplayType, value, "AllDayAppointmentsStatusDisplayType"); }
		}
		protected virtual AppointmentStatusDisplayType DefaultAllDayAppointmentsStatusDisplayType { get { return AppointmentStatusDisplayType.Never; } }
		bool showShadows = true;
		/// <summary>Whether boxes cast a shadow, where the view's painter draws shadows.</summary>
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool ShowShadows {
			get { return showShadows; }
			set { SetValue(ref showShadows, value, "ShowShadows"); }
		}
		System.Windows.Forms.Padding columnPadding;
		/// <summary>The room left free at the left and right of each column of time cells, beside its boxes.</summary>
		[NotifyParentProperty(true)]
		public System.Windows.Forms.Padding ColumnPadding {
			get { return columnPadding; }
			set { SetValue(ref columnPadding, value, "ColumnPadding"); }
		}
		public override void Reset() {
			base.Reset();
			ResetCore();
		}
		/// <summary>Puts the day view's own options back to their defaults.</summary>
		protected internal virtual void ResetCore() {
			AllDayAppointmentsStatusDisplayType = DefaultAllDayAppointmentsStatusDisplayType;
		}
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			DayViewAppointmentDisplayOptions other = options as DayViewAppointmentDisplayOptions;
			if (other != null)
				AllDayAppointmentsStatusDisplayType = other.AllDayAppointmentsStatusDisplayType;
		}
	}
	#endregion
	#region WeekViewAppointmentDisplayOptions
	/// <summary>The week view's appointment options.</summary>
	public class WeekViewAppointmentDisplayOptions : AppointmentDisplayOptions {
		bool showBordersForSameDayAppointments = true;
		/// <summary>Whether appointments within one day are drawn with borders (those spanning days always are).</summary>
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool ShowBordersForSameDayAppointments {
			get { return showBordersForSameDayAppointments; }
			set { SetValue(ref showBordersForSameDayAppointments, value, "ShowBordersForSameDayAppointments"); }
		}
	}
	#endregion
	#region MonthViewAppointmentDisplayOptions
	/// <summary>The month view's appointment options; MonthViewAppointmentDisplayOptionsEx publishes the WinForms ones.</summary>
	public class MonthViewAppointmentDisplayOptions : WeekViewAppointmentDisplayOptions {
	}
	#endregion
	#region TimelineViewAppointmentDisplayOptions
	/// <summary>The timeline's appointment options; the WinForms options (TimelineViewAppointmentDisplayOptionsEx, GanttViewAppointmentDisplayOptionsEx) publish those below.</summary>
	public class TimelineViewAppointmentDisplayOptions : AppointmentDisplayOptions {
		/// <summary>Whether the appointments of a row stretch to share its height.</summary>
		public virtual bool StretchAppointments { get; set; }
		public virtual StretchAppointmentsMode StretchAppointmentsMode { get; set; }
		/// <summary>The least height of an appointment sized to its content; 0 sets none.</summary>
		public virtual int AppointmentMinHeight { get; set; }
		/// <summary>The greatest height of an appointment sized to its content; 0 sets none.</summary>
		public virtual int AppointmentMaxHeight { get; set; }
	}
	#endregion
	#region GanttViewAppointmentDisplayOptions
	/// <summary>The Gantt view's appointment options; GanttViewAppointmentDisplayOptionsEx publishes the WinForms ones.</summary>
	public class GanttViewAppointmentDisplayOptions : TimelineViewAppointmentDisplayOptions {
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
