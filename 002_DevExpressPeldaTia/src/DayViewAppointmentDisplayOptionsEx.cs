/*
 * Extends the day view appointment display options with settings for HTML text, status strips,
 * appointment width, stretching, a separator and all-day heights. Each setter returns on a value
 * equal to the current one; otherwise it stores the value and calls OnChanged with the option
 * name, old value and new value. Two properties pass straight through to inherited internal
 * members. ResetCore and Assign extend the base versions with the separator and the two all-day
 * heights.
 */
namespace DevExpress.PeldaTia {
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.Utils;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Serializing;
	using DevExpress.DalratraPrinting;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Printing;
	using DevExpress.PeldaTia.Native;

	#region DayViewAppointmentDisplayOptionsEx
	[TypeConverter("DevExpress.PeldaTia.Design.DayViewAppointmentDisplayOptionsExTypeConverter, DevExpress.PeldaTia.v22.1.Design")]
	public class DayViewAppointmentDisplayOptionsEx : DayViewAppointmentDisplayOptions {
		/// <summary>
		/// Shared by the ShowSeparator DefaultValue attribute and ResetCore, so the designer
		/// default and the reset value stay equal.
		/// </summary>
		internal const bool DefaultShowSeparator = false;
		bool stretchAppointments;
		bool showAllDayAppointmentStatusVertically;
		bool allowHtmlText;
		bool showSeparator;
		int allDayAppointmentMinHeight;
		int allDayAppointmentMaxHeight;
		int appointmentWidth;
		/// <summary>
		/// Starts with vertical all-day status strips, stretched appointments and Fill status
		/// display, matching the DefaultValue attributes true, true and Fill, so a designer sees a
		/// fresh instance as unchanged.
		/// </summary>
		public DayViewAppointmentDisplayOptionsEx()
			: base() {
			showAllDayAppointmentStatusVertically = true;
			stretchAppointments = true;
			AllDayAppointmentsStatusDisplayType = AppointmentStatusDisplayType.Fill;
		}

		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets whether Day View appointments should draw truncated images when these appointments are too small to display their images entirely."), NotifyParentProperty(true)]
		[DefaultValue(false), DalratraSerializableProperty]
		public bool ShowClippedImages {
			// Only renames the inherited ShowClippedImagesInternal; reading and writing go
			// straight to it, as ShowClippedText does with ShowClippedTextInternal.
			get { return ShowClippedImagesInternal; }
			set { ShowClippedImagesInternal = value; }
		}
		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets whether Day View appointments should draw their text strings even when there is not enough space to do that."), NotifyParentProperty(true)]
		[DefaultValue(false), DalratraSerializableProperty]
		public bool ShowClippedText {
			get { return ShowClippedTextInternal; }
			set { ShowClippedTextInternal = value; }
		}

		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets whether to parse HTML tags that allow you to format the text in appointments."), NotifyParentProperty(true)]
		[DefaultValue(false), DalratraSerializableProperty]
		public bool AllowHtmlText {
			get { return allowHtmlText; }
			set {
				if (allowHtmlText == value) return;
				allowHtmlText = value;
				// The old value is rebuilt as the negation of the new one, which is exact for a
				// bool known to have changed after the early return.
				OnChanged(new BaseOptionChangedEventArgs("AllowHtmlText", !allowHtmlText, allowHtmlText));
			}
		}
		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets whether to display an all-day appointment status strip vertically on the left or horizontally at the top."), NotifyParentProperty(true)]
		[DefaultValue(true), DalratraSerializableProperty]
		public virtual bool ShowAllDayAppointmentStatusVertically {
			get { return showAllDayAppointmentStatusVertically; }
			set {
				// Compares through the virtual getter, so an override of the property decides what
				// counts as no change, while the stored field is still what gets written.
				if (ShowAllDayAppointmentStatusVertically == value) return;
				bool oldValue = showAllDayAppointmentStatusVertically;
				showAllDayAppointmentStatusVertically = value;
				OnChanged(new BaseOptionChangedEventArgs("ShowAllDayAppointmentStatusVertically", oldValue, showAllDayAppointmentStatusVertically));
			}
		}
		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets the custom width for all Appointments. This custom width is in effect only when the ColumnWidthMode is set to Auto, and can be ignored depending on other Scheduler settings (see the description below)."), NotifyParentProperty(true)]
		[DefaultValue(0), DalratraSerializableProperty]
		public int AppointmentWidth {
			get { return appointmentWidth; }
			set {
				// Takes any int without a range check; 0 is the default.
				if (AppointmentWidth == value) return;
				int oldValue = appointmentWidth;
				appointmentWidth = value;
				OnChanged(new BaseOptionChangedEventArgs("AppointmentWidth", oldValue, appointmentWidth));
			}
		}
		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets whether Appointments should stretch horizontally to occupy the remaining cell space. Depending on other Scheduler settings, either all Appointments in one row stretch proportionally to the cell size, or the rightmost Appointment occupies the entire available space while other Appointments retain their sizes."), NotifyParentProperty(true)]
		[DefaultValue(true), DalratraSerializableProperty]
		public bool StretchAppointments {
			get { return stretchAppointments; }
			set {
				if (StretchAppointments == value) return;
				bool oldValue = stretchAppointments;
				stretchAppointments = value;
				OnChanged(new BaseOptionChangedEventArgs("StretchAppointments", oldValue, stretchAppointments));
			}
		}
		[Category(SRCategoryNames.Appearance)]
		[SchedulerLocalizedDescription(TimeRegionStringId.DayViewAppointmentDisplayOptionsShowSeparator), NotifyParentProperty(true)]
		[DefaultValue(DefaultShowSeparator), DalratraSerializableProperty]
		public bool ShowSeparator {
			get { return showSeparator; }
			set {
				if (ShowSeparator == value) return;
				showSeparator = value;
				// Passes !value as the old value, valid because the early return guarantees the
				// value changed.
				OnChanged(new BaseOptionChangedEventArgs("ShowSeparator", !value, value));
			}
		}
		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets the minimum appointment height. This property is in effect when appointments can automatically resize based on their content (the AppointmentDisplayOptions.AppointmentAutoHeight property is enabled). In Day, WorkWeek and FullWeek Views, only all-day appointments can automatically adjust their sizes."), NotifyParentProperty(true)]
		[DefaultValue(0), DalratraSerializableProperty]
		public int AllDayAppointmentMinHeight {
			get { return allDayAppointmentMinHeight; }
			set {
				// Negative heights are rejected through Exceptions.ThrowArgumentException before
				// anything is stored; 0, the default, passes.
				if (value < 0)
					Exceptions.ThrowArgumentException("AllDayAppointmentMinHeight", value);
				if (allDayAppointmentMinHeight == value) return;
				int oldValue = allDayAppointmentMinHeight;
				allDayAppointmentMinHeight = value;
				OnChanged(new BaseOptionChangedEventArgs("AllDayAppointmentMinHeight", oldValue, allDayAppointmentMinHeight));
			}
		}
		[Category(SRCategoryNames.Appearance)]
		[Description("Gets or sets the maximum appointment height. This property is in effect when appointments can automatically resize based on their content (the AppointmentDisplayOptions.AppointmentAutoHeight property is enabled). In Day, FullWeek and WorkWeek Views, only all-day appointments can adjust their sizes."), NotifyParentProperty(true)]
		[DefaultValue(0), DalratraSerializableProperty]
		public int AllDayAppointmentMaxHeight {
			get { return allDayAppointmentMaxHeight; }
			set {
				// Same rule as the minimum: a negative value throws, 0 passes.
				if (value < 0)
					Exceptions.ThrowArgumentException("AllDayAppointmentMaxHeight", value);
				if (allDayAppointmentMaxHeight == value) return;
				int oldValue = allDayAppointmentMaxHeight;
				allDayAppointmentMaxHeight = value;
				OnChanged(new BaseOptionChangedEventArgs("AllDayAppointmentMaxHeight", oldValue, allDayAppointmentMaxHeight));
			}
		}
		/// <summary>
		/// Overridden to attach a DefaultValue of Fill that matches the constructor; reading and
		/// writing go to the base property.
		/// </summary>
		[DefaultValue(AppointmentStatusDisplayType.Fill)]
		public override AppointmentStatusDisplayType AllDayAppointmentsStatusDisplayType { get { return base.AllDayAppointmentsStatusDisplayType; } set { base.AllDayAppointmentsStatusDisplayType = value; } }
		/// <summary>
		/// Fill, the same value the constructor sets.
		/// </summary>
		protected override AppointmentStatusDisplayType DefaultAllDayAppointmentsStatusDisplayType { get { return AppointmentStatusDisplayType.Fill; } }
		protected internal override AppointmentTimeDisplayType DefaultTimeDisplayType { get { return AppointmentTimeDisplayType.Full; } }
		/// <summary>
		/// Runs the base reset first, then restores the separator and both all-day heights through
		/// their setters, so each real change raises OnChanged and 0 passes the range check.
		/// </summary>
		protected internal override void ResetCore() {
			base.ResetCore();
			ShowSeparator = DefaultShowSeparator;
			AllDayAppointmentMinHeight = 0;
			AllDayAppointmentMaxHeight = 0;
		}
		/// <summary>
		/// Copies the base options first; the extra values are copied only when the source is also
		/// a DayViewAppointmentDisplayOptionsEx, otherwise the method returns after the base copy.
		/// Each copy goes through a setter, so the height range check and change notifications
		/// apply.
		/// </summary>
		public override void Assign(BaseOptions baseOtherOptions) {
			base.Assign(baseOtherOptions);
			DayViewAppointmentDisplayOptionsEx other = baseOtherOptions as DayViewAppointmentDisplayOptionsEx;
			if (other == null) return;
			ShowSeparator = other.ShowSeparator;
			AllDayAppointmentMinHeight = other.AllDayAppointmentMinHeight;
			AllDayAppointmentMaxHeight = other.AllDayAppointmentMaxHeight;
		}
	}
	#endregion
}
