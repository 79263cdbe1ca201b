/*
 * Holds scheduler behavior settings: the time region validation span, touch, mouse wheel, current
 * time marker, async layout, zoom gesture and layout update on resize. Setters return on equal
 * values and otherwise report the name, old value and new value through OnChanged. TouchAllowed
 * and MouseWheelScrollAction forward to inherited members. ResetCore restores the base settings
 * and then the validation interval, resize update, async mode and zoom gesture, and Assign copies
 * InstantLayoutUpdateOnResize beyond the base.
 */
namespace DevExpress.PeldaTia {
	using System;
	using System.ComponentModel;
    using System.Windows.Forms;
	using DevExpress.Utils;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Serializing;
	using System.ComponentModel.Design.Serialization;

	#region OptionsBehavior
	public class SchedulerOptionsBehavior : SchedulerOptionsBehaviorBase {
		/// <summary>
		/// TimeSpan.FromDays(3650) serves as the field's start value, as the replacement for
		/// non-positive input and as the baseline for serialization.
		/// </summary>
		internal static readonly TimeSpan DefaultTimeRegionValidationInterval = TimeSpan.FromDays(3650);
		const bool DefaultInstantLayoutUpdateOnResize = true;
		const bool DefaultUseAsyncMode = true;
		const SchedulerZoomGestureBehavior DefaultZoomGestureBehavior = SchedulerZoomGestureBehavior.SwitchView;
		bool useAsyncMode = DefaultUseAsyncMode;
		bool instantLayoutUpdateOnResize = DefaultInstantLayoutUpdateOnResize;
		TimeSpan timeRegionValidationInterval = DefaultTimeRegionValidationInterval;
		SchedulerZoomGestureBehavior zoomGestureBehavior;

		[DalratraSerializableProperty]
		[SchedulerLocalizedDescription(TimeRegionStringId.OptionsBehaviorTimeRegionValidationInterval)]
		[NotifyParentProperty(true)]
		public TimeSpan TimeRegionValidationInterval {
			get { return timeRegionValidationInterval; }
			set {
				if (TimeRegionValidationInterval == value)
					return;
				// Zero or negative spans are replaced with the default; for example, TimeSpan.Zero
				// or minus one day stores 3650 days.
				if (value.Ticks <= 0L)
					value = DefaultTimeRegionValidationInterval;
				TimeSpan oldValue = timeRegionValidationInterval;
				timeRegionValidationInterval = value;
				OnChanged(new BaseOptionChangedEventArgs("TimeRegionValidationInterval", oldValue, value));
			}
		}
		[DalratraSerializableProperty]
		[Description("Gets or sets whether the touch device input is analyzed.")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool TouchAllowed {
			get { return InnerTouchAllowed; }
			set { InnerTouchAllowed = value; }
		}
		[DalratraSerializableProperty]
		[Description("Gets or sets how the mouse wheel scrolling direction is interpreted.")]
		[DefaultValue(MouseWheelScrollAction.VerticalScroll)]
		[NotifyParentProperty(true)]
		public MouseWheelScrollAction MouseWheelScrollAction {
			get { return InnerMouseWheelScrollAction; }
			set { InnerMouseWheelScrollAction = value; }
		}
		CurrentTimeVisibility showCurrentTime = CurrentTimeVisibility.Auto;
		/// <summary>When the views that have a time scale mark the current time: Auto marks it in a view that shows today.</summary>
		[DefaultValue(CurrentTimeVisibility.Auto)]
		[NotifyParentProperty(true)]
		public CurrentTimeVisibility ShowCurrentTime {
			get { return showCurrentTime; }
			set {
				if (showCurrentTime == value)
					return;
				CurrentTimeVisibility oldValue = showCurrentTime;
				showCurrentTime = value;
				OnChanged(new BaseOptionChangedEventArgs("ShowCurrentTime", oldValue, value));
			}
		}
		[DalratraSerializableProperty]
		[Description("Gets or sets whether the layout calculations are multi-threaded.")]
		[DefaultValue(DefaultUseAsyncMode)]
		[NotifyParentProperty(true)]
		public bool UseAsyncMode {
			get { return useAsyncMode; }
			set {
				if (UseAsyncMode == value) return;
				useAsyncMode = value;
				// Read after the assignment, !useAsyncMode yields the previous value because the
				// value is known to have changed.
				OnChanged(new BaseOptionChangedEventArgs("UseAsyncMode", !useAsyncMode, useAsyncMode));
			}
		}

		[DalratraSerializableProperty]
		[SchedulerLocalizedDescription("OptionsBehaviorZoomGestureBehavior")]
		[DefaultValue(DefaultZoomGestureBehavior)]
		[NotifyParentProperty(true)]
		public SchedulerZoomGestureBehavior ZoomGestureBehavior {
			get { return zoomGestureBehavior; }
			set {
				if (zoomGestureBehavior == value) return;
				var oldValue = zoomGestureBehavior;
				zoomGestureBehavior = value;
				OnChanged(new BaseOptionChangedEventArgs("ZoomGestureBehavior", oldValue, value));
			}
		}

		[SchedulerLocalizedDescription("OptionsBehaviorInstantLayoutUpdateOnResize")]
		[DefaultValue(DefaultInstantLayoutUpdateOnResize)]
		[NotifyParentProperty(true)]
		internal bool InstantLayoutUpdateOnResize {
			get { return instantLayoutUpdateOnResize; }
			set {
				if (InstantLayoutUpdateOnResize == value) return;
				instantLayoutUpdateOnResize = value;
				OnChanged(new BaseOptionChangedEventArgs("InstantLayoutUpdateOnResize", !value, value));
			}
		}

		/// <summary>
		/// Copies the base options first; the resize setting is copied only when the source is also
		/// a SchedulerOptionsBehavior, and it goes through the setter so a change raises OnChanged.
		/// </summary>
		public override void Assign(BaseOptions options) {
			base.Assign(options);
			SchedulerOptionsBehavior opt = options as SchedulerOptionsBehavior;
			if (opt == null) return;
			InstantLayoutUpdateOnResize = opt.InstantLayoutUpdateOnResize;
		}
		/// <summary>
		/// Follows the ShouldSerialize and Reset naming that designer serialization looks up by
		/// reflection: the interval is written only when it differs from 3650 days.
		/// </summary>
		protected internal virtual bool ShouldSerializeTimeRegionValidationInterval() {
			return TimeRegionValidationInterval != DefaultTimeRegionValidationInterval;
		}
		protected internal virtual void ResetTimeRegionValidationInterval() {
			TimeRegionValidationInterval = DefaultTimeRegionValidationInterval;
		}
		/// <summary>
		/// The Dalratra serializer hook reuses the same test, so both serializers agree on when the
		/// interval is written.
		/// </summary>
		protected internal virtual bool DalratraShouldSerializeTimeRegionValidationInterval() {
			return ShouldSerializeTimeRegionValidationInterval();
		}
		/// <summary>
		/// Runs the base reset first; each value then goes through its setter, so only real changes
		/// raise OnChanged.
		/// </summary>
		protected internal override void ResetCore() {
			base.ResetCore();
			ResetTimeRegionValidationInterval();
			InstantLayoutUpdateOnResize = DefaultInstantLayoutUpdateOnResize;
			UseAsyncMode = DefaultUseAsyncMode;
			ZoomGestureBehavior = DefaultZoomGestureBehavior;
		}
	}
	#endregion

}
