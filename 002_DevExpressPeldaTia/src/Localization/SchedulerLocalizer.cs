/*
 * Holds the scheduler's English interface texts, keyed by SchedulerStringId, and GetString looks a
 * text up by its id. An id with no text falls back to the enum's own name.
 * SchedulerLocalizedDescriptionAttribute does not use that table: it turns whatever id it is given
 * into its description text. The remaining enums only supply such description ids.
 */
using System;
using System.Collections.Generic;
namespace DevExpress.PeldaTia.Localization {
	/// <summary>
	/// Each member is a key into the strings table. New members go at the end so earlier members
	/// keep their numeric values. A member without a table entry still works, but GetString returns
	/// its name instead of a text.
	/// </summary>
	public enum SchedulerStringId {
		AppointmentFlyout_EndDateCaption, AppointmentFlyout_LocationCaption, AppointmentFlyout_ReminderCaption, AppointmentFlyout_StartDateCaption,
		Category_ResourcePopupSearchField, DateNavigationBar_BackwardButtonName, DateNavigationBar_ForwardButtonName,
		DropDownMenu_Cancel, DropDownMenu_OK, FlyoutControlReminderNone, MenuCmd_None, MenuItem_Command_NavigateScrollMoreButton,
		Menu_EnterButtonStandard, Msg_MonochromeColors, Msg_NavigateScrollMoreButton, PrintPreview_More, ScrollUpByHalfVisibleIntervalCount,
		StatusBusy, StatusBusyMenuCaption, StatusFree, StatusFreeMenuCaption, StatusOutOfOffice, StatusOutOfOfficeMenuCaption,
		StatusTentative, StatusTentativeMenuCaption, StatusWorkingElsewhere, StatusWorkingElsewhereMenuCaption,
		TimeScaleWorkDays, TimeScaleWorkDaysMenuCaption, TimeScaleWorkHours, TimeScaleWorkHoursMenuCaption, TodayButtonText, UI_Duration_EmptyItemMessage,
		MenuCmd_SplitAppointment, MenuCmd_SplitAppointmentDescription, Caption_PrevAppointment, Caption_NextAppointment
	}
	/// <summary>The scheduler's user interface texts (English).</summary>
	public static class SchedulerLocalizer {
		/// <summary>
		/// Captions ending in MenuCaption, and the MenuCmd_ ones, carry an "&amp;" before the
		/// letter that becomes the menu access key; for example, "Work &amp;Hours" underlines H.
		/// The plain variants such as "Work Hours" omit it for non-menu use. The collection
		/// initializer calls Add, so a duplicated key would throw when the type is first
		/// initialized.
		/// </summary>
		static readonly Dictionary<SchedulerStringId, string> strings = new Dictionary<SchedulerStringId, string> {
			{ SchedulerStringId.AppointmentFlyout_EndDateCaption, "End" },
			{ SchedulerStringId.AppointmentFlyout_LocationCaption, "Location" },
			{ SchedulerStringId.AppointmentFlyout_ReminderCaption, "Reminder" },
			{ SchedulerStringId.AppointmentFlyout_StartDateCaption, "Start" },
			{ SchedulerStringId.Caption_NextAppointment, "Next Appointment" },
			{ SchedulerStringId.Caption_PrevAppointment, "Previous Appointment" },
			{ SchedulerStringId.Category_ResourcePopupSearchField, "Search" },
			{ SchedulerStringId.DateNavigationBar_BackwardButtonName, "Backward" },
			{ SchedulerStringId.DateNavigationBar_ForwardButtonName, "Forward" },
			{ SchedulerStringId.DropDownMenu_Cancel, "Cancel" },
			{ SchedulerStringId.DropDownMenu_OK, "OK" },
			{ SchedulerStringId.FlyoutControlReminderNone, "None" },
			{ SchedulerStringId.MenuCmd_None, "&None" },
			{ SchedulerStringId.MenuCmd_SplitAppointment, "S&plit" },
			{ SchedulerStringId.MenuCmd_SplitAppointmentDescription, "Split the appointment in two at the time clicked on it." },
			{ SchedulerStringId.MenuItem_Command_NavigateScrollMoreButton, "More appointments" },
			{ SchedulerStringId.Menu_EnterButtonStandard, "Enter" },
			{ SchedulerStringId.Msg_MonochromeColors, "Monochrome" },
			{ SchedulerStringId.Msg_NavigateScrollMoreButton, "Scroll to the hidden appointments" },
			{ SchedulerStringId.PrintPreview_More, "More..." },
			{ SchedulerStringId.ScrollUpByHalfVisibleIntervalCount, "Scroll up" },
			{ SchedulerStringId.StatusBusy, "Busy" },
			{ SchedulerStringId.StatusBusyMenuCaption, "&Busy" },
			{ SchedulerStringId.StatusFree, "Free" },
			{ SchedulerStringId.StatusFreeMenuCaption, "&Free" },
			{ SchedulerStringId.StatusOutOfOffice, "Out Of Office" },
			{ SchedulerStringId.StatusOutOfOfficeMenuCaption, "&Out Of Office" },
			{ SchedulerStringId.StatusTentative, "Tentative" },
			{ SchedulerStringId.StatusTentativeMenuCaption, "&Tentative" },
			{ SchedulerStringId.StatusWorkingElsewhere, "Working Elsewhere" },
			{ SchedulerStringId.StatusWorkingElsewhereMenuCaption, "&Working Elsewhere" },
			{ SchedulerStringId.TimeScaleWorkDays, "Work Days" },
			{ SchedulerStringId.TimeScaleWorkDaysMenuCaption, "Work &Days" },
			{ SchedulerStringId.TimeScaleWorkHours, "Work Hours" },
			{ SchedulerStringId.TimeScaleWorkHoursMenuCaption, "Work &Hours" },
			{ SchedulerStringId.TodayButtonText, "Today" },
			{ SchedulerStringId.UI_Duration_EmptyItemMessage, "(none)" },
		};
		/// <summary>
		/// Never returns null for a value that came from the enum: ids missing from the table yield
		/// Enum.ToString(). For example, an undefined cast value such as (SchedulerStringId)99
		/// yields "99".
		/// </summary>
		public static string GetString(SchedulerStringId id) {
			string result;
			return strings.TryGetValue(id, out result) ? result : id.ToString();
		}
	}
}
namespace DevExpress.PeldaTia {
	/// <summary>A property's description, named by a string id of the scheduler's strings.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class SchedulerLocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute {
		/// <summary>
		/// A null id gives an empty description. Any other id gives its ToString text as it stands,
		/// not a lookup through GetString. So
		/// TimeRegionStringId.DayViewAppointmentDisplayOptionsShowSeparator shows that name.
		/// </summary>
		public SchedulerLocalizedDescriptionAttribute(object id) : base(id == null ? string.Empty : id.ToString()) { }
	}
}
namespace DevExpress.PeldaTia {
	/// <summary>Description ids of the HTML templates every view holds.</summary>
	public enum ViewBaseTemplatesDescriptionStrings { Appointment }
	/// <summary>Description ids of the day view's HTML templates.</summary>
	public enum DayViewTemplatesDescriptionStrings { AllDayAppointment }
}
