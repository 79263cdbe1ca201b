/*
 * Extends the Month View appointment display options with HTML text, appointment stretching, a
 * stretch mode and minimum and maximum heights. It also republishes some base settings
 * (interspacing, clipped images and text, vertical status strip, status display type) with
 * designer and serialization attributes. Every setter for the fields kept here returns early when
 * the value is unchanged; otherwise it stores the value and calls OnChanged with the property name
 * and the old and new values, so listeners see only real changes. Reset and Assign both go through
 * these setters, so they raise the same notifications and the height checks apply to them too.
 */
#region Using Directives

using System.ComponentModel;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Controls;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Localization;

#endregion

namespace DevExpress.PeldaTia {
	#region MonthViewAppointmentDisplayOptionsEx
	[TypeConverter("DevExpress.PeldaTia.Design.MonthViewAppointmentDisplayOptionsExTypeConverter, DevExpress.PeldaTia.v22.1.Design")]
	public class MonthViewAppointmentDisplayOptionsEx : MonthViewAppointmentDisplayOptions {
		/// <summary>
		/// Backing fields for the options this class adds; the inherited options are stored by the
		/// base class and reached through its properties.
		/// </summary>
		bool stretchAppointments;
		bool allowHtmlText;
		int appointmentMinHeight;
		int appointmentMaxHeight;
		StretchAppointmentsMode stretchAppointmentsMode;
		/// <summary>
		/// Sets the two inherited values whose defaults differ here to match the DefaultValue
		/// attributes below (-1 and Bounds), so a fresh instance reports them as defaults and the
		/// designer leaves them out of generated code.
		/// </summary>
		public MonthViewAppointmentDisplayOptionsEx() {
			StatusDisplayType = AppointmentStatusDisplayType.Bounds;
			AppointmentInterspacing = -1;
		}
		#region Properties
		[Description("")]
		[DefaultValue(-1)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[AutoFormatEnable()]
		public override int AppointmentInterspacing {
			get { return base.AppointmentInterspacing; }
			set { base.AppointmentInterspacing = value; }
		}
		[DefaultValue(false)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets whether Month View appointments should draw truncated images when these appointments are too small to display their images entirely.")]
		public bool ShowClippedImages {
			// Forwards to an internal base property, exposing it publicly with serialization
			// attributes; any change notification is left to the base.
			get { return base.ShowClippedImagesInternal; }
			set { base.ShowClippedImagesInternal = value; }
		}
		[DefaultValue(false)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets whether Month View appointments should draw their text strings even when there is not enough space to do that.")]
		public bool ShowClippedText {
			get { return base.ShowClippedTextInternal; }
			set { base.ShowClippedTextInternal = value; }
		}
		[DefaultValue(false)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets whether to parse HTML tags that allow you to format the text in appointments.")]
		public bool AllowHtmlText {
			get { return allowHtmlText; }
			set {
				if (allowHtmlText == value)
					return;
				allowHtmlText = value;
				// The setter only gets here after a real change, so negating the new bool gives
				// the previous value; for example, switching from false to true reports old false
				// and new true.
				OnChanged(new BaseOptionChangedEventArgs("AllowHtmlText", !allowHtmlText, allowHtmlText));
			}
		}
		[DefaultValue(true)]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets whether to display appointment status strip vertically on the left or horizontally at the top.")]
		public override bool ShowAppointmentStatusVertically { get { return base.ShowAppointmentStatusVertically; } set { base.ShowAppointmentStatusVertically = value; } }
		[DefaultValue(AppointmentStatusDisplayType.Bounds)]
		public override AppointmentStatusDisplayType StatusDisplayType { get { return base.StatusDisplayType; } set { base.StatusDisplayType = value; } }
		[DefaultValue(false)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets whether appointments should automatically stretch to fill Month View time cells. When this property is enabled, you can also use the MonthViewAppointmentDisplayOptionsEx.StretchAppointmentsMode property to specify whether appointments can also shrink to prevent the “More Appointments” button from being displayed.")]
		public virtual bool StretchAppointments {
			get { return stretchAppointments; }
			set {
				{
					// Compares through the virtual getter rather than the field, so an override of
					// StretchAppointments decides what counts as unchanged.
					if (StretchAppointments == value)
						return;
					bool oldValue = stretchAppointments;
					stretchAppointments = value;
					OnChanged(new BaseOptionChangedEventArgs("StretchAppointments", oldValue, stretchAppointments));
				}
			}
		}
		[DefaultValue(StretchAppointmentsMode.GrowOnly)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("When a Scheduler cell has too many appointments, the Scheduler hides some of them under the “More Appointments” button to maintain readability. This property allows you to force the Scheduler cells to display all of their appointments. This property is in effect only when the MonthViewAppointmentDisplayOptionsEx.StretchAppointments setting is on.")]
		public StretchAppointmentsMode StretchAppointmentsMode {
			get { return stretchAppointmentsMode; }
			set {
				if (stretchAppointmentsMode == value)
					return;
				StretchAppointmentsMode oldValue = stretchAppointmentsMode;
				stretchAppointmentsMode = value;
				OnChanged(new BaseOptionChangedEventArgs("StretchAppointmentsMode", oldValue, stretchAppointmentsMode));
			}
		}
		[DefaultValue(0)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets the minimum appointment height. This property is in effect when appointments can automatically resize based on their content (the AppointmentDisplayOptions.AppointmentAutoHeight property is enabled).")]
		public virtual int AppointmentMinHeight {
			get { return appointmentMinHeight; }
			set {
				// A negative height is handed to Exceptions.ThrowArgumentException before the
				// equality check or any assignment; 0, the default, is accepted.
				if (value < 0)
					Exceptions.ThrowArgumentException("AppointmentMinHeight", value);
				if (appointmentMinHeight == value)
					return;
				int oldValue = appointmentMinHeight;
				appointmentMinHeight = value;
				OnChanged(new BaseOptionChangedEventArgs("AppointmentMinHeight", oldValue, appointmentMinHeight));
			}
		}
		[DefaultValue(0)]
		[DalratraSerializableProperty()]
		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets the maximum appointment height. This property is in effect when appointments can automatically resize based on their content (the AppointmentDisplayOptions.AppointmentAutoHeight property is enabled).")]
		public virtual int AppointmentMaxHeight {
			get { return appointmentMaxHeight; }
			set {
				// Same range rule as AppointmentMinHeight: negatives go to the exception helper,
				// and 0 is the default.
				if (value < 0)
					Exceptions.ThrowArgumentException("AppointmentMaxHeight", value);
				if (appointmentMaxHeight == value)
					return;
				int oldValue = appointmentMaxHeight;
				appointmentMaxHeight = value;
				OnChanged(new BaseOptionChangedEventArgs("AppointmentMaxHeight", oldValue, appointmentMaxHeight));
			}
		}
		#endregion
		/// <summary>
		/// These two overrides give this class its own default status display (Bounds) and default
		/// time display (Text) in place of the inherited ones.
		/// </summary>
		internal override AppointmentStatusDisplayType DefaultStatusDisplayType { get { return AppointmentStatusDisplayType.Bounds; } }
		protected internal override AppointmentTimeDisplayType DefaultTimeDisplayType { get { return AppointmentTimeDisplayType.Text; } }
		/// <summary>
		/// The base restores the shared options first, then each added option is set back to the
		/// value named in its DefaultValue attribute; a property already at its default raises no
		/// change event, so Reset on an untouched instance adds no notifications of its own here.
		/// </summary>
		public override void Reset() {
			base.Reset();
			AppointmentInterspacing = -1;
			AppointmentMinHeight = 0;
			AppointmentMaxHeight = 0;
			StretchAppointments = false;
			AllowHtmlText = false;
			StretchAppointmentsMode = StretchAppointmentsMode.GrowOnly;
		}
		public override void Assign(BaseOptions baseOtherOptions) {
			base.Assign(baseOtherOptions);
			// Shared options are copied by the base first. HTML text, stretching and the heights
			// are taken only when the source is also MonthViewAppointmentDisplayOptionsEx;
			// otherwise they keep their current values.
			MonthViewAppointmentDisplayOptionsEx otherOptions = baseOtherOptions as MonthViewAppointmentDisplayOptionsEx;
			if (otherOptions == null)
				return;
			// Copied in this order through the setters, so each differing value raises its own
			// change event and the non-negative height check applies to the copied heights.
			AllowHtmlText = otherOptions.AllowHtmlText;
			StretchAppointments = otherOptions.StretchAppointments;
			StretchAppointmentsMode = otherOptions.StretchAppointmentsMode;
			AppointmentMinHeight = otherOptions.AppointmentMinHeight;
			AppointmentMaxHeight = otherOptions.AppointmentMaxHeight;
		}
	}
	#endregion
}
