/*
 * Extends the appointment display options of the Timeline, Week and Year views with extra
 * settings. Each setter that owns a field returns early when the value is unchanged; otherwise it
 * stores the value and calls OnChanged with the property name, old value and new value. The
 * ShowClipped properties pass straight through to internal base members. Reset first runs the base
 * reset and then restores this class's own defaults. Assign copies the base settings and the extra
 * ones inside a BeginUpdate/EndUpdate pair.
 */
using System;
using DevExpress.Utils;
using System.ComponentModel;
using DevExpress.PeldaTia.Native;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Extensions;
using Array = System.Array;
using System.Linq;
using DevExpress.PeldaTia.Localization;
namespace DevExpress.PeldaTia {
	#region TimelineViewAppointmentDisplayOptionsEx
	[TypeConverter("DevExpress.PeldaTia.Design.TimelineViewAppointmentDisplayOptionsExTypeConverter, DevExpress.PeldaTia.v22.1.Design")]
	public class TimelineViewAppointmentDisplayOptionsEx : TimelineViewAppointmentDisplayOptions {
		/// <summary>
		/// These backing fields are read and written only through the properties below, so every
		/// change goes through OnChanged.
		/// </summary>
		bool showAppointmentStatusVertically;
		bool stretchAppointments;
		StretchAppointmentsMode stretchAppointmentsMode;
		bool allowHtmlText;
		int appointmentMinHeight;
		int appointmentMaxHeight;
		/// <summary>
		/// The status display type and interspacing are set here so that the instance starts at the
		/// values declared in the DefaultValue attributes below. The vertical status strip starts
		/// as true.
		/// </summary>
		public TimelineViewAppointmentDisplayOptionsEx() {
			StatusDisplayType = AppointmentStatusDisplayType.Appointment;
			this.showAppointmentStatusVertically = true;
			AppointmentInterspacing = -1;
		}
		#region AppointmentInterspacing
		/// <summary>
		/// This override exists only to attach a DefaultValue of -1 and the serialization
		/// attributes. Storage stays in the base class.
		/// </summary>
		[
		Description(""),
		DefaultValue(-1),
		DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true),
		AutoFormatEnable]
		public override int AppointmentInterspacing {
			get { return base.AppointmentInterspacing; }
			set { base.AppointmentInterspacing = value; }
		}
		#endregion
		#region ShowClippedImages
		[
		Description("Gets or sets whether Timeline View appointments should draw truncated images when these appointments are too small to display their images entirely."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public bool ShowClippedImages {
			// These are exposed publicly here, while the value itself is kept in the base class's
			// internal member.
			get { return base.ShowClippedImagesInternal; }
			set { base.ShowClippedImagesInternal = value; }
		}
		#endregion
		#region ShowClippedText
		[
		Description("Gets or sets whether Timeline View appointments should draw their text strings even when there is not enough space to do that."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public bool ShowClippedText {
			get { return base.ShowClippedTextInternal; }
			set { base.ShowClippedTextInternal = value; }
		}
		#endregion
		#region AllowHtmlText
		[
		Description("Gets or sets whether to parse HTML tags that allow you to format the text in appointments."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public bool AllowHtmlText {
			get { return allowHtmlText; }
			set {
				if(allowHtmlText == value)
					return;
				allowHtmlText = value;
				// The old value is rebuilt as !allowHtmlText after the assignment. This works
				// because a bool that passed the equality check must have flipped. For example,
				// setting true over false reports old false and new true.
				OnChanged(new BaseOptionChangedEventArgs("AllowHtmlText", !allowHtmlText, allowHtmlText));
			}
		}
		#endregion
		#region ShowStatusVertically
		[
		Description("Gets or sets whether to display appointment status strip vertically on the left or horizontally at the top."),
		DefaultValue(true), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public virtual bool ShowAppointmentStatusVertically {
			get { return showAppointmentStatusVertically; }
			set {
				// The check reads through the virtual property, so a derived override of the
				// getter decides whether the set is a no-op.
				if(ShowAppointmentStatusVertically == value) return;
				bool oldValue = showAppointmentStatusVertically;
				showAppointmentStatusVertically = value;
				OnChanged(new BaseOptionChangedEventArgs("ShowAppointmentStatusVertically", oldValue, showAppointmentStatusVertically));
			}
		}
		#endregion
		#region StretchAppointments
		[
		Description("Gets or sets whether Timeline View appointments should automatically stretch to occupy the entire time cell height. When this property is enabled, you can also use the TimelineViewAppointmentDisplayOptionsEx.StretchAppointmentsMode property to specify whether appointments can also shrink to prevent the “More Appointments” button from being displayed."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public override bool StretchAppointments {
			get { return stretchAppointments; }
			set {
				if(StretchAppointments == value)
					return;
				bool oldValue = stretchAppointments;
				stretchAppointments = value;
				OnChanged(new BaseOptionChangedEventArgs("StretchAppointments", oldValue, stretchAppointments));
			}
		}
		#endregion
		#region StretchAppointmentsMode
		[
		Description("When a Scheduler cell has too many appointments, the Scheduler hides some of them under the “More Appointments” button to maintain readability. This property allows you to force the Scheduler cells to display all of their appointments. This property is in effect only when the TimelineViewAppointmentDisplayOptionsEx.StretchAppointments setting is on."),
		DefaultValue(StretchAppointmentsMode.GrowOnly), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public override StretchAppointmentsMode StretchAppointmentsMode {
			get { return stretchAppointmentsMode; }
			set {
				if(stretchAppointmentsMode == value)
					return;
				StretchAppointmentsMode oldValue = stretchAppointmentsMode;
				stretchAppointmentsMode = value;
				OnChanged(new BaseOptionChangedEventArgs("StretchAppointmentsMode", oldValue, stretchAppointmentsMode));
			}
		}
		#endregion
		[
		Description("Gets or sets the minimum appointment height. This property is in effect when appointments can automatically resize based on their content (the AppointmentDisplayOptions.AppointmentAutoHeight property is enabled)."),
		DefaultValue(0), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public override int AppointmentMinHeight {
			get { return appointmentMinHeight; }
			set {
				// A negative value is passed to Exceptions.ThrowArgumentException before the
				// equality check or any store. Zero is the declared default.
				if(value < 0)
					Exceptions.ThrowArgumentException("AppointmentMinHeight", value);
				if(appointmentMinHeight == value)
					return;
				int oldValue = appointmentMinHeight;
				appointmentMinHeight = value;
				OnChanged(new BaseOptionChangedEventArgs("AppointmentMinHeight", oldValue, appointmentMinHeight));
			}
		}
		[
		Description("Gets or sets the maximum appointment height. This property is in effect when appointments can automatically resize based on their content (the AppointmentDisplayOptions.AppointmentAutoHeight property is enabled)."),
		DefaultValue(0), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public override int AppointmentMaxHeight {
			get { return appointmentMaxHeight; }
			set {
				// This applies the same non-negative check as AppointmentMinHeight. Min and max
				// are not compared with each other here, so any pair of non-negative values is
				// accepted.
				if(value < 0)
					Exceptions.ThrowArgumentException("AppointmentMaxHeight", value);
				if(appointmentMaxHeight == value)
					return;
				int oldValue = appointmentMaxHeight;
				appointmentMaxHeight = value;
				OnChanged(new BaseOptionChangedEventArgs("AppointmentMaxHeight", oldValue, appointmentMaxHeight));
			}
		}
		/// <summary>
		/// This override only changes the DefaultValue attribute to Appointment, matching the
		/// constructor; get and set defer to the base.
		/// </summary>
		[DefaultValue(AppointmentStatusDisplayType.Appointment)]
		public override AppointmentStatusDisplayType StatusDisplayType {
			get { return base.StatusDisplayType; }
			set { base.StatusDisplayType = value; }
		}
		/// <summary>
		/// These defaults are supplied to the base class, which can use them when resolving its own
		/// default status and time display.
		/// </summary>
		internal override AppointmentStatusDisplayType DefaultStatusDisplayType {
			get { return AppointmentStatusDisplayType.Appointment; }
		}
		protected internal override AppointmentTimeDisplayType DefaultTimeDisplayType {
			get { return AppointmentTimeDisplayType.Auto; }
		}
		/// <summary>
		/// The base Reset does not know about the -1 interspacing, the height limits, HTML text,
		/// stretch settings or the vertical-status flag, so they are restored here after it runs.
		/// </summary>
		public override void Reset() {
			// The base reset runs first so the assignments that follow override whatever it
			// restores. Each assignment goes through its setter, so only values that actually
			// change raise OnChanged.
			base.Reset();
			AppointmentInterspacing = -1;
			AppointmentMinHeight = 0;
			AppointmentMaxHeight = 0;
			AllowHtmlText = false;
			StretchAppointments = false;
			StretchAppointmentsMode = StretchAppointmentsMode.GrowOnly;
			ShowAppointmentStatusVertically = true;
		}
		public override void Assign(BaseOptions options) {
			// The BeginUpdate and EndUpdate pair groups the many setter calls into one update.
			// Placing EndUpdate in finally keeps the update count balanced even when a setter
			// throws, for example on a negative height.
			BeginUpdate();
			try {
				base.Assign(options);
				// Any BaseOptions is accepted. When the source is not this exact option type, only
				// what the base Assign copies is taken over.
				TimelineViewAppointmentDisplayOptionsEx source = options as TimelineViewAppointmentDisplayOptionsEx;
				if (source != null)
				{
					// AutoAdjustForeColor, HTML text, stretching, status orientation and the
					// height limits are copied here.
					this.AutoAdjustForeColor = source.AutoAdjustForeColor;
					AllowHtmlText = source.AllowHtmlText;
					StretchAppointments = source.StretchAppointments;
					StretchAppointmentsMode = source.StretchAppointmentsMode;
					ShowAppointmentStatusVertically = source.ShowAppointmentStatusVertically;
					AppointmentMinHeight = source.AppointmentMinHeight;
					AppointmentMaxHeight = source.AppointmentMaxHeight;
				}
			} finally {
				EndUpdate();
			}
		}
	}
	#endregion
	#region WeekViewAppointmentDisplayOptionsEx
	/// <summary>
	/// Week View options keep ShowAppointmentStatusVertically in the base class. This class only
	/// re-exposes it and adds HTML text and a -1 default interspacing.
	/// </summary>
	public class WeekViewAppointmentDisplayOptionsEx : WeekViewAppointmentDisplayOptions {
		/// <summary>
		/// new hides the base constant of the same name, so references inside this class, including
		/// the DefaultValue attribute, use -1.
		/// </summary>
		internal new const int DefaultAppointmentInterspacing = -1;
		bool allowHtmlText;
		public WeekViewAppointmentDisplayOptionsEx() {
			StatusDisplayType = AppointmentStatusDisplayType.Appointment;
			AppointmentInterspacing = DefaultAppointmentInterspacing;
		}
		#region AppointmentInterspacing
		[
		Description(""),
		DefaultValue(DefaultAppointmentInterspacing),
		DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true),
		AutoFormatEnable]
		public override int AppointmentInterspacing {
			get { return base.AppointmentInterspacing; }
			set { base.AppointmentInterspacing = value; }
		}
		#endregion
		#region ShowClippedImages
		[
		Description("Gets or sets whether Week View appointments should draw truncated images when these appointments are too small to display their images entirely."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public bool ShowClippedImages {
			get { return base.ShowClippedImagesInternal; }
			set { base.ShowClippedImagesInternal = value; }
		}
		#endregion
		#region ShowClippedText
		[
		Description("Gets or sets whether Week View appointments should draw their text strings even when there is not enough space to do that."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public bool ShowClippedText {
			get { return base.ShowClippedTextInternal; }
			set { base.ShowClippedTextInternal = value; }
		}
		#endregion
		#region AllowHtmlText
		[
		Description("Gets or sets whether to parse HTML tags that allow you to format the text in appointments."),
		DefaultValue(false), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public bool AllowHtmlText {
			get { return allowHtmlText; }
			set {
				if(allowHtmlText == value)
					return;
				allowHtmlText = value;
				OnChanged(new BaseOptionChangedEventArgs("AllowHtmlText", !allowHtmlText, allowHtmlText));
			}
		}
		#endregion
		#region ShowAppointmentStatusVertically
		/// <summary>
		/// These attributes make the inherited property visible and serialized in the designer. The
		/// accessors just delegate to the base.
		/// </summary>
		[
Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("Gets or sets whether to display appointment status strip vertically on the left or horizontally at the top."),
		DefaultValue(true), DalratraSerializableProperty, Category("Appearance"), NotifyParentProperty(true)]
		public override bool ShowAppointmentStatusVertically {
			get { return base.ShowAppointmentStatusVertically; }
			set { base.ShowAppointmentStatusVertically = value; }
		}
		#endregion
		[DefaultValue(AppointmentStatusDisplayType.Appointment)]
		public override AppointmentStatusDisplayType StatusDisplayType {
			get { return base.StatusDisplayType; }
			set { base.StatusDisplayType = value; }
		}
		internal override AppointmentStatusDisplayType DefaultStatusDisplayType {
			get { return AppointmentStatusDisplayType.Appointment; }
		}
		protected internal override AppointmentTimeDisplayType DefaultTimeDisplayType {
			get { return AppointmentTimeDisplayType.Auto; }
		}
		/// <summary>
		/// Only the interspacing and HTML flag are restored beyond the base reset. The status-strip
		/// orientation is left to the base Reset.
		/// </summary>
		public override void Reset() {
			base.Reset();
			AppointmentInterspacing = DefaultAppointmentInterspacing;
			AllowHtmlText = false;
		}
	}
	#endregion
	#region YearViewAppointmentDisplayOptionsEx
	/// <summary>
	/// It inherits the Month View extended options and changes two defaults: status display becomes
	/// None and the continue-arrow default becomes None.
	/// </summary>
	public class YearViewAppointmentDisplayOptionsEx : MonthViewAppointmentDisplayOptionsEx {
		const AppointmentStatusDisplayType YearViewDefaultStatusDisplayType = AppointmentStatusDisplayType.None;
		public YearViewAppointmentDisplayOptionsEx() {
			// This overrides whatever status type the base constructor set, so a new instance
			// starts at None, matching the DefaultValue attribute.
			StatusDisplayType = YearViewDefaultStatusDisplayType;
		}
		[DefaultValue(YearViewDefaultStatusDisplayType)]
		public override AppointmentStatusDisplayType StatusDisplayType {
			get { return base.StatusDisplayType; }
			set { base.StatusDisplayType = value; }
		}
		#region ContinueArrowDisplayType
		/// <summary>
		/// The continue-arrow setting is hidden from the property grid, from the code editor and
		/// from both serializers, while the getter and setter still work through the base.
		/// </summary>
		[Description(""), EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DalratraSerializableProperty(DalratraSerializationVisibility.Hidden)]
		public override AppointmentContinueArrowDisplayType ContinueArrowDisplayType {
			get { return base.ContinueArrowDisplayType; }
			set { base.ContinueArrowDisplayType = value; }
		}
		#endregion
		/// <summary>
		/// It supplies None as the default continue-arrow type to the base class.
		/// </summary>
		internal override AppointmentContinueArrowDisplayType DefaultContinueArrowDisplayType {
			get { return AppointmentContinueArrowDisplayType.None; }
		}
		public override void Reset() {
			base.Reset();
			// The base reset restores the status type of its own class, so None is assigned again
			// afterwards to keep the Year View default.
			StatusDisplayType = YearViewDefaultStatusDisplayType;
		}
	}
	#endregion
}
